/*
 * Refreshes the linked CircleSlot's match check, then fires onSuccess if the given name equals its
 * currentSlot string and onError otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

public class CircleChecker : MonoBehaviour
{
    public CircleSlot circle;

    public circleCheckEvent onError;
    public circleCheckEvent onSuccess;

    [System.Serializable]
    public class circleCheckEvent : UnityEvent
    { }

    public void check(string id)
    {
        // CheckMatch also runs the slot's own scoring, and while the slot is locked it returns
        // early, so a stale currentSlot is compared.
        circle.CheckMatch();
        if (id == circle.currentSlot)
        {
            onSuccess.Invoke();
        }
        else
        {
            onError.Invoke();
        }
    }
}
