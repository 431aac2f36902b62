/*
 * A counter that trigger steps up and decrease steps down, sliding a progressbar child linearly
 * from botPos toward 0 as current goes from 0 to max. Reaching max locks it, invokes onComplete
 * and applies bonus or minus through functions.instance. Every other trigger invokes onTrigger and
 * applies the per-step bonusPer or minusPer. After each change, CountEvents whose triggerOnCount
 * equals current are invoked. reset restores the active flag and count captured in Start.
 */
using UnityEngine;

using DG.Tweening;

public class pump : MonoBehaviour
{
    
    private string id;
    
    [System.Serializable] // The next line makes it’s visible into the inspector.
    public class pumpEvent : UnityEngine.Events.UnityEvent { }
    
    public int max = 10;
    public int current = 0;

    /// <summary>
    /// Amounts applied once at completion; bonusPer and minusPer are applied on each non-completing
    /// trigger.
    /// </summary>
    public float bonus = 0;
    public float minus = 0;

    public float bonusPer = 0;
    public float minusPer = 0;
    private bool isActive = true;
    public pumpEvent onComplete;
    public pumpEvent onTrigger;

    private bool startActive = false;
    private int startCurrent = 0;

    public GameObject progressbar;
    public bool isReversed = false;

    private float botPos = -60f;

    private float animSpeed = 0.1f;

    [System.Serializable]
    public struct CountEvent
    {
        public int triggerOnCount;
        public pumpEvent onTrigger;
    }

    public System.Collections.Generic.List<CountEvent> CountEvents = new System.Collections.Generic.List<CountEvent>();

    // Start is called before the first frame update
    void Start()
    {
        // A per-instance GUID tags this counter's tween so setPosition can kill only its own.
        id = System.Guid.NewGuid().ToString();
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        startActive = isActive;
        startCurrent = current;
        setPosition();

        // Count events also fire for the starting count.
        checkCountEvents();
    }

    void checkCountEvents()
    {
        foreach(CountEvent e in CountEvents)
        {
            if(current == e.triggerOnCount)
            {
                e.onTrigger.Invoke();
            }
        }
    }
    
    Vector3 calculatedPos()
    {
        // Example: max 10, current 4 gives −60 − (−6 × 4) = −36; current 10 gives 0, the top.
        return new Vector3(0, (botPos - (botPos / max) * current), 0);
    }

    void setPosition()
    {
        // Rapid steps kill the running move so only the newest target is animated.
        DOTween.Kill(id);
        progressbar.transform.DOLocalMove(calculatedPos(), animSpeed).SetId(id).SetEase(Ease.Linear).OnComplete(animComplete);
    }

    void animComplete()
    {

    }
    
    public void decrease()
    {
        if(!isActive)
        {
            return;
        }

        // Clamped at 0, so extra decreases at zero still re-fire the events for count 0.
        current--;
        if(current < 0)
        {
            current = 0;
        }

        checkCountEvents();
        setPosition();
    }
    
    public void trigger()
    {
        if (!isActive)
        {
            return;
        }

        current++;
        // Equality check: completion fires when stepping by one lands exactly on max, and
        // setLocked then stops further triggers.
        if(current == max)
        {
            if(GameData.instance.save.options.screenshake)
            {
                transform.DOShakePosition(0.5f, new Vector3(0, 10, 0), 10, 25f);
            }

            setLocked();
            onComplete.Invoke();

            if(bonus > 0)
            {
                // functions.add lowers its spent count and functions.remove raises it, so a bonus
                // gives back allowance and minus spends it.
                functions.instance.add(bonus);
                FloatingText.instance.triggerP("+" + bonus, transform.position);

                if (SFXManager.instance != null)
                {
                    SFXManager.instance.Success();
                }
            }

            if(minus > 0)
            {
                functions.instance.remove(minus);
                FloatingText.instance.triggerN("-" + minus, transform.position);

                if (SFXManager.instance != null)
                {
                    SFXManager.instance.Fail();
                }

                if(cameraController.instance != null)
                {

                    cameraController.instance.ScreenShake(0.5f);
                }
            }
        }
        else
        {
            onTrigger.Invoke();

            if(bonusPer > 0)
            {
                functions.instance.add(bonusPer);
                FloatingText.instance.triggerP("+" + bonusPer, transform.position);
            }

            if (minusPer > 0)
            {
                functions.instance.remove(minusPer);
                FloatingText.instance.triggerN("-" + minusPer, transform.position);
            }
        }

        // Count events are checked after completion too, so an event at triggerOnCount == max
        // fires.
        checkCountEvents();
        setPosition();
    }

    public void setLocked()
    {
        isActive = false;
    }

    public void setUnlocked()
    {
        isActive = true;
    }

    public void reset()
    {
        // Restores the state captured in Start, but does not re-fire count events.
        isActive = startActive;
        current = startCurrent;
        setPosition();
    }
}
