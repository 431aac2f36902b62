/*
 * Guards the moves of an IncrementalAnimation past four gates. checkNext and checkPrev read
 * part.current and, at certain values, require a particular gate to be open or closed. They either
 * fire onNext or onPrev, or fire onFail and apply the penalty in fail. Values with no rule always
 * pass.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class customcheck : MonoBehaviour
{

    [System.Serializable]
    public class triggerEvent : UnityEvent
    {
    }

    public animatePart gate1;
    public animatePart gate2;
    public animatePart gate3;
    public animatePart gate4;

    public IncrementalAnimation part;

    public triggerEvent onNext;
    public triggerEvent onPrev;
    public triggerEvent onFail;

    public Transform marker;

    // Use this for initialization
    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    public void checkNext()
    {
        // Forward rules: at 8 gate3 must be closed, at 9 gate4 closed, at 4 gate2 closed, and at 5
        // gate1 open.
        if (part.current == 8)
        {
            if (gate3.isClosed == false)
            {
                onFail.Invoke();
                fail();
            } else
            {
                onNext.Invoke();
            }
        } else if (part.current == 9)
        {
            if (gate4.isClosed == false)
            {
                onFail.Invoke();
                fail();
            }
            else
            {
                onNext.Invoke();
            }
        }
        else if (part.current == 4)
        {
            if (gate2.isClosed == false)
            {
                onFail.Invoke();
                fail();
            }
            else
            {
                onNext.Invoke();
            }
        }
        else if (part.current == 5)
        {
            // This is the only forward rule that needs an open gate; if gate1 is closed, the move
            // is refused.
            if (gate1.isClosed == true)
            {
                onFail.Invoke();
                fail();
            } else
            {
                onNext.Invoke();
            }
        } else
        {
            onNext.Invoke();
        }
        
    }

    public void checkPrev()
    {
        // Backward rules: at 6 gate1 must be open, at 5 gate2 closed, at 10 gate4 closed, and at 9
        // gate3 closed.
        if (part.current == 6)
        {
            if (gate1.isClosed == false)
            {
                onPrev.Invoke();
            }
            else
            {
                onFail.Invoke();
                fail();
            }
        }
        else if (part.current == 5)
        {
            if (gate2.isClosed == true)
            {
                onPrev.Invoke();
            }
            else
            {
                onFail.Invoke();
                fail();
            }
        } else if (part.current == 10)
        {
            if (gate4.isClosed == true)
            {
                onPrev.Invoke();
            }
            else
            {
                onFail.Invoke();
                fail();
            }
        }
        else if (part.current == 9)
        {
            if (gate3.isClosed == true)
            {
                onPrev.Invoke();
            }
            else
            {
                onFail.Invoke();
                fail();
            }
        }
        else
        {
            onPrev.Invoke();
        }
    }

    /// <summary>
    /// Plays the fail sound and shakes the marker only when the saved screenshake option is on. It
    /// then shows -2, removes 2 points, shakes the camera lightly and counts an error.
    /// </summary>
    public void fail()
    {
        SFXManager.instance.Fail();
        if(GameData.instance.save.options.screenshake == true)
            marker.DOShakePosition(.5f, 20, 20, 25, false, true);
        FloatingText.instance.triggerN("-2", transform.position);
        functions.instance.remove(2);
        cameraController.instance.lightShake();
        LevelSettings.instance.addError();
        Debug.Log("add error");
    }
}
