/*
 * Opens or closes GameOptions and sets Pause's childPageOpen to match, so Cancel then only closes
 * that page; without GameOptions nothing happens.
 */
using UnityEngine;

public class OptionsCaller : MonoBehaviour {
  public void open () {
    if(GameOptions.instance != null){
      Pause.Instance.childPageOpen = true;
      GameOptions.instance.open();
    }
  }
  public void close () {
    if(GameOptions.instance != null){
      Pause.Instance.childPageOpen = false;
      GameOptions.instance.close();
    }
  }
}
