/*
 * Slides the object between two local positions with DOTween and fires inspector events before and
 * after each move. Each instance tags its tweens with a random id, so Kill cancels only its own
 * movement. isClosed flips as soon as a move starts, so toggleAnim during a tween reverses
 * direction; the end callbacks set it again. The delayed variants wait in a coroutine and are
 * guarded by isOpening or isClosing, so repeated calls queue only one move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class animatePart : MonoBehaviour
{

    [System.Serializable]
    public class AnimOpenEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class AnimCloseEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class AnimDelayOpenEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class AnimDelayCloseEvent : UnityEvent
    {
    }

    //open and close anim

    //the position when open
    public bool isClosed = true;
    public Vector3 open;
    public float openSpeed = 0.2f;
    public AnimOpenEvent onAnimOpen;
    public bool linear;
    public AnimOpenEvent beforeAnimOpen;

    //the position when closed
    public Vector3 close;
    public float closeSpeed = 0.2f;
    public AnimCloseEvent onAnimClose;
    public AnimCloseEvent beforeAnimClose;

    /// <summary>
    /// Random GUID string created in Start and shared by all of this object's tweens.
    /// </summary>
    private string id;

    /// <summary>
    /// True from a delayed close request until its tween finishes; it blocks a second
    /// AnimCloseDelay in the meantime.
    /// </summary>
    private bool isClosing;
    private bool isOpening;



    public AnimDelayOpenEvent onAnimDelayOpen;

    public AnimDelayCloseEvent onAnimDelayClose;


    // Use this for initialization
    void Start()
    {
        id = System.Guid.NewGuid().ToString();
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        if (isClosed == true)
        {
            transform.localPosition = close;
        }
        else
        {
            transform.localPosition = open;
        }
    }

    public void toggleAnim()
    {
        if (isClosed)
        {
            AnimOpen();
        }
        else
        {
            AnimClose();
        }
    }

    /// <summary>
    /// Runs only when the open tween completes; a tween cancelled by Kill does not call it.
    /// </summary>
    void AnimOpenEnd()
    {
        isClosed = false;
        isOpening = false;
        onAnimOpen.Invoke();
    }

    void AnimDelayOpenEnd()
    {
        isClosed = false;
        isOpening = false;
        onAnimDelayOpen.Invoke();
    }

    void AnimCloseEnd()
    {
        isClosed = true;
        isClosing = false;
        onAnimClose.Invoke();
    }

    void AnimDelayCloseEnd()
    {
        isClosed = true;
        isClosing = false;
        onAnimDelayClose.Invoke();
    }

    /// <summary>
    /// Cancels both the tween and any pending delay, but leaves isClosed, isOpening and isClosing
    /// unchanged.
    /// </summary>
    public void stop()
    {
        DOTween.Kill(id);
        StopAllCoroutines();
    }

    public void AnimOpen()
    {
        if (isClosed == false)
        {
            return;
        }
        beforeAnimOpen.Invoke();
        isClosed = false;
        // Snaps to the closed position first, so every open starts from close even if the part was
        // partway through closing.
        transform.localPosition = close;
        DOTween.Kill(id);
        if (linear == true)
        {
            transform.DOLocalMove(open, openSpeed).SetEase(Ease.Linear).SetId(id).OnComplete(AnimOpenEnd);
        }
        else
        {
            transform.DOLocalMove(open, openSpeed).SetId(id).OnComplete(AnimOpenEnd);
        }

    }

    public void AnimOpenDelay(float delay = 1f)
    {
        // Returns early when the part is already open or a delayed open is pending. With isClosed
        // true and nothing pending, a call with delay 2 starts the move after two seconds.
        if ((isClosed == false) || (isOpening == true)){
            return;
        }
        isOpening = true;
        StartCoroutine(delayStart(delay));

    }

    IEnumerator delayStart(float time){
        yield return new WaitForSeconds(time);
        isClosed = false;
        transform.localPosition = close;
        DOTween.Kill(id);
        // Unlike AnimOpen, the delayed move ignores linear and fires no before event.
        transform.DOLocalMove(open, openSpeed).SetId(id).OnComplete(AnimDelayOpenEnd);
    }

    //do close animation
    //stays closed
    public void AnimClose()
    {
        if (isClosed == true)
        {
            return;
        }
        beforeAnimClose.Invoke();
        isClosed = true;
        transform.localPosition = open;
        DOTween.Kill(id);
        if (linear == true)
        {
            transform.DOLocalMove(close, closeSpeed).SetEase(Ease.Linear).SetId(id).OnComplete(AnimCloseEnd);
        }
        else
        {
            transform.DOLocalMove(close, closeSpeed).SetId(id).OnComplete(AnimCloseEnd);
        }
    }

    public void AnimCloseDelay(float delay = 1f)
    {
        if((isClosed == true) || (isClosing == true))
        {
            return;
        }
        isClosing = true;
        StartCoroutine(delayEnd(delay));
    }

    IEnumerator delayEnd(float time) {
        yield return new WaitForSeconds(time);
        isClosed = true;
        transform.localPosition = open;
        DOTween.Kill(id);
        transform.DOLocalMove(close, closeSpeed).SetId(id).OnComplete(AnimDelayCloseEnd);
    }
}
