/*
 * Shows the saved powerup count and, when powerupText is assigned, sizes two bars to the share of
 * powerpoints out of powerCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : MonoBehaviour {
  public Text powerupTextCounter;

  public Text powerupText;
  public RectTransform powerBar1;
  public RectTransform powerBar2;

  Vector2 powerBarBaseSize;

  void Start () {

    if(GameData.instance.save.slot.powerups <= 0){
      gameObject.SetActive(false);
    }
    powerupTextCounter.text = "X " + GameData.instance.save.slot.powerups;
    if(powerupText != null){
      powerBarBaseSize = powerBar1.sizeDelta;
      // For example, 3 of 12 points on a bar 200 wide gives 0.25, so both bars become 50 wide.
      float percent = (float)GameData.instance.save.slot.powerpoints / (float)GameData.instance.powerCount;
      float powerX = powerBarBaseSize.x * percent;
      powerBar1.sizeDelta = new Vector2(powerX, powerBarBaseSize.y);
      powerBar2.sizeDelta = new Vector2(powerX, powerBarBaseSize.y);
      powerupText.text = GameData.instance.save.slot.powerpoints + "/" + GameData.instance.powerCount;
    }
  }
}
