/*
 * Checks a group of buttons each time checkState is called and fires one of three events: all
 * buttons are in the wanted state, none of them are, or there is a mix. A full match also plays a
 * success sound and may award bonus points with a floating label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class buttonCombinator : MonoBehaviour
{

    [System.Serializable]
    public class comboEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class comboEventUp : UnityEvent
    {
    }

    public List<btn> btns = new List<btn>();
    public bool checkIfDown = true;
    public float bonusFunctions;
    public comboEvent onComboTrigger;
    public comboEventUp onComboUpTrigger;
    public comboEvent onNotSynched;

    public void checkState()
    {
        bool complete = true;
        foreach (btn b in btns)
        {
            // An empty list leaves complete true, so the combo fires.
            if (b.isDown != checkIfDown)
            {
                complete = false;
            }
        }
        if (complete == true)
        {
            if (bonusFunctions > 0)
            {
                //hero trigger
                if (Hero.instance != null)
                    Hero.instance.trigger("happy");
                if (functions.instance)
                    functions.instance.add(bonusFunctions);
                FloatingText.instance.triggerP("+" + bonusFunctions, transform.position);
            }
            SFXManager.instance.Success();
            onComboTrigger.Invoke();

        } else
        {
            bool allUp = true;
            foreach (btn b in btns)
            {
                if (b.isDown == checkIfDown)
                {
                    allUp = false;
                }
            }
            // With checkIfDown true and three buttons, two down and one up gives onNotSynched,
            // while all three up gives onComboUpTrigger.
            if (allUp == true)
            {
                onComboUpTrigger.Invoke();
            }
            else
            {
                onNotSynched.Invoke();
            }

            
        }
    }

}
