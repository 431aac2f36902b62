/*
 * Fires onComboTrigger when the lock state of every listed sequence combinator matches
 * checkIfDown; with an empty list the check passes and the event fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SequenceListener : MonoBehaviour
{

    [System.Serializable]
    public class comboEvent : UnityEvent
    {
    }

    public List<buttonSequenceCombinator> sequences = new List<buttonSequenceCombinator>();
    public bool checkIfDown = true;
    public comboEvent onComboTrigger;

    public void checkState()
    {
        bool complete = true;
        foreach (buttonSequenceCombinator b in sequences)
        {
            // The loop keeps going after a mismatch, and one mismatch is enough to block the
            // event.
            if (b.checkLock() != checkIfDown)
            {
                complete = false;
            }
        }

        //call trigger if all buttons are in the correct state
        
        if (complete==true)
            onComboTrigger.Invoke();
    }
}
