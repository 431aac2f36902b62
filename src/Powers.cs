/*
 * Runs three powers bought with saved powerups, priced at 2, 4 and 6. calculateButtons refreshes
 * the counter and dims the buttons the player cannot afford. activatePower checks canActivate and
 * the price, then confirm deducts the cost and applies the effect: power 0 slows time to a quarter
 * for 30 real seconds with a countdown, power 1 adds the level's functions count, and power 2
 * triggers victory. Pause calls toggle and Reset.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class Powers : MonoBehaviour {

  public static Powers instance = null;

  public static Powers Instance
  {
    get { return instance; }
  }

  void Awake(){
    instance = this;
  }

  public GameObject btn1;
  public GameObject btn2;
  public GameObject btn3;

  public GameObject counter;
  public Text powerCounter;

  public Text count1;
  public Text count2;
  public Text count3;

  public Color redColor;
  public Color greenColor;

  private int current = -1;

  /// <summary>
  /// Prices for powers 0, 1 and 2; the same values drive the button labels in calculateButtons.
  /// </summary>
  private int cost1 = 2;
  private int cost2 = 4;
  private int cost3 = 6;

  /// <summary>
  /// Id of the last confirmed power; the countdown timer is shown only for power 0.
  /// </summary>
  private int currentPower = -1;

  public bool usedUnlock = false;

  /// <summary>
  /// While true, canActivate refuses every power; startTime and endTime are unscaled times that
  /// bound the slow-down.
  /// </summary>
  bool activePower = false;
  float startTime;
  float endTime;

  string niceTime;
  public Text powerTimer;

	void Start () {
    calculateButtons();
    toggle(GameData.instance.save.options.showUI);
	}

  public void AddPower()
  {
    GameData.instance.save.slot.powerups++;
    calculateButtons();
  }

    /// <summary>
    /// Zero powerups force the buttons hidden whatever showUI says; hiding always hides the timer,
    /// while showing brings it back only during an active slow-down.
    /// </summary>
    public void toggle(bool showUI){

      if(GameData.instance.save.slot.powerups <= 0){
        showUI = false;
      }



      if(showUI){
        btn1.SetActive(true);
        btn2.SetActive(true);
        btn3.SetActive(true);
        counter.SetActive(true);

        if(activePower){
          if(currentPower == 0){
            powerTimer.gameObject.SetActive(true);
          }
        }

      }else{
        btn1.SetActive(false);
        btn2.SetActive(false);
        btn3.SetActive(false);
        counter.SetActive(false);


        powerTimer.gameObject.SetActive(false);
      }

    }

    /// <summary>
    /// Dims a button to half alpha on its first Text child, inactive children included, and on its
    /// Image; activatePower still checks the price on click.
    /// </summary>
    void inActivateButton(GameObject btn)
    {

      Text t = btn.GetComponentsInChildren<Text>(true)[0];
      Color cc = t.color;
      cc.a = 0.5f;
      t.color = cc;

      Image i = btn.GetComponent<Image>();
      Color c = i.color;
      c.a = 0.5f;
      i.color = c;
    }

    void activateButton(GameObject btn)
    {

      Text t = btn.GetComponentsInChildren<Text>(true)[0];
      Color cc = t.color;
      cc.a = 1f;
      t.color = cc;

      Image i = btn.GetComponent<Image>();
      Color c = i.color;
      c.a = 1f;
      i.color = c;
    }

    /// <summary>
    /// Picks a random screen pixel at a random depth between the clip planes, converts it to a
    /// world position and drops z.
    /// </summary>
    Vector2 randomPos()
    {
        float randomX = Random.Range(0f, Camera.main.pixelWidth);
        float randomY = Random.Range(0f, Camera.main.pixelHeight);
        float randomZ = Random.Range(Camera.main.nearClipPlane, Camera.main.farClipPlane);
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(randomX, randomY, randomZ));
        return new Vector2(pos.x, pos.y);
    }

    public GameObject powerup;

    public void SpawnBonus()
    {
        SFXManager.instance.Success();
        Instantiate(powerup, randomPos(), Quaternion.identity);
    }

    void calculateButtons(){

			powerCounter.text = "x" + GameData.instance.save.slot.powerups;
      // toggle runs before the early return, so zero powerups also hide the counter.
      toggle(GameData.instance.save.options.showUI);

      if(GameData.instance.save.slot.powerups <= 0){
        btn1.SetActive(false);
        btn2.SetActive(false);
        btn3.SetActive(false);
        return;
      }


      if(GameData.instance.save.slot.powerups < cost1){
        count1.text = "X" + cost1;
        count1.color = redColor;
        inActivateButton(btn1);
      }else{
        // Shows how many times the power can be bought: 7 powerups at cost 2 gives floor(3.5) = 3;
        // below the price, the label shows the price in red.
        count1.text = "" + Mathf.Floor((float)GameData.instance.save.slot.powerups/(float)cost1);
        count1.color = greenColor;
        activateButton(btn1);
      }

      if(GameData.instance.save.slot.powerups < cost2){
        count2.text = "X" + cost2;
        count2.color = redColor;
        inActivateButton(btn2);
      }else{
        count2.text = "" + Mathf.Floor((float)GameData.instance.save.slot.powerups/(float)cost2);
        count2.color = greenColor;
        activateButton(btn2);
      }

      if(GameData.instance.save.slot.powerups < cost3){
        count3.text = "X" + cost3;
        count3.color = redColor;
        inActivateButton(btn3);
      }else{
        count3.text = "" + Mathf.Floor((float)GameData.instance.save.slot.powerups/(float)cost3);
        count3.color = greenColor;
        activateButton(btn3);
      }
    }

    /// <summary>
    /// Refuses while a power is active, during a scene transition, while the victory screen is
    /// opening or the level is won, and while the game is paused.
    /// </summary>
    private bool canActivate(){
      if(activePower){
        return false;
      }

      if(goToScene.instance != null){
        if(goToScene.instance.isAnimating){
          return false;
        }
      }

      if(Victory.instance != null){
        if(Victory.instance.isOpening){
          return false;
        }
        if(Victory.instance.hasWon){
          return false;
        }
      }

      if(Pause.instance != null){
        if(Pause.instance.isPaused){
          return false;
        }
      }

      return true;


    }

  public void activatePower(int id){

    if(!canActivate()){
      return;
    }

    current = id;

    switch(id){

      case 0:
        if(GameData.instance.save.slot.powerups >= cost1 && !activePower){
          confirm(id, cost1);
        }else{
          SFXManager.instance.Fail();
        }
      break;
      case 1:
        if(GameData.instance.save.slot.powerups >= cost2){
          confirm(id, cost2);
        }else{
          SFXManager.instance.Fail();
        }
      break;
      case 2:
        if(GameData.instance.save.slot.powerups >= cost3){
          confirm(id, cost3);
        }else{
          SFXManager.instance.Fail();
        }
      break;
    }
  }

    IEnumerator WaitForRealSeconds(float delay)
    {
      float start = Time.realtimeSinceStartup;
      while (Time.realtimeSinceStartup < start + delay)
      {
        yield return null;
      }
    }

    void confirm(int id, int cost){

        // The cost is taken before the effect is applied; all three buttons then stay dimmed until
        // powerEnd recalculates them.
        GameData.instance.save.slot.powerups-=cost;
        calculateButtons();

        currentPower = id;
        inActivateButton(btn1);
        inActivateButton(btn2);
        inActivateButton(btn3);

        switch(id){
            case 0:
            SFXManager.instance.Play("skill1");
              activePower = true;
              StartCoroutine(PowerSlowDown());
              powerTimer.gameObject.SetActive(true);

            break;
            case 1:
              SFXManager.instance.Play("skill2");

              // Power 1 adds the level's functions count and ends at once, so it never holds
              // activePower.
              functions.instance.add(LevelSettings.instance.functions);
              FloatingText.instance.triggerP("+"+LevelSettings.instance.functions, transform.position);

              if(Hero.instance!=null){
                Hero.instance.trigger("happy");
              }
              powerEnd();
            break;
            case 2:
              SFXManager.instance.Play("skill3");
              // Power 2 keeps activePower set, which blocks other powers, and ends the level
              // through triggerVictory after adding an error.
              usedUnlock =true;

              activePower = true;
              LevelSettings.instance.addError();
              LevelSettings.instance.triggerVictory();
            break;
        }
    }

    /// <summary>
    /// Stops a running PowerSlowDown and restores normal time, DOTween speed and music, then clears
    /// activePower; Pause.pause calls it before freezing time.
    /// </summary>
    public void Reset(){ // it is called from pause
        StopAllCoroutines();
        Music.instance.resetSnapshot();
        Time.timeScale = 1;
        DG.Tweening.DOTween.timeScale = 1;
        activePower = false;
    }

    /// <summary>
    /// Runs the game and its tweens at a quarter of normal speed; endTime feeds the countdown in
    /// Update.
    /// </summary>
    IEnumerator PowerSlowDown()
    {
      Music.instance.setSnapshot("slowdown");
      Time.timeScale = .25f;
      DG.Tweening.DOTween.timeScale = .25f;

      startTime = Time.unscaledTime;
      endTime = Time.unscaledTime+30;

      // Waiting on real time keeps the duration at 30 wall-clock seconds despite the 0.25 time
      // scale.
      yield return StartCoroutine(WaitForRealSeconds(30f));

      Time.timeScale = 1;
      DG.Tweening.DOTween.timeScale = 1;
      Music.instance.resetSnapshot();
      powerEnd();

      SFXManager.instance.Play("skill1end");
    }

    void powerEnd(){
      activePower = false;
      powerTimer.gameObject.SetActive(false);
      calculateButtons();
    }

    void Update(){
      if(activePower){
        if(currentPower == 0){
          // Shows remaining seconds and milliseconds: with 12.3456 s left, seconds is 12 and
          // milliseconds is 345, displayed as 12:345.
          var remainingT = Mathf.Max(endTime - Time.unscaledTime, 0);
          int minutes = Mathf.FloorToInt(remainingT / 60);
          int seconds = Mathf.FloorToInt(remainingT - minutes * 60);
          int millSeconds = Mathf.FloorToInt((remainingT*1000) % 1000);
          niceTime = string.Format("{0:00}:{1:000}",seconds, millSeconds);
          powerTimer.text = niceTime;
        }

      }
    }
}
