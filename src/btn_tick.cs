/* ------------------------------------------------------------------
 *
 * Class to handle button events
 *
 * ------------------------------------------------------------------
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

/*
 * ------------------------------------------------------------------
 * Class : btn_tick
 * ------------------------------------------------------------------
 */
public class btn_tick : MonoBehaviour {
    public string id;
    public bool isLocked;
	private bool isDown;
	private bool originalState;
	private bool originalReset;
	private SpriteRenderer MainRenderer;
	private bool disableRelease;
	/// <summary>
	/// Amount removed through functions.remove on each tick and shown as floating "-N" text; zero
	/// or less disables it.
	/// </summary>
	public float drain;
    /// <summary>
    /// When the last serial event has fired, restarts from the first instead of stopping.
    /// </summary>
    public bool loop;
    /// <summary>
    /// Seconds from the press to the first tick, and between later ticks.
    /// </summary>
    public float interval = 1;
    /// <summary>
    /// When true, releases and resetBtn rewind the serial index so the next hold starts at the
    /// first event; when false, the next hold resumes where the last one stopped.
    /// </summary>
    public bool resetOUp = true;
    /// <summary>
    /// Index of the next serial event to invoke.
    /// </summary>
    private int current;

    /// <summary>
    /// One event is invoked per tick, in order; if the list is empty, a press gives a single tick,
    /// because rescheduling happens only in the non-empty branch.
    /// </summary>
    public List<btn_tickEvent> serialEvents = new List<btn_tickEvent>();

	// Custom events
	[System.Serializable]
	public class btn_tickEvent : UnityEvent
	{
	}

    /// <summary>
    /// Invoked on every tick, before the serial event.
    /// </summary>
    [Header("--------------")]
    public btn_tickEvent onTick;
    public btn_tickEvent onDown;
    public btn_tickEvent onUp;

    public void toggleLock()
    {
        this.isLocked = !this.isLocked;
    }

    private bool isFrozen;

    // Use this for initialization
    void Start () {
		BoxCollider2D bcol = GetComponent<BoxCollider2D> ();

		// If either side is under 40, both sides become 40.
		if (bcol.size.x < 40 || bcol.size.y < 40)
		{
			bcol.size = new Vector2 (40, 40);
		}
		this.originalState = isDown;
        this.originalLock = isLocked;
		MainRenderer = GetComponent<SpriteRenderer>();

		setState ();
		ready = true;
	}

	// Reset the button
	public void reset () {
		this.isDown = this.originalState;
        // A frozen button comes back locked and down; a temp-locked one comes back down.
        this.isLocked = this.originalLock || this.isFrozen;

        if(this.isFrozen || this.isTempLocked)
            this.isDown = true;

		setState ();
	}

	public void setLock () {
        
        if(this.isFrozen || this.isTempLocked)
            return;

		isLocked = true;
        // Marks the button down and refreshes it; being locked, it shows spriteDown.
        this.isDown = true;
        setState();
        
	}

	public void setUnlock () {
        if(this.isFrozen || this.isTempLocked)
            return;

		isLocked = false;
        isDown = false;
        setState();
	}

    public void freeze () {
        // Cancels any pending tick chain before locking.
        StopAllCoroutines ();
        this.isLocked = true;
        this.isFrozen = true;

        this.isDown = true;

        resetSprite();

        setState ();
    }

    // Trigger the custom event
    private void TriggerEvent(string eventType)
    {
        switch (eventType)
        {
            case "down":
            this.onDown.Invoke();
            break;

            case "up":
            this.onUp.Invoke();
            break;
        }
    }

    public bool isActive;
    public bool originalLock;
    public Sprite spriteDown;
    public Sprite spriteUp;
    public Sprite spriteUpMid;

    // Set the button state
    private void setState()
    {
        // A lock overrides the held state; both unlocked branches play the button sound once ready
        // is set.
        if (isLocked){
            MainRenderer.sprite = spriteDown;
        }else{
            if (this.isActive)
            {
                if (ready)
                {
                    if (SFXManager.instance != null)
                        SFXManager.instance.Button();
                }
                MainRenderer.sprite = spriteUpMid;
            }
            else
            {
                if (ready)
                {
                    if (SFXManager.instance != null)
                        SFXManager.instance.Button();
                }
                MainRenderer.sprite = spriteUp;
            }
        }
    }

    // Called when the mouse is down over the object
    void OnMouseDown()
    {
        // Paused games, scene transitions and touches over UI block the press.
        if(isTouchUI()){
            return;
        }

        this.resetSprite();

        if (EventSystem.current)
        {
            if (EventSystem.current.IsPointerOverGameObject() || isTempLocked)
                return;
        }
        // A locked press only plays a click and spawns the prefab at the pointer for half a
        // second.
        if (isLocked || isTempLocked)
        {
            if (SFXManager.instance != null)
                SFXManager.instance.clickSound();
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (prefab != null)
            {
                GameObject newObj = Instantiate(prefab, mousePos, Quaternion.identity);
                Destroy(newObj, 0.5f);
            }
            return;
        }

        // Starts the tick chain. With interval 1, three serial events and loop off, holding the
        // button fires events 0, 1 and 2 at 1, 2 and 3 seconds, and then the chain stops.
        StartCoroutine(triggerTick());
        this.isActive = true;
        this.setState();
        if(functions.instance != null)
            functions.instance.use();
        if (LevelSettings.instance != null)
            LevelSettings.instance.addMove();

        TriggerEvent("down");
    }

