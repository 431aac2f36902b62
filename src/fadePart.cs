/*
 * Fades a sprite and all its child sprites in or out with DOTween, switching the objects on before
 * a fade in and off after a fade out. Buttons underneath are locked while hidden or fading out,
 * and unlocked on show unless they started locked. isClosed changes only when a fade finishes.
 * With autoToggle set, each finish starts the opposite fade, giving an endless loop.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class fadePart : MonoBehaviour
{

    [System.Serializable]
    public class AnimOpenEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class AnimCloseEvent : UnityEvent
    {
    }

    public bool isClosed = true;
    public float openSpeed = 0.2f;
    public AnimOpenEvent onAnimOpen;

    public float closeSpeed = 0.2f;
    public AnimCloseEvent onAnimClose;

    public bool autoRun = false;
    public bool autoToggle = false;

    private string id;
    private SpriteRenderer MainRenderer;

    private SpriteRenderer[] ChildrenRenderers;
    private btn[] buttons;


    void Start()
    {

        //get the renderer
        id = System.Guid.NewGuid().ToString();
        MainRenderer = GetComponent<SpriteRenderer>();
        // Buttons and renderers are collected once here, so children added later are neither faded
        // nor locked.
        getChildren(); 

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        if (isClosed == true)
        {
            deactivate();
        }
        else
        {

            activate() ;
        }
        if(autoRun == true)
        {
            toggle();
        }
    }

    /// <summary>
    /// While a fade runs, isClosed still holds its old value, so toggling mid-fade restarts the
    /// same fade instead of reversing it.
    /// </summary>
    public void toggle()
    {
        if (isClosed)
        {
            AnimOpen();
        } else
        {
            AnimClose();
        }
    }

    void activate()
    {
        gameObject.SetActive(true);
        // Iterating a Transform visits only direct children; deeper objects keep their own active
        // state.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        
        foreach (btn b in buttons)
        {
            // Buttons whose originalLock is true stay locked.
            if(b.originalLock == false)
                b.setUnlock();
        }

    }

    void deactivate()
    {

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);

        foreach (btn b in buttons)
        {
            b.setLock();
        }

    }

    void getChildren()
    {
        //Get children
        buttons = gameObject.GetComponentsInChildren<btn>();
        // GetComponentsInChildren includes this object's own SpriteRenderer, so MainRenderer also
        // gets a tween from the loop in AnimOpen and AnimClose.
        ChildrenRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

    }

    void stop()
    {
        DOTween.Kill(id);
        StopAllCoroutines();
    }


    void AnimOpenEnd()
    {
        isClosed = false;
        onAnimOpen.Invoke();
        if(autoToggle == true)
        {
            toggle();
        }
    }

    void AnimCloseEnd()
    {
        deactivate();
        isClosed = true;
        onAnimClose.Invoke();
        if (autoToggle == true)
        {
            toggle();
        }

    }

    public void AnimOpen()
    {
        stop();

        //set activate
        activate();

        // Alpha is forced to zero before fading in, so an interrupted fade out still opens from
        // fully transparent.
        MainRenderer.color = new Color(MainRenderer.color.r, MainRenderer.color.g, MainRenderer.color.b, 0);
        foreach (SpriteRenderer i in ChildrenRenderers)
        {
            i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
            i.DOFade(1, openSpeed).SetEase(Ease.Linear).SetId(id);
        }

        MainRenderer.DOFade(1, openSpeed).SetEase(Ease.Linear).SetId(id).OnComplete(AnimOpenEnd);
    }

    public void AnimClose()
    {
        stop();

        //close the children
        foreach (btn i in buttons)
        {
            // Locking happens at once, so the buttons cannot be pressed while the sprite fades
            // out.
            i.setLock();
        }
        foreach (SpriteRenderer i in ChildrenRenderers)
        {
            i.DOFade(0, closeSpeed).SetEase(Ease.Linear).SetId(id);
        }
        MainRenderer.DOFade(0, closeSpeed).SetEase(Ease.Linear).SetId(id).OnComplete(AnimCloseEnd);

    }
}
