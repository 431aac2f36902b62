/*
 * Runs a toggle switch on a sprite with a BoxCollider2D. Pressing shows a Mid sprite; releasing
 * flips isDown, fires onDown or onUp, records the move with LevelSettings and uses or grants
 * functions. If willReset is set, a coroutine returns the button to its starting state after
 * resetTime. Locks, freezing and temporary locks block input, and a press on a locked button plays
 * a click sound and spawns a short-lived prefab at the pointer. reset and the reset coroutine
 * restore values that Start records.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public class btn : MonoBehaviour
{
    public string id;
    
    public float bonusFunctions;
    public float minusFunctions;

    public bool isLocked;
    public bool isDown;

    public Sprite spriteDown;
    public Sprite spriteUp;

    public Sprite spriteDownMid;
    public Sprite spriteUpMid;

    public bool stickOn;
    public bool stickOnDown;

    public bool willReset;
    private bool isActive;
    private bool originalState;
    private bool originalReset;
    public bool originalLock;
    private SpriteRenderer MainRenderer;

    public bool forceUp = false;

	private bool disableRelease;

    [System.Serializable]
    public class customEventDown : UnityEvent { }
    public customEventDown onDown;
    [System.Serializable]
    public class customEventUp : UnityEvent { }
    public customEventUp onUp;

    /// <summary>
    /// Private, and only freeze sets it, so a frozen button stays locked and down through reset.
    /// </summary>
    private bool isFrozen;

    public float resetTime = 0.25f;
    
    public GameObject prefab;
    
    private bool ready;

    public bool isTempLocked;

    public bool gamepadFocus = false;

    public void toggleLock() {
        isLocked = !isLocked;
    }

    void Start()
    {
        BoxCollider2D bCol = GetComponent<BoxCollider2D>();
        // A collider smaller than 40 in either dimension is grown to 40 by 40 so small buttons
        // stay easy to hit.
        if(bCol.size.x < 40f || bCol.size.y < 40f) {
            bCol.size = new Vector2(40f, 40f);
        }
        originalState = isDown;
        originalReset = willReset;
        originalLock = isLocked;
        MainRenderer = GetComponent<SpriteRenderer>();
        setState();
        // ready is set only after the first setState, so the first sprite update plays no button
        // sound.
        ready = true;
    }

    public void triggerOnDown() {
        onDown.Invoke();
    }

    public void triggerOnUp() {
        onUp.Invoke();
    }

    public void reset()
    {
        isDown = originalState;
        willReset = originalReset;
        // A frozen button stays locked, and a frozen or temp-locked one is forced down whatever
        // its starting state.
        isLocked = originalLock || isFrozen;
        if (isFrozen || isTempLocked)
        {
            isDown = true;
        }
        setState();
    }

    public void setUp()
    {
        isDown = false;
        setState();
    }

    public void setDown()
    {
        isDown = true;
        setState();
    }

    public void setLock()
    {
        if (isFrozen || isTempLocked)
        {
            return;
        }
        isLocked = true;
        resetSprite();
    }

    public void setUnlock()
    {
        if (isFrozen || isTempLocked)
        {
            return;
        }
        isLocked = false;
        resetSprite();
    }

    public void freeze()
    {
        // Stops a pending resetBtn so it cannot change the frozen button's state afterwards.
        StopAllCoroutines();
        isLocked = true;
        isFrozen = true;
        isDown = true;
        willReset = false;
        resetSprite();
        setState();
    }
    public void disableReset()
    {
        StopAllCoroutines();
        willReset = false;
        // Clearing originalReset as well stops OnMouseUp from turning willReset back on after the
        // next release.
        originalReset = false;
    }

    public void enableReset()
    {
        willReset = true;
        originalReset = true;
    }

    private void TriggerEvent(string eventType)
    {
        // Only "down" and "up" invoke events; any other string does nothing.
        switch (eventType)
        {
            case "down":
                onDown.Invoke();
                break;
            case "up":
                onUp.Invoke();
                break;
            default:
                break;
        }
    }

    private void setState()
    {
        if (isActive)
        {
            if (ready && SFXManager.instance != null)
            {
                SFXManager.instance.Button();
            }
            if (isDown)
            {
                MainRenderer.sprite = spriteDownMid;
            }
            else
            {
                MainRenderer.sprite = spriteUpMid;
            }
        }
        else
        {
            if (ready && SFXManager.instance != null)
            {
                SFXManager.instance.Button();
            }
            if (isDown)
            {
                MainRenderer.sprite = spriteDown;
            }
            else
            {
                MainRenderer.sprite = spriteUp;
            }
        }
    }

	//Switch Triggers

	void OnMouseDown()
    {
        if (isTouchUI())
        {
            return;
        }
        resetSprite();

        // A press over a UI element or while temp-locked returns here, so only isLocked presses
        // reach the click sound and prefab below.
        if (EventSystem.current)
        {
            if (EventSystem.current.IsPointerOverGameObject() || isTempLocked)
            {
                return;
            }
        }
        if (isLocked || isTempLocked)
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.clickSound();
            }
            // The pointer is converted to world space so the prefab appears under the cursor. The
            // prefab is destroyed after half a second.
            Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (prefab != null)
            {
                GameObject g = Instantiate(prefab, v3, Quaternion.identity);
                Destroy(g, 0.5f);
            }
            return;
        }
        isActive = true;
        setState();
    }

    private void resetSprite()
    {
        // The sprite is swapped for the plain up or down sprite only when its name is btns_3 or
        // btns_4; any other sprite is left as it is.
        switch(MainRenderer.sprite.name)
        {
            case "btns_3":
            case "btns_4":
                if (isDown)
                {
                    MainRenderer.sprite = spriteDown;
                }
                else
                {
                    MainRenderer.sprite = spriteUp;
                }
                break;
        }
    }

    void OnMouseUp()
    {
        if (isTouchUI())
        {
            return;
        }
        resetSprite();
        if (EventSystem.current)
        {
            // With an EventSystem, a lock or a pointer over UI cancels the release. Without one,
            // only the locks cancel it.
            if (isLocked || EventSystem.current.IsPointerOverGameObject() || isTempLocked)
            {

                return;
            }
        }
        else if (isLocked || isTempLocked)
        {
            return;
        }
        if (disableRelease)
        {
            disableRelease = false;
            return;
        }
        isActive = false;
        isDown = !isDown;
        setState();
        if (!willReset && originalReset)
        {
            willReset = originalReset;
            TriggerEvent("reset");
        }

        if (isDown)
        {
            // Only a press down logs the level time and id. Both directions count a move and use a
            // function.
            if (LevelSettings.instance != null)
            {
                LevelSettings.instance.btnClick(Time.timeSinceLevelLoad, id);
            }
            TriggerEvent("down");
            if (LevelSettings.instance != null)
            {
                LevelSettings.instance.addMove();
            }
            if (functions.instance != null)
            {
                functions.instance.use();
                // bonusFunctions and minusFunctions apply on every toggle, with floating text such
                // as +2 for a bonus of 2.
                if (bonusFunctions > 0)
                {
                    functions.instance.add(bonusFunctions);
                    FloatingText.instance.triggerP("+" + bonusFunctions, transform.position);
                }
                if (minusFunctions > 0)
                {
                    functions.instance.remove(minusFunctions);
                    FloatingText.instance.triggerN("-" + minusFunctions, transform.position);
                }
            }
        }
        else
        {
            TriggerEvent("up");
            if (LevelSettings.instance != null)
            {
                LevelSettings.instance.addMove();
            }
            if (functions.instance != null)
            {
                functions.instance.use();
                if (bonusFunctions > 0)
                {
                    functions.instance.add(bonusFunctions);
                    FloatingText.instance.triggerP("+" + bonusFunctions, transform.position);
                }
                if (minusFunctions > 0)
                {
                    functions.instance.remove(minusFunctions);
                    FloatingText.instance.triggerN("-" + minusFunctions, transform.position);
                }
            }
        }
        // willReset is read after the toggle, so a resetting button returns resetTime seconds
        // after each release.
        if (willReset)
        {
            StartCoroutine(resetBtn());
        }
    }
    IEnumerator resetBtn()
    {
        if (isFrozen || isTempLocked)
        {
            yield return false;
        }
        // After the wait, the starting state comes back, unless forceUp is set and the button is
        // unlocked, in which case it is forced up.
        yield return new WaitForSeconds(resetTime);
        isDown = originalState;
        if (forceUp && !isLocked) {
            isDown = false;
        }
        isActive = false;
        setState();
        resetSprite();
        TriggerEvent("resetToggle");
    }

    bool isTouchUI()
    {
        bool result = false;
        // Without an EventSystem this returns false at once and skips the pause and
        // scene-animation checks.
        if (EventSystem.current == null) return false;
        foreach (var touch in Input.touches)
        {
            int id = touch.fingerId;
            if (EventSystem.current.IsPointerOverGameObject(id))
            {
                result = true;

            }
        }

        // Pointer ids 0 to 2 are checked as well as the active touches. A pause or a running scene
        // transition also counts as being over UI, so clicks are ignored then.
        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            result = true;
        }
        if (EventSystem.current.IsPointerOverGameObject(1))
        {
            result = true;
        }
        if (EventSystem.current.IsPointerOverGameObject(2))
        {
            result = true;
        }

        if (Pause.instance.isPaused)
        {
            result = true;
        }

        if (goToScene.instance.isAnimating)
        {
            result = true;
        }
        return result;
    }


}
