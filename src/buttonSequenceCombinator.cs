/*
 * Unlocks only when its buttons are pressed one by one in list order until all of them are in the
 * checkIfDown state. Each checkState call tests the button at currentT. If it is down, the step
 * event fires and the index advances; otherwise the attempt fails, points may be deducted and all
 * state resets. Success sets isUnlocked, which SequenceListener reads through checkLock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class buttonSequenceCombinator : MonoBehaviour
{

    [System.Serializable]
    public class comboEventSuccess : UnityEvent
    {
    }

    [System.Serializable]
    public class comboEventFail : UnityEvent
    {
    }

    [System.Serializable]
    public class comboEventStep : UnityEvent
    {
    }

    public bool isUnlocked = false;
    public List<btn> btns = new List<btn>();
    public float bonusFunctions;

    public float minusFunctions;

    public comboEventSuccess onComboSuccess;
    public comboEventStep onComboStep;
    public comboEventFail onComboFail;

    public bool checkIfDown = true;

    private int currentT;
    private bool allchecked;
    // Use this for initialization
    void Start()
    {
        currentT = 0;
        allchecked = false;
        isUnlocked = false;
    }

    public void reset()
    {
        currentT = 0;
        allchecked = false;
        isUnlocked = false;
    }

    public bool checkLock()
    {
        return isUnlocked;
    }

    public void checkState()
    {
        // After a success allchecked is false, so the next checkState call clears the unlock
        // before testing again; the unlock lasts only until then.
        if (isUnlocked == true)
        {
            if (allchecked == false)
            {
                isUnlocked = false;
            }
        }
        //are they pressing in order
        if (btns[currentT].isDown == true)
        {
            // Example with buttons A, B and C and checkIfDown true: pressing A, B and C in turn
            // moves currentT to 1, 2 and 3. The third call finds all three down, unlocks and sets
            // currentT back to 0.
            onComboStep.Invoke();
            currentT++;
            allchecked = true;
            foreach (btn b in btns)
            {
                if (b.isDown != checkIfDown)
                {
                    allchecked = false;
                }
            }
            if (allchecked == true)
            {
                allchecked = false;
                isUnlocked = true;
                currentT = 0;
                if (SFXManager.instance != null)
                    SFXManager.instance.Success();
                onComboSuccess.Invoke();
                //bonus
                if (bonusFunctions > 0)
                {
                    //hero trigger
                    if (Hero.instance != null)
                        Hero.instance.trigger("happy");
                    if (functions.instance != null)
                        functions.instance.add(bonusFunctions);
                    FloatingText.instance.triggerP("+" + bonusFunctions, transform.position);
                }
            }
            else if (currentT >= btns.Count)
            {
                // Wraps the index when every step was taken but not all buttons match checkIfDown.
                currentT = 0;
            }
        }
        else
        {
            // Reached when the expected button is not down, for example when C is pressed first in
            // the example above.
            currentT = 0;
            allchecked = false;
            isUnlocked = false;
            if (SFXManager.instance != null)
                SFXManager.instance.Fail();
            if (cameraController.instance != null)
                cameraController.instance.ScreenShake(.5f);
            onComboFail.Invoke();
            if (Hero.instance != null)
                Hero.instance.trigger("sad");
            //minus
            if (minusFunctions > 0)
            {
                // The error count and point loss happen only when minusFunctions is positive. The
                // sound, shake, event and hero reaction happen on every failure.
                LevelSettings.instance.addError();
                if (functions.instance != null)
                    functions.instance.remove(minusFunctions);
                FloatingText.instance.triggerN("-" + minusFunctions, transform.position);
            }
            reset();
        }
    }

}
