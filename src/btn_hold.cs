/* ------------------------------------------------------------------
 *
 * Class to handle button events
 *
 * ------------------------------------------------------------------
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

/*
 * ------------------------------------------------------------------
 * Class : btn_hold
 * ------------------------------------------------------------------
 */
public class btn_hold : MonoBehaviour {
	/// <summary>
	/// Identifier sent with the release time to LevelSettings.btnClick on each release that passes
	/// the lock and UI checks.
	/// </summary>
	public string id;
	public bool isLocked;
	/// <summary>
	/// Set only by freeze and never cleared here; while true, setLock, setUnlock, resetBtn and
	/// Update do nothing, and reset forces the button locked and down.
	/// </summary>
	private bool isFrozen;
	private bool isDown;
	/// <summary>
	/// Snapshot of isDown taken in Start, restored by reset.
	/// </summary>
	private bool originalState;
	private bool originalReset;
	private SpriteRenderer MainRenderer;
	private bool disableRelease;

	/// <summary>
	/// Each entry is moved every frame while the button is held, through Update and updateObjects.
	/// </summary>
	public List<Mover> MoveObjects = new List<Mover> ();
	[System.Serializable]
	public struct Mover
	{
		public Transform transform;
		/// <summary>
		/// Degrees per second about the Z axis; zero skips rotation.
		/// </summary>
		public float rotation;
		/// <summary>
		/// X and Y are units per second passed to Transform.Translate, so they move along the
		/// object's local axes.
		/// </summary>
		public float X;
		public float Y;
		/// <summary>
		/// Clamping applies only when at least one bound is non-zero; with MinPosition (-2,0) and
		/// MaxPosition (3,4), a world position of (5,-1) becomes (3,0).
		/// </summary>
		public Vector2 MaxPosition;
		public Vector2 MinPosition;
	}

	// Custom events
	[System.Serializable]
	public class customEventDown : UnityEvent
	{
	}
	[System.Serializable]
	public class customEventUp : UnityEvent
	{
	}

	/// <summary>
	/// onDown fires on a press and onUp on a release, only when the button is neither locked nor
	/// blocked by UI.
	/// </summary>
	public customEventDown onDown;
	public customEventUp onUp;

	/// <summary>
	/// spriteDown shows the locked state, spriteUpMid the held state and spriteUp the idle state.
	/// </summary>
	public Sprite spriteDown;
	public Sprite spriteUp;
	public Sprite spriteUpMid;

	/// <summary>
	/// Flips the lock without calling setState, so the sprite changes only on the next state
	/// refresh.
	/// </summary>
	public void toggleLock()
	{
		this.isLocked = !this.isLocked;
	}

	/// <summary>
	/// Stays false until Start ends, so the first setState call plays no button sound.
	/// </summary>
	private bool ready;

    public bool originalLock;

	// Use this for initialization
	void Start () {
		BoxCollider2D bcol = GetComponent<BoxCollider2D> ();

		// If either side is under 40, both sides become 40, so a 60x20 collider becomes 40x40.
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
		// A frozen button comes back locked and down; a temp-locked one comes back down but keeps
		// its original lock.
		this.isDown = this.originalState;
        this.isLocked = this.originalLock || this.isFrozen;

        if(this.isFrozen || this.isTempLocked)
            this.isDown = true;

		setState ();
	}

	public void setLock () {
        
        if(this.isFrozen || this.isTempLocked)
            return;

		isLocked = true;

        // Does not call setState; resetSprite only swaps sprites named btns_3 or btns_4.
        resetSprite();
        
	}

	public void setUnlock () {
        if(this.isFrozen || this.isTempLocked)
            return;

		isLocked = false;
        isDown = false;
        setState();
	}

    public void freeze () {
        // Stops pending coroutines and leaves the button locked and down, which setState shows as
        // spriteDown.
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
        // Paused games, scene transitions and touches over UI block the press before anything
        // changes.
        if(isTouchUI()){
            return;
        }

        this.resetSprite();

        if (EventSystem.current)
        {
            if (EventSystem.current.IsPointerOverGameObject() || isTempLocked)
                return;
        }
        // A press on a locked button only gives feedback: a click sound and a prefab spawned at
        // the pointer's world position for half a second. It fires no event and counts no move.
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

        // isActive lets Update move the MoveObjects until the release clears it.
        this.isActive = true;
        if (SFXManager.instance != null)
            SFXManager.instance.startHum();
        this.setState();
        if(functions.instance != null)
            functions.instance.use();
		if (LevelSettings.instance != null)
        	LevelSettings.instance.addMove ();

        TriggerEvent("down");
    }

    // Match the sprite to the current state
    void resetSprite(){
        // The sprite is matched by asset name; any other sprite name is left as it is.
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
        // The hum and isActive are cleared before any early return, so movement stops even when
        // the release is blocked.
        if (SFXManager.instance != null)
            SFXManager.instance.stopHum();
        this.isActive = false;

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

        // The toggle is undone by resetBtn at the end unless the button is frozen or temp-locked,
        // so an accepted release leaves the button up.
        this.isDown = !this.isDown;

        TriggerEvent("up");

        this.setState();

        // Press and release each call addMove and functions.use, so a full click counts twice.
        if (LevelSettings.instance != null)
        {
            LevelSettings.instance.btnClick(Time.timeSinceLevelLoad, this.id);
            LevelSettings.instance.addMove ();
        }
        if (functions.instance != null)
            functions.instance.use ();

        resetBtn ();

    }

    /// <summary>
    /// Returns the button to idle and stops coroutines; it has no effect while the button is frozen
    /// or temp-locked.
    /// </summary>
    public void resetBtn () {

        if (isFrozen || isTempLocked)
            return;

        StopAllCoroutines();
        isDown = false;
        isActive = false;
        setState();
    }

    void updateObjects(){
        foreach (Mover mover in MoveObjects)
        {
            // Mover is a struct copy, but its Transform is a reference, so the moves reach the
            // scene objects.
            if (mover.transform == null)
                continue;
            if (mover.rotation != 0){
                mover.transform.Rotate(0, 0, mover.rotation*Time.deltaTime);
            }

            if(mover.X != 0 && mover.Y != 0){
                mover.transform.Translate(mover.X*Time.deltaTime, mover.Y*Time.deltaTime, 0);
            }else if (mover.X != 0) {
                mover.transform.Translate(mover.X*Time.deltaTime, 0, 0);
            }else if (mover.Y != 0) {
                mover.transform.Translate(0, mover.Y*Time.deltaTime, 0);
            }

            if (mover.MaxPosition != Vector2.zero || mover.MinPosition != Vector2.zero)
            {

                Vector3 pos = mover.transform.position;
                pos.x = Mathf.Clamp(mover.transform.position.x, mover.MinPosition.x, mover.MaxPosition.x);
                pos.y = Mathf.Clamp(mover.transform.position.y, mover.MinPosition.y, mover.MaxPosition.y);
                mover.transform.position = pos;
            }
        }
    }

    // Class specific variables
    public bool isActive;
    void Update () {
        if (isFrozen || isTempLocked)
            return;
        if (!isActive)
            return;

        // Movement pauses while the pointer is over UI.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            return;
        updateObjects();
    }

    /// <summary>
    /// Returns true when any touch, or pointer id 0, 1 or 2, is over UI, or the game is paused or a
    /// scene transition is animating. Pause.instance and goToScene.instance must exist whenever an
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

    /// <summary>
    /// Set from outside this class; it blocks presses like isLocked and also makes setLock,
    /// setUnlock and resetBtn no-ops.
    /// </summary>
    public bool isTempLocked;

}
