/*
 * Runs the end-of-level sequence. trigger records the result and rank, opens the doors, moves the
 * camera and ramps the sun shafts, and when the blur tween ends, triggerEnd either moves straight
 * on or shows a results panel. On the panel path, each star and the perfect heart add power points
 * and grow powerBar1 through animPowerUp. The panel's completion calls setPowerEnd, which brings
 * powerBar2 up to match and hands off to gainPowerAfterEnd when the threshold was crossed. The
 * remaining and gainedPower fields carry state between those steps, and the last step of each
 * panel path re-enables the buttons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class Victory : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other objects can reach it from their Start onward; if several exist,
	/// the last one to wake is kept.
	/// </summary>
	public static Victory instance = null;

	public Light victoryLight;
	private animatePart door1;
	private animatePart door2;
	public Transform camTransform;
	public SunShafts sun;
	public GameObject UICanvas;
	public bool isOpening;

	public bool hasWon = false;

	public Image BG;
	public Image star1;
	public Image star2;
	public Image star3;
	public Image hearth;

	public Text timeText;
	public Text countText;
	public Text movesText;
	public Text powerupText;
	public Text powerupTextCounter;

	public RectTransform powerBar1;
	public RectTransform powerBar2;

	/// <summary>
	/// Full size of the power bars, read in Start; every bar width elsewhere is this width times
	/// points divided by powerCount.
	/// </summary>
	private Vector2 powerBarBaseSize;

	public Button[] btns;
	public GameObject playButton;

	/// <summary>
	/// Points past powerCount, recorded by animPowerUp and restored as the new total by
	/// gainPowerAfterEnd.
	/// </summary>
	private int remaining;
	/// <summary>
	/// Set once the running total reaches powerCount; setPowerEnd reads it and clears it.
	/// </summary>
	private bool gainedPower;

	public static Victory Instance
	{
		get
		{ 
			return instance;
		}
	}


	public void disableButtons(){
		foreach(Button b in btns){
			b.enabled = false;
		}
		playButton.SetActive(false);
	}

	public void enableButtons(){
		foreach(Button b in btns){
			b.enabled = true;
		}
		playButton.SetActive(true);
	}

	void Awake(){
		instance = this;
	}

	void Start () {
		GameObject ll = GameObject.FindWithTag("victoryLight");
		if(ll != null){
			victoryLight = ll.GetComponent<Light>();
			if(victoryLight != null){
				victoryLight.intensity = 0;
			}
		}
		GameObject d1 = GameObject.FindWithTag("door1");
		// Read before the door check so the bar math has a base size even in scenes without doors;
		// those scenes return here with this object still active.
		powerBarBaseSize = powerBar1.sizeDelta;
		if(d1 == null){
			return;
		}
		door1 = GameObject.FindWithTag("door1").GetComponent<animatePart>();
		door2 = GameObject.FindWithTag("door2").GetComponent<animatePart>();
		this.gameObject.SetActive(false);
		sun = Camera.main.gameObject.GetComponent<SunShafts>();
		camTransform = Camera.main.gameObject.transform;
	}

	public void lockBtns(){
		btn[] g = FindObjectsOfType(typeof(btn)) as btn[];
		for (int i = 0; i < g.Length; i ++) {
			g[i].isTempLocked = true;
		}
	}

	/// <summary>
	/// Converts at most one full bar into a powerup per call: with powerCount 30 and 45 points, 15
	/// points remain, powerups rises by one, and both bars are set to half width with the text
	/// "15/30".
	/// </summary>
	public void setPowerBar(){
		if(GameData.instance.save.slot.powerpoints >= GameData.instance.powerCount){
			int powerRemaining = GameData.instance.save.slot.powerpoints - GameData.instance.powerCount;
			GameData.instance.save.slot.powerpoints = 0;
			GameData.instance.save.slot.powerpoints += powerRemaining;
			GameData.instance.save.slot.powerups += 1;
		}
		float percent = (float)GameData.instance.save.slot.powerpoints/(float)GameData.instance.powerCount;
		float newSize = powerBarBaseSize.x * percent;
		powerBar1.sizeDelta = new Vector2(newSize, powerBarBaseSize.y);
		powerBar2.sizeDelta = new Vector2(newSize, powerBarBaseSize.y);
		powerupText.text = GameData.instance.save.slot.powerpoints+"/"+GameData.instance.powerCount;
		powerupTextCounter.text = "X "+GameData.instance.save.slot.powerups;
	}

	/// <summary>
	/// Previews the running total on powerBar1 only, over a quarter second. Once the total reaches
	/// powerCount the bar fills and the text shows the overflow: 35 points with powerCount 30 gives
	/// "30/30 + 5" and remaining 5. Each call recomputes remaining, so later stars and the heart
	/// update it.
	/// </summary>
	public void animPowerUp(){
		if(GameData.instance.save.slot.powerpoints >= GameData.instance.powerCount){
			remaining = GameData.instance.save.slot.powerpoints - GameData.instance.powerCount;
			gainedPower = true;
			if(remaining > 0){
				powerupText.text = GameData.instance.powerCount +"/"+GameData.instance.powerCount+" + "+ remaining;
			}else{
				powerupText.text = GameData.instance.powerCount+"/"+GameData.instance.powerCount;
			}
			powerBar1.DOSizeDelta(new Vector2(powerBarBaseSize.x, powerBarBaseSize.y), .25f);
		}else{
			float percent = (float)GameData.instance.save.slot.powerpoints/(float)GameData.instance.powerCount;
			float newSize = powerBarBaseSize.x * percent;
			powerupText.text = GameData.instance.save.slot.powerpoints+"/"+GameData.instance.powerCount;
			powerBar1.DOSizeDelta(new Vector2(newSize, powerBarBaseSize.y), .25f);
		}
	}

	/// <summary>
	/// Brings powerBar2 up to powerBar1 after a short delay. When a bar was filled, the powerup is
	/// banked and points are zeroed now, and gainPowerAfterEnd restores the overflow afterward;
	/// otherwise the buttons return once powerBar2 arrives.
	/// </summary>
	public void setPowerEnd(){
		SFXManager.instance.Play("powerprogress");
		if(gainedPower){
			if(Hero.instance != null){
				Hero.instance.trigger("victory");
			}
			powerBar2.DOSizeDelta(new Vector2(powerBarBaseSize.x, powerBarBaseSize.y), .5f).SetDelay(.25f).OnComplete(gainPowerAfterEnd);
			GameData.instance.save.slot.powerups +=1;
			GameData.instance.save.slot.powerpoints = 0;
			powerupTextCounter.text = "X "+GameData.instance.save.slot.powerups;
		}else{
			float percent = (float)GameData.instance.save.slot.powerpoints/(float)GameData.instance.powerCount;
			float newSize = powerBarBaseSize.x * percent;
			powerBar2.DOSizeDelta(new Vector2(newSize, powerBarBaseSize.y), .5f).SetDelay(.25f).OnComplete(enableButtons);
		}
		gainedPower = false;
	}

	/// <summary>
	/// Empties both bars and then regrows powerBar2 to the overflow held in remaining, which
	/// becomes the whole new total because setPowerEnd zeroed the points. With no overflow it only
	/// re-enables the buttons.
	/// </summary>
	public void gainPowerAfterEnd(){
		float percent = (float)GameData.instance.save.slot.powerpoints/(float)GameData.instance.powerCount;
		float newSize = powerBarBaseSize.x * percent;
		powerBar1.sizeDelta = new Vector2(0, powerBarBaseSize.y);
		powerBar2.sizeDelta = new Vector2(0, powerBarBaseSize.y);
		SFXManager.instance.Play("gainPower");
		if(remaining > 0){
			GameData.instance.save.slot.powerpoints = remaining;
			remaining = 0;
			percent = (float)GameData.instance.save.slot.powerpoints/(float)GameData.instance.powerCount;
			newSize = powerBarBaseSize.x * percent;
			powerupText.text = GameData.instance.save.slot.powerpoints+"/"+GameData.instance.powerCount;
			powerBar2.DOSizeDelta(new Vector2(newSize, powerBarBaseSize.y), .25f).SetDelay(.25f).OnComplete(enableButtons);
		}else{
			enableButtons();
		}
	}

	/// <summary>
	/// setPowerBar runs before this level adds any points, so a bar already full is banked first.
	/// Buttons and functions are locked before the outro starts.
	/// </summary>
	public void trigger(){
		if(Powers.instance != null){
			Powers.instance.Reset();
		}
		LevelSettings.instance.SetDoorColor();
		disableButtons();
		hasWon = true;
		lockBtns();
		cameraController.instance.stopCamera();
		setPowerBar();
		float t = Time.timeSinceLevelLoad;
		
		// Perfect needs a move count at or under the level's perfect threshold and zero errors.
		bool perfect = (LevelSettings.instance.getMoves() <= LevelSettings.instance.perfect);
		if(LevelSettings.instance.getError() > 0){
			perfect = false;
		}
		SFXManager.instance.stopHum();
		// Splits the seconds since level load into minutes, seconds and milliseconds: 75.4321
		// gives 1, 15 and 432, formatted as "01:15:432".
		int m = Mathf.FloorToInt(t / 60);
		int s = Mathf.FloorToInt(t - m * 60);
		int c = Mathf.FloorToInt((t*1000)%1000);
		string niceTime = string.Format("{0:00}:{1:00}:{2:000}", m, s, c);
		if(Hero.instance != null){
			Hero.instance.trigger("victory");
		}
		if(Hero.instance != null){
			Hero.instance.fadeOut();
		}
		int rank = calculateRank(t, perfect, LevelSettings.instance.getMoves(), LevelSettings.instance.getError());
		if(functions.instance.max - functions.instance.current <= 1 && functions.instance.max > 3){
			Achievements.instance.activate("wizard");
		}
		GameData.instance.cleared(LevelSettings.instance.getId(), t, LevelSettings.instance.getMoves(), perfect, rank);
		EventTracker.instance.lvlVictory(LevelSettings.instance.getId(), LevelSettings.instance.getMoves(), perfect, t, rank);
		Cloud.instance.playTrack(
			LevelSettings.instance.getId(),
			LevelSettings.instance.getMoves(),
			perfect,
			t,
			true,
			false,
			false,
			rank);
		functions.instance.locked = true;
		SFXManager.instance.Play("victory");
		SFXManager.instance.Play("gate");
		isOpening = true;
		cameraController.instance.isLocked = true;
		door1.AnimOpen();
		door2.AnimOpen();
		// A zero victoryPos falls back to a point 8 units right of and 6 above door1; the camera
		// keeps its current z.
		if(LevelSettings.instance.victoryPos == Vector2.zero){
			camTransform.DOLocalMove(new Vector3(door1.transform.position.x+8, door1.transform.position.y+6, camTransform.position.z), .8f);
		}else{
			camTransform.DOLocalMove(new Vector3(LevelSettings.instance.victoryPos.x, LevelSettings.instance.victoryPos.y, camTransform.position.z), .8f);
		}
		Camera.main.DOOrthoSize(200, .5f);
		sun.sunShaftBlurRadius = 0;
		sun.sunShaftIntensity = 0;
		victoryLight.DOIntensity(1.0f, .5f).SetDelay(.2f);
		UICanvas.SetActive(false);
		if(LevelSettings.instance.isBoss){
			perfectSound();
			// World completions and their achievements run only when the boss also lists
			// unlockBossIds, because the second loop sits inside that check. Achievement names are
			// one-based, so index 0 gives "world1".
			if(LevelSettings.instance.unlockBossIds.Length > 0){
				for (int k = 0; k < LevelSettings.instance.unlockBossIds.Length; k ++) {
					GameData.instance.unlockWorld(LevelSettings.instance.unlockBossIds[k]);
				}
				for (int k = 0; k < LevelSettings.instance.unlockWorlds.Length; k ++) {
					Achievements.instance.activate("world"+(LevelSettings.instance.unlockWorlds[k]+1));
					GameData.instance.finishWorld(LevelSettings.instance.unlockWorlds[k]);
				}
			}			
		}
		DOTween.To(()=> sun.sunShaftIntensity, x=> sun.sunShaftIntensity = x, 3, 1.2f).SetDelay(.3f);
		// This tween ends at 1.1 s, before the intensity tween, and its completion starts
		// triggerEnd. niceTime, perfect and rank are captured now, while count, moves and errors
		// are read again when it fires.
		DOTween.To(()=> sun.sunShaftBlurRadius, x=> sun.sunShaftBlurRadius = x, 6, 0.8f).SetDelay(.3f).OnComplete(()=> triggerEnd(GameData.instance.levelCount(LevelSettings.instance.getId()), niceTime, LevelSettings.instance.getMoves(), LevelSettings.instance.getError(), perfect, rank));		
	}

	void triggerEnd(int count, string time, float moves, int errors, bool perfect, int rank){
		if(GameData.instance.perfectChecker.isActive && (GameData.instance.perfectChecker.missingId == LevelSettings.instance.getId())){
			SFXManager.instance.Play("perfect");
			SFXManager.instance.Play("victory");
			GameData.instance.setPerfectWorld(GameData.instance.currentWorldId());
			Achievements.instance.activate("world"+(GameData.instance.currentWorldId()+1)+"_perfect");
			if(GameData.instance.worldIsPerfect(0) && 
				GameData.instance.worldIsPerfect(1) && 
				GameData.instance.worldIsPerfect(2) && 
				GameData.instance.worldIsPerfect(3) && 
				GameData.instance.worldIsCleared(4) && //SO THAT THE PLAYER DOES NOT GET THIS BY DIRECTLY COMPLETING THE FIRST BOSS
				GameData.instance.worldIsPerfect(5)){
				Achievements.instance.activate("singularity");
			}
		}
		if(LevelSettings.instance.isBoss && 
			GameData.instance.worldIsCleared(0) && 
			GameData.instance.worldIsCleared(1) && 
			GameData.instance.worldIsCleared(2) && 
			GameData.instance.worldIsCleared(3) && 
			GameData.instance.worldIsCleared(4) && 
			GameData.instance.worldIsCleared(5)){
			Achievements.instance.activate("clone_hero");
		}

		// Speed mode, a fast outro or a boss level skip the panel. A fast outro awards nothing.
		// Otherwise the rank adds 5 points per rank level, capped at 15, plus 10 for perfect (rank
		// 2 and perfect gives 20), and setPowerBar banks a full bar before moving on.
		if(GameData.instance.save.options.speedMode || LevelSettings.instance.fastOutro || LevelSettings.instance.isBoss){
			if(!LevelSettings.instance.fastOutro){
				switch (rank) {
					case 1:
						GameData.instance.save.slot.powerpoints +=5;
						break;
					case 2:
						GameData.instance.save.slot.powerpoints +=5;
						GameData.instance.save.slot.powerpoints +=5;
						break;
					case 3:
						GameData.instance.save.slot.powerpoints +=5;
						GameData.instance.save.slot.powerpoints +=5;
						GameData.instance.save.slot.powerpoints +=5;
						break;
					case 4:
						GameData.instance.save.slot.powerpoints +=5;
						GameData.instance.save.slot.powerpoints +=5;
						GameData.instance.save.slot.powerpoints +=5;
						break;				
				}
				if(perfect){
					GameData.instance.save.slot.powerpoints +=10;
				}
				setPowerBar();
			}
			gotoNext();
		}else{
			this.gameObject.SetActive(true);
			isOpening = false;
			countText.text = count.ToString();
			movesText.text = (moves - 1).ToString();
			timeText.text = time;
			// Built paused so every step can be appended before it plays; BG fades alongside
			// rather than as a step.
			DG.Tweening.Sequence panel = DOTween.Sequence();
			panel.Pause();
			panel.Append(countText.DOFade(1 , 0.35f));
			panel.Append(timeText.DOFade(1 , 0.35f));
			BG.DOFade(1, 1f);
			// Each star's OnPlay adds 5 points and previews them on powerBar1; rank 0 appends no
			// stars.
			switch (rank) {
				case 1:
					panel.Append(star1.DOFade(1 , 0.35f).OnPlay(starSound));
					break;
				case 2:
					panel.Append(star1.DOFade(1 , 0.35f).OnPlay(starSound));
					panel.Append(star2.DOFade(1 , 0.35f).OnPlay(starSound));
					break;
				case 3:
					panel.Append(star1.DOFade(1 , 0.35f).OnPlay(starSound));
					panel.Append(star2.DOFade(1 , 0.35f).OnPlay(starSound));
					panel.Append(star3.DOFade(1 , 0.35f).OnPlay(starSound));
					break;
				case 4:
					panel.Append(star1.DOFade(1 , 0.35f).OnPlay(starSound));
					panel.Append(star2.DOFade(1 , 0.35f).OnPlay(starSound));
					panel.Append(star3.DOFade(1 , 0.35f).OnPlay(starSound));
					break;
			}

			if(perfect){
				panel.Append(hearth.DOFade(1 , 0.5f).OnPlay(hearthSound).OnComplete(perfectSound));
			}
			// Runs after the last star or the heart, so powerBar2 catches up with all awards at
			// once.
			panel.OnComplete(setPowerEnd);
			panel.Play();
		}


	}

	public void hearthSound(){
		SFXManager.instance.Play("hearth");
		GameData.instance.save.slot.powerpoints += 10;
		animPowerUp();
	}

	public void perfectSound(){
		if(Hero.instance != null){
			Hero.instance.perfect();
		}
		SFXManager.instance.Play("perfect");
	}

	public void starSound(){
		SFXManager.instance.Play("star");
		GameData.instance.save.slot.powerpoints += 5;
		animPowerUp();
	}

	/// <summary>
	/// Credits follow the last boss. A boss returns to the world selector or its world. Other
	/// levels open nextLevel unless it is null, empty or a single space, in which case they fall
	/// back to the current world.
	/// </summary>
	public void gotoNext(){
		if(LevelSettings.instance.lastBoss){
			goToScene.instance.OpenPanel("credits");
		}else{
			if(LevelSettings.instance.isBoss){
				if(LevelSettings.instance.returnToSelector){
					goToScene.instance.OpenPanel("worldSelect");
				}else{
					goToWorld();
				}
			}else{
				if(LevelSettings.instance.nextLevel !=null && LevelSettings.instance.nextLevel != string.Empty && LevelSettings.instance.nextLevel != " "){
					goToScene.instance.OpenPanel(LevelSettings.instance.nextLevel);
				}else{
					goToWorld();
				}
			}
		}
	}

	public void goToWorld(){
		goToScene.instance.OpenPanel("world"+GameData.instance.currentWorldId());
	}

	public void restart(){
		this.gameObject.SetActive(true);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// A used unlock power forces rank 0 and clears its flag, so only this level is affected.
	/// Otherwise perfect gives 3, moves at or under medium give 2, and moves at or under low give
	/// 1: with medium 12 and low 18, 15 moves gives 1.
	/// </summary>
	private int calculateRank(float time, bool perfect, int moves, int errors){
		if(Powers.instance != null && Powers.instance.usedUnlock){
			Powers.instance.usedUnlock = false;
			return 0;
		}
		int toReturn = 0;
		if(perfect){
			toReturn = 3;
		}else{
			if(moves <= LevelSettings.instance.medium){
				toReturn = 2;
			}else{
				if(moves <= LevelSettings.instance.low){
					toReturn = 1;
				}else{
					toReturn = 0;
				}
			}
		}
		return toReturn;
	}
}
