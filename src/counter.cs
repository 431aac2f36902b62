/*
 * Counts Add and Remove calls and fires Trigger once when the count reaches triggerCount, then
 * locks until UnLock is called. While locked, every change is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class counter : MonoBehaviour
{
    [System.Serializable]
    public class couterEvent : UnityEvent
    {

    }

    public int current;
    public int triggerCount = 4;
    public bool isLocked;

    public couterEvent Trigger;

    public void Reset()
    {
        if (isLocked) { return; }
        current = 0;
    }

    public void Add()
    {
        if (isLocked) { return; }
        current++;

        if (current >= triggerCount)
        {
            onTrigger();
        }
    }

    public void Remove()
    {
        if (isLocked) { return; }
        current--;
    }

    private void onTrigger()
    {
        if (isLocked) { return; }
        Trigger.Invoke();
        // current is not cleared here. With triggerCount 4, the count is still 4 after the trigger
        // and UnLock, so the next Add fires again at 5.
        isLocked = true;
    }

    public void Lock()
    {
        isLocked = true;
    }

    public void UnLock()
    {
        isLocked = false;
    }
}
