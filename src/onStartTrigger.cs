/*
 * Invokes an inspector-set UnityEvent after the scene starts: immediately if delay is zero or
 * less, otherwise after delay seconds of scaled time. delayTrigger lets events fire it again after
 * the same delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class onStartTrigger : MonoBehaviour
{
    [System.Serializable] // The next line makes it’s visible into the inspector.
    public class startEvent : UnityEngine.Events.UnityEvent { }


    public float delay;
    public startEvent onStart;

    private void Start()
    {
        if (delay > 0)
        {
            StartCoroutine(delayStart());
        }
        else
        {
            trigger();
        }
    }

    System.Collections.IEnumerator delayStart()
    {
        yield return new WaitForSeconds(delay);

        trigger();
    }

    private void trigger()
    {
        onStart.Invoke();
    }

    public void delayTrigger()
    {
        StartCoroutine(delayStart());
    }
}
