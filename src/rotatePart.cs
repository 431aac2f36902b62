/*
 * Rotates the object between two local Euler rotations with DOTween and fires onOpen or onClose
 * when a turn completes. isClosed only picks the starting rotation in Start; the animation calls
 * do not change it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class rotatePart : MonoBehaviour
{
    [System.Serializable]
    public class rotateEvent : UnityEvent
    {

    }

	//open and close anim
	public rotateEvent onOpen;
	public rotateEvent onClose;
	
	 //the rotation when open
	public bool isClosed = true;
	public Vector3 open;
	public float openSpeed = 0.5f;
	
	 //the rotation when closed
	public Vector3 close;
	public float closeSpeed = 1f;
	
	private string id;


    // Use this for initialization
    void Start()
    {
        id = System.Guid.NewGuid().ToString();
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        if (isClosed == true)
        {
            // A zero-length tween applies the rotation at once.
            transform.DOLocalRotate(close, 0).SetId(id);
        }
        else
        {
            transform.DOLocalRotate(open, 0).SetId(id);
        }
    }
	
	public void AnimOpen()
	{
		// Killing first lets a new turn interrupt the old one; the cancelled turn fires no end
		// event.
		DOTween.Kill(id);
		transform.DOLocalRotate(open, openSpeed).SetId(id).OnComplete(AnimOpenEnd);
	}
	
	void AnimOpenEnd()
	{
		onOpen.Invoke();
	}

	public void AnimClose()
	{
		DOTween.Kill(id);
		transform.DOLocalRotate(close, closeSpeed).SetId(id).OnComplete(AnimCloseEnd);
    }

	void AnimCloseEnd()
	{
		onClose.Invoke();
	}
}
