/*
 * Moves the object back and forth along its local x axis between xPos2 and xPos1 at speed units
 * per second, flips the clockwise setting of the autoSpin component at each end, and passes 2D
 * collision enter and exit on to onEnter and onLeave. Start caches the autoSpin, and Update,
 * enable and disable all use it, so the component must be present.
 */
using UnityEngine;
using UnityEngine.Events;
public class autoTween : MonoBehaviour {

    public float xPos1;  
    public float xPos2;
    public float speed;
    
    /// <summary>
    /// True while moving toward xPos1. It starts false, so the first movement is toward xPos2.
    /// </summary>
    private bool trigger;
    private bool isPaused;
    private autoSpin spin;

    /// <summary>
    /// y is captured once in Start. Writing this Vector2 back to localPosition sets z to 0, so the
    /// object keeps its starting y at local z 0.
    /// </summary>
    private Vector2 newPos;

    [System.Serializable]
    public class autoTweenEvent : UnityEvent { }
    public autoTweenEvent onEnter;
    public autoTweenEvent onLeave;
    
    private bool ready = true;
    // Use this for initialization
    void Start () {
        spin = GetComponent<autoSpin>();
        newPos.x = transform.localPosition.x;
        newPos.y = transform.localPosition.y;
    }

    public void enable() {
        StopAllCoroutines();
        isPaused = false;
        spin.isActive = true;
        ready = true;
    }

    public void disable() {
        StopAllCoroutines();
        isPaused = true;
        spin.isActive = false;
        ready = false;
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if(isPaused || !ready) {
            return;
        }
        onEnter.Invoke();
    }
    void OnCollisionExit2D(Collision2D coll) {
        if(isPaused || !ready) {
            return;
        }
        onLeave.Invoke();
    }

    public void increase() {
        speed = Mathf.Min(speed + 50f, 800f);
    }

    public void decrease() {
        speed = Mathf.Max(speed - 50f, 50f);
    }

    // Update is called once per frame
    void Update () {
        if(isPaused) {
            return;
        }
        if (trigger)
        {
            // Each frame moves speed * deltaTime, for example 200 * 0.02 = 4 units, so the object
            // can pass xPos1 by up to one step. The frame that reverses direction does not move.
            if(transform.localPosition.x < xPos1)
            {
                newPos.x = (speed * Time.deltaTime) + transform.localPosition.x;
            }
            else
            {
                trigger = false;
                spin.clockwise = false;
            }
        }
        else
        {   
            if (transform.localPosition.x > xPos2)
            {
                newPos.x = (-(speed * Time.deltaTime)) + transform.localPosition.x;
            }
            else
            {
                trigger = true;
                spin.clockwise = true;
            } 
        }
        transform.localPosition = newPos;
    }
}
