/*
 * Reports whether a set of buttons are all pressed, all released or mixed. The checks run in that
 * order, so only one event fires per call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class buttonComboToggler : MonoBehaviour
{
    [System.Serializable]
    public class ComboTogglerEvent : UnityEvent
    {
    }

    public ComboTogglerEvent OnAllUp;
    public ComboTogglerEvent OnAllDown;
    public ComboTogglerEvent OnDifferent;

    public List<btn> btns = new List<btn>();

    public void checkState()
    {
        bool isAllDown = true;
        foreach (btn b in btns)
        {
            if (!b.isDown)
            {
                isAllDown = false;
            }
        }
        // An empty list counts as all down, so OnAllDown fires before the all-up test runs.
        if (isAllDown == true)
        {
            OnAllDown.Invoke();
            return;
        }
        bool isAllUp = true;
        foreach (btn b in btns)
        {
            if (b.isDown)
            {
                isAllUp = false;
            }
        }
        if (isAllUp == true)
        {
            OnAllUp.Invoke();
            return;
        }

        // Reached only when at least one button is down and at least one is up.
        OnDifferent.Invoke();
    }
}
