/*
 * Rotates the object about z at speed degrees per second while isActive, with negative angles for
 * clockwise. activateTimer spins it counterclockwise for a set time, ignoring new calls until that
 * run ends, then stops it and raises onTimerEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class autoSpin : MonoBehaviour {

	[System.Serializable]
	public class autoSpinEvent : UnityEvent{}

	public float offset = 0.0f;
	public int speed = 50;
	public bool clockwise = true;
	public bool isActive = true;

	public autoSpinEvent onTimerEnd;

	Quaternion originalRotation;
	bool isTicking = false;

	void Start () {
		if(clockwise){
			transform.Rotate (0, 0, -offset);
		}else{
			transform.Rotate (0, 0, offset);
		}
		// The offset is applied first, so reset returns to the offset pose.
		originalRotation = transform.rotation;
	}

	public void reset(){
		transform.rotation = originalRotation;
	}

	public void activateTimer(float time){
		if(isTicking){
			return;
		}
		isTicking = true;
		activate(false);
		StartCoroutine(disableOn(time));
	}

	IEnumerator disableOn(float time) {
   		yield return new WaitForSeconds(time);
		deactivate(false);
		isTicking = false;
		onTimerEnd.Invoke();
	}

	public void activate(bool clock){
		if(clock){
			clockwise = true;
		}else{
			clockwise = false;
		}
		isActive = true;
	}

	public void deactivate(bool clock){
		if(clock){
			clockwise = true;
		}else{
			clockwise = false;
		}
		isActive = false;
	}

	public void flip(){
		clockwise = !clockwise;
	}

	/// <summary>
	/// Scaled by deltaTime, so a speed of 50 turns 50 degrees per second regardless of frame rate.
	/// </summary>
	void Update () {
		if(isActive){
			if(clockwise){
				transform.Rotate (0, 0, -speed * Time.deltaTime);
			}else{
				transform.Rotate (0, 0, speed * Time.deltaTime);
			}
		}
	}
}
