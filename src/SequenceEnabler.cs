/*
 * Advances through a list of trigger events one call at a time. It fires an extra event before the
 * first step, after the last step and on every call past the end. When the last step is reached,
 * it can also award or subtract points through shared singletons before AfterLast runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SequenceEnabler : MonoBehaviour
{
    [System.Serializable]
    public class SequenceEnablerEvent : UnityEvent
    {
    }

    [System.Serializable]
    public struct Sequence
    {
        public SequenceEnablerEvent onTrigger;
    }

    public int current;
    public int onAllBonus;
    public int onAllMinus;
    public List<Sequence> triggers = new List<Sequence>();

    public SequenceEnablerEvent BeforeFirst;
    public SequenceEnablerEvent AfterLast;
    public SequenceEnablerEvent OverCharge;
    public SequenceEnablerEvent onReset;

    public void trigger()
    {
        if (current == 0)
        {
            BeforeFirst.Invoke();
        }

        if (current >= triggers.Count)
        {
            OverCharge.Invoke();
        }
        else
        {
            triggers[current].onTrigger.Invoke();
        }

        current = current + 1;

        // With three triggers, the third call brings current to 3 and runs this block once. A
        // fourth call fires OverCharge and leaves current at 4, so the block does not run again
        // until reset.
        if (current == triggers.Count)
        {
            //bonus
            if (onAllBonus > 0)
            {
                if (Hero.instance != null)
                    Hero.instance.trigger("happy");
                functions.instance.add(onAllBonus);
                FloatingText.instance.triggerP("+" + onAllBonus, transform.position);
            }
            if (onAllMinus > 0)
            {
                SFXManager.instance.Fail();
                LevelSettings.instance.addError();
                if (cameraController.instance != null)
                    cameraController.instance.ScreenShake(.5f);
                if (Hero.instance != null)
                    Hero.instance.trigger("sad");
                functions.instance.remove(onAllMinus);
                FloatingText.instance.triggerN("-" + onAllMinus, transform.position);
            }
            //on all completed
            AfterLast.Invoke();
        }

    }

    /// <summary>
    /// Sets the index and then runs that step, so setCurrentTo(0) also fires BeforeFirst.
    /// </summary>
    public void setCurrentTo(int setTo)
    {
        current = setTo;
        trigger();
    }

    public void reset()
    {
        current = 0;
        onReset.Invoke();
    }

}
