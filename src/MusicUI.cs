/*
 * Forwards each UI event, with its string argument where there is one, to the shared
 * Music.instance, so scene buttons can control music without a direct reference.
 */
using UnityEngine;

public class MusicUI : MonoBehaviour {
  public void setState (string name){
    Music.instance.setState(name);
  }
  /// <summary>
  /// Pause passes the name "pause" here, and Powers passes "slowdown".
  /// </summary>
  public void setSnapshot (string name){
    Music.instance.setSnapshot(name);
  }
  public void resetSnapshot (){
    Music.instance.resetSnapshot();
  }
  public void pause (){
    Music.instance.pause();
  }
  public void unpause (){
    Music.instance.unpause();
  }
  public void stop (){
    Music.instance.stop();
  }
  public void play (){
    Music.instance.play();
  }

  public void next () {
    Music.instance.next();
  }

  public void prev () {
    Music.instance.prev();
  }

  public void shuffle () {
    Music.instance.shuffle();
  }
}