    // Match the sprite to the current state
    void resetSprite(){
        switch (MainRenderer.sprite.name)
        {
            case "btns_3":
            case "btns_4":
                if (isDown){
                    MainRenderer.sprite = spriteDown;
                }else{
                    MainRenderer.sprite = spriteUp;
                }
            break;
        }
    }

    // Called when the mouse is up over the object
    void OnMouseUp()
    {
        if(isTouchUI()){
            return;
        }

        this.resetSprite();

        if (EventSystem.current)
        {
            if (isLocked || EventSystem.current.IsPointerOverGameObject() || isTempLocked)
                return;
        }else{
            if(isLocked || isTempLocked)
                return;
        }
        if (disableRelease)
        {
            disableRelease = false;
            return;
        }

        // Cancels the pending tick. Clearing isTriggering lets the next press start a new chain,
        // which the guard in triggerTick would otherwise refuse.
        StopAllCoroutines();
        isTriggering = false;

        TriggerEvent("up");

        this.isActive = false;
        // The toggle is undone by resetBtn at the end unless the button is frozen or temp-locked.
        this.isDown = !this.isDown;
        this.setState();
        if (LevelSettings.instance != null)
            LevelSettings.instance.addMove();
        if(resetOUp)
            current = 0;
        if (functions.instance != null)
            functions.instance.use();

        resetBtn ();

    }

    /// <summary>
    /// Has no effect while the button is frozen or temp-locked; otherwise it stops ticking and
    /// returns the button to idle.
    /// </summary>
    public void resetBtn () {

        if (isFrozen || isTempLocked)
            return;

        if (resetOUp)
            current = 0;
        StopAllCoroutines();
        isTriggering = false;
        isDown = false;
        isActive = false;
        setState();
    }

    // Class specific variables
    private bool isTriggering;
    private IEnumerator triggerTick()
    {

        // A pointer over UI, either before or after the wait, cancels the whole hold through
        // resetBtn.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            resetBtn();
            yield break;
        }

        // Refuses a second chain while one is already waiting.
        if (isTriggering)
            yield break;
        isTriggering = true;
        yield return new WaitForSeconds(interval);

        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            resetBtn();
            yield break;
        }

        // If the button is locked during the wait, the chain ends without ticking and isTriggering
        // stays true until a release, resetBtn or stop clears it.
        if (isLocked || isTempLocked)
            yield break;
        tick();
    }

    /// <summary>
    /// Unlike resetBtn, it ignores frozen and temp-locked states and always rewinds the index.
    /// </summary>
    public void stop()
    {
        current = 0;
        StopAllCoroutines();
        isTriggering = false;
        isDown = false;
        isActive = false;
        setState();
    }

    private void tick()
    {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            resetBtn();
            return;
        }
        // Cleared before rescheduling so the next triggerTick passes its guard.
        isTriggering = false;
        if (SFXManager.instance != null)
            SFXManager.instance.Play("tick");
        this.onTick.Invoke();
        if (drain > 0)
        {
            if (functions.instance != null)
                functions.instance.remove(drain);
            // FloatingText.instance must exist whenever drain is positive.
            FloatingText.instance.triggerN("-" + drain, this.transform.position);
        }
        if (serialEvents.Count > 0)
        {
            // Wraps an index left at the end by an earlier non-looping run when resetOUp is false.
            if (current >= serialEvents.Count)
                current = 0;
            if (serialEvents[current] != null)
                serialEvents[current].Invoke();
            current++;
            // The next tick is scheduled only while events remain, or after a wrap when loop is
            // set.
            if (current < serialEvents.Count)
            {
                StartCoroutine(triggerTick());
            }else if (loop){
                current = 0;
                StartCoroutine(triggerTick());
            }
        }
    }

    /// <summary>
    /// Returns true when any touch, or pointer id 0, 1 or 2, is over UI, or the game is paused or a
    /// scene transition is animating; Pause.instance and goToScene.instance must exist whenever an
    /// EventSystem does.
    /// </summary>
    private bool isTouchUI(){
        bool ret = false;
        if(EventSystem.current == null)
            return false;
        foreach(Touch touch in Input.touches){
            int fingerId = touch.fingerId;
            if(EventSystem.current.IsPointerOverGameObject(fingerId)){
                ret = true;
            }
        }

        if(EventSystem.current.IsPointerOverGameObject(0)){
            ret = true;
        }
        if(EventSystem.current.IsPointerOverGameObject(1)){
            ret = true;
        }
        if(EventSystem.current.IsPointerOverGameObject(2)){
            ret = true;
        }

        if(Pause.instance.isPaused)
            ret = true;
        if(goToScene.instance.isAnimating)
            ret = true;

        return ret;
    }

    public GameObject prefab;

    private bool ready;

    /// <summary>
    /// Set from outside this class; it blocks presses and ticks, and makes setLock, setUnlock and
    /// resetBtn no-ops.
    /// </summary>
    public bool isTempLocked;

}
