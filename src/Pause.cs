/*
 * Handles pausing and leaving a level. Update reads Cancel and R and routes them to pause,
 * unpause, reset or a scene change, depending on the active scene and on whether a Victory
 * instance or a child page exists. pause freezes Time.timeScale and DOTween, releases held
 * buttons, hides the gameplay UI and blurs the camera. unpause brings the UI back and hands off to
 * delayUnpause, which restores time after 0.1 real seconds. Scene animation and an opening victory
 * screen block input.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Pause : MonoBehaviour
{

    /// <summary>
    /// Overwritten on every Awake, so the most recently loaded Pause is the one other code reads.
    /// </summary>
    public static Pause instance = null;

    public static Pause Instance
    {
        get { return instance; }
    }

    public bool isPaused = false;

    private Blur blur;
    public GameObject pauseCanvas;

    public GameObject ingameCanvas;

    /// <summary>
    /// Set by OptionsCaller while the options page is open; while it is set, Update uses Cancel
    /// only to close that page.
    /// </summary>
    public bool childPageOpen = false;


    /// <summary>
    /// firstBtn gets UI focus when the game pauses; lastBtn keeps the object that was focused
    /// before, so delayUnpause can restore it.
    /// </summary>
    public GameObject firstBtn;
    public GameObject lastBtn;


    public Text toogleTxt;

    void Awake()
    {

        instance = this;

        // Hides toogleTxt when the saved showUI option is off; GameData must already exist when
        // this Awake runs.
        toggleSettings(GameData.instance.save.options.showUI);
    }

    public void toggleSettings(bool t){
      if(toogleTxt!=null){
        toogleTxt.enabled = t;
      }

    }



    public void Update()
    {

      // The return after this block keeps the same key press from also reaching the pause logic
      // below.
      if (childPageOpen)
      {
        // see if escape key is pressed
        if (Input.GetButtonDown("Cancel"))
        {
          if(goToScene.instance != null){
            if(goToScene.instance.isAnimating){
              return;
            }
          }

          if(Victory.instance != null){
            if(Victory.instance.isOpening){
              return;
            }
          }

          if(GameOptions.instance!=null){
            GameOptions.instance.close();
          }
          childPageOpen = false;
        }
        return;

      }

      // Both capitalisations of the world select scene name are treated alike; in that scene
      // Cancel only opens the start panel.
      if (SceneManager.GetActiveScene().name != "worldSelect" && SceneManager.GetActiveScene().name != "WorldSelect")
      {
        // A Victory instance marks a playable level: R restarts and Cancel toggles pause, and both
        // are blocked during scene animation, while the victory screen opens, or after the level
        // is won.
        if (Victory.instance != null)
        {
          // Restart
          if (Input.GetKeyDown(KeyCode.R))
          {

            if(goToScene.instance != null){
              if(goToScene.instance.isAnimating){
                return;
              }
            }

            if (Victory.instance != null)
            {
              if (Victory.instance.isOpening)
              {
                return;
              }
              if (Victory.instance.hasWon)
              {
                return;
              }
            }
            // Restart is ignored while the game is paused.
            if (!isPaused)
            {
              reset();
            }
          }

          // see if escape key is pressed
          if (Input.GetButtonDown("Cancel"))
          {

            if(goToScene.instance != null){
              if(goToScene.instance.isAnimating){
                return;
              }
            }

            if (Victory.instance != null)
            {
              if (Victory.instance.isOpening)
              {
                return;
              }
              if (Victory.instance.hasWon)
              {
                return;
              }
            }
            if (!isPaused)
            {
              pause();
            }
            else
            {
              if (pauseCanvas != null)
              {
                pauseCanvas.SetActive(false);
              }

              ingameCanvas.SetActive(true);
              unpause();
            }
          }
        }
        else
        {
          // see if escape key is pressed
          if (Input.GetButtonDown("Cancel"))
          {

            if(goToScene.instance != null){
              if(goToScene.instance.isAnimating){
                return;
              }
            }

            // Without a Victory instance, Cancel opens the pause view, except on the start scene,
            // where it closes GameOptions instead.
            if (!isPaused)
            {
              if (SceneManager.GetActiveScene().name == "start")
              {
                GameOptions.instance.close();
              }
              else
              {
                pause();

              }

            }
            else
            {
              if (pauseCanvas != null)
              {
                pauseCanvas.SetActive(false);
              }
              else
              {
                GameOptions.instance.close();
              }

              // Every GameOptions panel is hidden, so none stays visible after resuming.
              GameOptions.instance.gameplayPanel.SetActive(false);
              GameOptions.instance.videoPanel.SetActive(false);
              GameOptions.instance.musicPanel.SetActive(false);
              GameOptions.instance.background.SetActive(false);
              GameOptions.instance.mainPanel.SetActive(false);

              ingameCanvas.SetActive(true);
              unpause();
            }
          }
        }

      }else{
        if (Input.GetButtonDown("Cancel")){
          if(goToScene.instance != null){
            goToScene.instance.OpenPanel("start");
          }
        }
      }
    }

    public void pause()
    {

      // Powers.Reset sets timeScale back to 1, so it has to run before the freeze below, or it
      // would undo that freeze.
      if(Powers.instance != null){
        Powers.instance.Reset();
      }

      isPaused = true;

      if (Music.instance != null)
        Music.instance.setSnapshot("pause");

      // Freezes scaled game time and, separately, DOTween through its own global timeScale.
      Time.timeScale = 0f;
      DG.Tweening.DOTween.timeScale = 0f;



      // Each tick or hold button that is still pressed is released through its onUp event and
      // reset, as if the player had let go.
      btn_tick[] bTicks = (btn_tick[])FindObjectsOfType(typeof(btn_tick));

      for (var i = 0; i < bTicks.Length; i++){
        if(bTicks[i].isActive){
          bTicks[i].onUp.Invoke();
          bTicks[i].resetBtn();
        }
      }

      btn_hold[] bHolds = (btn_hold[])FindObjectsOfType(typeof(btn_hold));

      for (var i = 0; i < bHolds.Length; i++){
        if(bHolds[i].isActive){
          bHolds[i].onUp.Invoke();
          bHolds[i].resetBtn();
        }
      }

      cameraController.instance.setBlur();

      SFXManager.instance.stopHum();


      if(functions.instance!=null){
        functions.instance.gameObject.SetActive(false);
      }

      if(Powers.instance!=null){
        Powers.instance.toggle(false);
      }

      // The hero is hidden only when the hero option is on; unpause checks the same option.
      if(Hero.instance!=null){
          if(GameData.instance.save.options.hero){
            Hero.instance.gameObject.SetActive(false);
        }
      }

      // When there is no dedicated pause canvas, the GameOptions page serves as the pause view.
      if (pauseCanvas != null)
      {
        pauseCanvas.SetActive(true);
      }
      else
      {
        GameOptions.instance.open();
      }
      ingameCanvas.SetActive(false);

      if (Music.instance != null)
      {
        Music.instance.setSnapshot("pause");
      }
      else
      {
        Debug.Log("no music manager");
      }

      if(FloatingText.instance != null){
        FloatingText.instance.hideAll();
      }

      lastBtn = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
      EventSystem.current.SetSelectedGameObject(firstBtn);


    }

    public void unpause()
    {
      if(functions.instance != null){
        if(GameData.instance.save.options.showUI){
          functions.instance.gameObject.SetActive(true);
        }
      }

      if(Powers.instance != null){
        if(GameData.instance.save.options.showUI){
          Powers.instance.toggle(true);
        }
      }

      if(Hero.instance!=null){
        if(GameData.instance.save.options.hero){
          Hero.instance.gameObject.SetActive(true);
        }
      }

      // The UI returns at once, but time, music and isPaused are restored only by delayUnpause
      // after 0.1 real seconds.
      StartCoroutine(delayUnpause());
    }

    public void leave()
    {
    }

    /// <summary>
    /// Waits on realtimeSinceStartup, because scaled-time waits do not advance while timeScale is
    /// 0.
    /// </summary>
    IEnumerator WaitForRealSeconds(float delay)
    {
      float start = Time.realtimeSinceStartup;
      while (Time.realtimeSinceStartup < start + delay)
      {
        yield return null;
      }
    }

    /// <summary>
    /// Time.timeScale is not reset by loading a scene, so both time scales and the music snapshot
    /// are restored before the level is logged as left and its scene is reloaded by build index.
    /// </summary>
    public void reset()
    {

        cameraController.instance.unBlur();

        Time.timeScale = 1;
        DG.Tweening.DOTween.timeScale = 1;
        isPaused = false;
        ingameCanvas.SetActive(true);

        if (Music.instance != null)
        {
          Music.instance.resetSnapshot();
        }

				EventTracker.instance.lvlLeave(LevelSettings.instance.getId(), LevelSettings.instance.getMoves(), Time.timeSinceLevelLoad);
				Cloud.instance.playTrack(LevelSettings.instance.getId(), LevelSettings.instance.getMoves(), false, Time.timeSinceLevelLoad, false, true, false);
        GameData.instance.leave(LevelSettings.instance.getId());

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Logs leaving the level the same way reset does, then opens either world select or the
    /// current world scene, depending on LevelSettings.returnToSelector.
    /// </summary>
    public void exit()
    {
      Time.timeScale = 1;
      DG.Tweening.DOTween.timeScale = 1;

			EventTracker.instance.lvlLeave(LevelSettings.instance.getId(), LevelSettings.instance.getMoves(), Time.timeSinceLevelLoad);
			Cloud.instance.playTrack(LevelSettings.instance.getId(), LevelSettings.instance.getMoves(), false, Time.timeSinceLevelLoad, false, true, false);
      GameData.instance.leave(LevelSettings.instance.getId());
      if (LevelSettings.instance.returnToSelector)
      {
        goToScene.instance.OpenPanel("worldSelect");
      }
      else
      {
        // The scene name is built from the world id, so id 2 opens "world2".
        goToScene.instance.OpenPanel("world" + GameData.instance.currentWorldId());
      }
    }

    public IEnumerator delayUnpause()
    {
      cameraController.instance.unBlur();
      yield return StartCoroutine(WaitForRealSeconds(0.1f));
      Time.timeScale = 1;
      DG.Tweening.DOTween.timeScale = 1;
      ingameCanvas.SetActive(true);
      if (Music.instance != null)
      {
        Music.instance.resetSnapshot();
      }
      // isPaused is cleared last, so during the 0.1 s delay Powers.canActivate still refuses to
      // start a power.
      isPaused = false;

      EventSystem.current.SetSelectedGameObject(lastBtn);

    }
}
