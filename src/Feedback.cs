/*
 * Plays a click sound and spawns a short-lived effect prefab at the clicked point when this
 * object's collider is clicked. Nothing happens if the pointer is over UI, the camera is locked,
 * the game is paused, a scene transition is animating, or isActive has been turned off through
 * Active and Inactivate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Feedback : MonoBehaviour
{
    public GameObject prefab;
    public bool isActive = true;

    void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject() || cameraController.instance.isLocked)
            return;

        if (isTouchUI())
        {
            return;
        }
        if (!isActive)
        {
            return;
        }
        SFXManager.instance.clickSound();
        var wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        GameObject g = Instantiate(prefab, wp, Quaternion.identity);
        // The spawned effect is destroyed half a second after it appears.
        Destroy(g, 0.5f);
    }
    /// <summary>
    /// Checks every active touch and pointer ids 0 to 2 for UI under them, and also reports blocked
    /// while paused or while a scene animation runs. None of the checks short-circuit, so all of
    /// them run.
    /// </summary>
    bool isTouchUI()
    {
        bool isOver = false;
        foreach (Touch tap in Input.touches)
        {
            int fingerID = tap.fingerId;
            if (EventSystem.current.IsPointerOverGameObject(fingerID))
            {
                isOver = true;
            }
        }
        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            isOver = true;
        }
        if (EventSystem.current.IsPointerOverGameObject(1))
        {
            isOver = true;
        }
        if (EventSystem.current.IsPointerOverGameObject(2))
        {
            isOver = true;
        }



        if (Pause.instance.isPaused)
        {
            isOver = true;
        }

        if (goToScene.instance.isAnimating)
        {
            isOver = true;
        }


        return isOver;
    }
    public void Active()
    {
        isActive = true;
    }
    public void Inactivate()
    {
        isActive = false;
    }
}
