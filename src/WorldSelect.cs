/*
 * Styles one world's button on the world selection screen from GameData's locked, cleared and
 * perfect state for worldId, and opens that world's panel when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WorldSelect : MonoBehaviour {

	public int worldId;

	public Image portrait;
	public Image locker;
	public Sprite lockedSprite;
	public Sprite unlockedSprite;
	public Sprite lockSprite;

	public Button btn;

	public Sprite portraitLocked; 
	public Sprite portraitUnlocked;
	public Image PerfectImg;

	public Image Frame;

	private World currentworld;

	public bool isLocked = true;

	Color32 activeButtonColor = new Color32(71, 214, 155, 255);
	Color32 lockedButtonColor = new Color32(214, 71, 133, 255);

	Color32 activeColor = new Color32(255, 255, 255, 255);
	Color32 lockedColor = new Color32(68, 68, 68, 255);

	Color32 mediumButtonColor = new Color32(200, 214, 71, 255);

	Color32 perfectColor = new Color32(255, 4, 175, 255);

	void Start () {
		currentworld = GameData.instance.getWorldById(worldId);
		isLocked = currentworld.isLocked;
		// ColorBlock is a struct, so this copy is edited and written back to btn.colors after all
		// branches.
		ColorBlock colors = btn.colors;
		if(isLocked){
			portrait.color = lockedColor;
			locker.sprite = lockedSprite;
			colors.highlightedColor = lockedButtonColor;
			portrait.sprite = portraitLocked;
		}else{
			portrait.color = activeColor;
			colors.highlightedColor = activeButtonColor;
			portrait.sprite = portraitLocked;
		}
		// Cleared worlds show the unlocked portrait and sprite. Unlocked but uncleared worlds hide
		// the locker and switch to the yellow-green highlight, overriding the green set above.
		if(GameData.instance.worldIsCleared(worldId)){
			portrait.sprite = portraitUnlocked;
			locker.sprite = unlockedSprite;
		}else{
			if(!isLocked){
				locker.sprite = lockSprite;
				locker.enabled = false;
				colors.highlightedColor = mediumButtonColor;
			}
		}
		btn.colors = colors;
		if(GameData.instance.worldIsPerfect(worldId)){
			PerfectImg.enabled = true;
			Frame.color = perfectColor;
		}else{
			PerfectImg.enabled = false;
		}
		// The unlock effect plays once, because Unlock reports it through displayedUnlock.
		if(currentworld.justUnlocked){
			Unlock();
		}
		
	}	



	void Unlock(){
		SFXManager.instance.Play("good");
		SFXManager.instance.Play("unlockworld");
		transform.DOPunchScale(new Vector3(.3f, .3f, .3f), 3, 2, 1).SetDelay(1f).SetEase(Ease.Linear);
		GameData.instance.displayedUnlock(worldId);
		portrait.sprite = portraitLocked;
		locker.sprite = lockSprite;
	}

	/// <summary>
	/// Locked worlds only play the fail sound; otherwise the world is made current before its panel
	/// opens.
	/// </summary>
	public void onClick(){
		if(isLocked){
			SFXManager.instance.Fail();
			return;
		}
		SFXManager.instance.Play("star");
		EventTracker.instance.WorldActivate("world"+currentworld.id);
		GameData.instance.setCurrentWorld(currentworld.id);

		goToScene.instance.OpenPanel("world"+currentworld.id);
	}
}
