/*
 * Plays a list of inspector events one at a time, with a fixed pause before each, either forward
 * or backward, then fires a completion event and can start over. activate resets the shared index
 * and launches a stepping coroutine. Each step invokes one event, moves the index and starts the
 * next step as a new coroutine. stop, setForward and setBackwards cancel every coroutine on this
 * component before restarting, so only one run is live at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Sequence : MonoBehaviour
{
    [System.Serializable]
    public class sequenceEvent : UnityEvent
    {
    }

    /// <summary>
    /// Index of the next event to invoke; reset puts it at the first or last slot, depending on
    /// playReverse.
    /// </summary>
    private int current;
    public bool AutoStart = true;
    public bool Loop = true;
    public bool playReverse;
    public bool blipSound;
    public float delayBetween = 0.5f;
    public float delayOnComplete = 0.5f;

    public List<sequenceEvent> events = new List<sequenceEvent>();
    public sequenceEvent onComplete;

    // Use this for initialization
    void Start()
    {
        if (AutoStart)
        {
            activate();
        }
    }

    void reset()
    {
        if (playReverse)
        {
            current = events.Count - 1;
        }
        else
        {
            current = 0;
        }
    }

    public void setForward()
    {
        playReverse = false;
        stop();
        reset();
        activate();
    }

    public void setBackwards()
    {
        playReverse = true;
        stop();
        reset();
        activate();
    }

    public void activate()
    {
        stop();
        reset();
        if (playReverse)
        {
            StartCoroutine(stepBackwards());
        }
        else
        {
            StartCoroutine(stepForward());
        }
    }

    /// <summary>
    /// Example with three events and both delays at 0.5: events 0, 1 and 2 fire at 0.5, 1.0 and 1.5
    /// seconds, and onComplete fires at 2.0.
    /// </summary>
    IEnumerator stepForward()
    {
        yield return new WaitForSeconds(delayBetween);
        events[current].Invoke();
        //play sound
        if (blipSound == true)
        {
            SFXManager.instance.swapSound();
        }

        current = current + 1;
        //if sequence is still going
        if (current < events.Count)
        {
            // Each step starts its successor and then ends, so the chain stops as soon as
            // StopAllCoroutines runs.
            StartCoroutine(stepForward());
        }
        else
        {
            yield return new WaitForSeconds(delayOnComplete);
            onSequenceComplete();
        }
    }

    IEnumerator stepBackwards()
    {
        yield return new WaitForSeconds(delayBetween);
        events[current].Invoke();
        //play sound
        if (blipSound == true)
        {
            SFXManager.instance.swapSound();
        }

        current = current - 1;
        //if sequence is still going
        if (current >= 0)
        {
            StartCoroutine(stepBackwards());
        }
        else
        {
            yield return new WaitForSeconds(delayOnComplete);
            onSequenceComplete();
        }
    }

    /// <summary>
    /// Only moves the index back to the start for the current direction; a running coroutine
    /// carries on from there.
    /// </summary>
    public void reverse()
    {
        reset();
    }

    public void stop()
    {
        StopAllCoroutines();
        reset();
    }

    public void onSequenceComplete()
    {
        onComplete.Invoke();
        //play sound
        if (blipSound == true)
        {
            SFXManager.instance.swapSound();
        }
        //repeat
        if(Loop == true){
            // activate stops all coroutines, including the one that called this, which has nothing
            // left to run anyway.
            activate();
        }
    }
}
