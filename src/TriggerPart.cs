/*
 * Exposes one inspector event that other components or events can fire by calling Trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class TriggerPart : MonoBehaviour
{

    [System.Serializable]
    public class TriggerEvent : UnityEvent
    {
    }

    public TriggerEvent OnTrigger;

    public void Trigger()
    {
        OnTrigger.Invoke();
    }

}
