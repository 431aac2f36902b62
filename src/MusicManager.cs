/*
 * Plays an array of music clips on two AudioSources, crossfading between them with DOTween volume
 * tweens, and switches AudioMixer snapshots for paused and normal states. The first instance
 * survives scene loads; a later copy applies its own shouldPlay and shouldStop flags to that
 * instance and then destroys itself. next, prev and shuffle kill running fades, pick a track index
 * and pass it to setupTracks, which fades the audible source out and the other one in. stop fades
 * both sources out and resets to track 0 on source1.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MusicManager : MonoBehaviour {

  public static MusicManager instance = null;

  public static MusicManager Instance
  {
      get { return instance; }
  }

  public AudioSource source1;
  public AudioSource source2;

  public UnityEngine.Audio.AudioMixerSnapshot snapshot_master;
  public UnityEngine.Audio.AudioMixerSnapshot snapshot_pause;

  /// <summary>
  /// Played in array order; next and prev wrap around at both ends.
  /// </summary>
  public AudioClip[] tracks;

  /// <summary>
  /// DOTween ids that Start sets to fresh GUIDs: fade-outs are tagged id1 and fade-ins id2, so Kill
  /// with these ids stops only this manager's fades.
  /// </summary>
  string id1;
  string id2;

  private int currentTrack = 0;

  public bool isPlaying = false;

  public bool shouldPlay = false;
  public bool shouldStop = false;

  /// <summary>
  /// True while source1 is the audible source; setupTracks fades toward the other source and then
  /// flips this flag.
  /// </summary>
  private bool onTrackOne = true;

  public float crossFadeTime = 1.25f;

  void Awake() {

        if (instance != null && instance != this) {
           	Destroy(gameObject);
						if(shouldPlay){
							snapshot_master.TransitionTo(crossFadeTime);
						}
						if(shouldStop){
							instance.stop();
						}
						instance.unpause();
          return;
        }

        instance = this;

        if(shouldPlay){
          snapshot_master.TransitionTo(crossFadeTime);
        }
        if(shouldStop){
          instance.stop();
        }
        instance.unpause();
        DontDestroyOnLoad(gameObject);
  }

  void Start()
  {
    beatCallback.instance.setupBeat();
    id1 = Guid.NewGuid().ToString();
    id2 = Guid.NewGuid().ToString();
    DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    this.play();
  }

  public void pause(){
    snapshot_pause.TransitionTo(0f);
  }

  public void unpause(){
    snapshot_master.TransitionTo(crossFadeTime);
  }

  public void play(){
    source1.clip = tracks[currentTrack];
    source1.Play();
    isPlaying = true;
    // Starts the current track on source1 with a short 0.25 s fade-in.
    fadeIn(source1, .25F);
  }

  public void victory() {

  }

  public void defeat() {

  }

  public void next() {
    // Killing both ids halts any fade in progress, so the new crossfade starts from the sources'
    // current volumes.
    DOTween.Kill(id1, false);
    DOTween.Kill(id2, false);
    StopAllCoroutines();
    int nxt = currentTrack+1;
    // Wraps forward: with 3 tracks, index 2 becomes 0.
    if(nxt > tracks.Length-1){
      nxt = 0;
    }
    setupTracks(nxt);
  }

  void setupTracks(int current){
    currentTrack = current;
    isPlaying = true;

    if(onTrackOne){
      source2.Play();
      source2.clip = tracks[currentTrack];
      fadeOut(source1, crossFadeTime);
      fadeIn(source2, crossFadeTime);
    }else{
      source1.clip = tracks[currentTrack];
      fadeOut(source2, crossFadeTime);
      fadeIn(source1, crossFadeTime);
    }
    onTrackOne = !onTrackOne;
  }

  public void prev() {
    DOTween.Kill(id1, false);
    DOTween.Kill(id2, false);
    StopAllCoroutines();
    int nxt = currentTrack-1;
    // Wraps backward: index 0 becomes Length-1.
    if(nxt < 0){
      nxt = tracks.Length-1;
    }
    setupTracks(nxt);
  }

  public void shuffle() {
    DOTween.Kill(id1, false);
    DOTween.Kill(id2, false);
    StopAllCoroutines();
    // Integer Random.Range excludes the max, so the result is 0 to Length-1, and the current track
    // can be picked again.
    int nxt = Mathf.RoundToInt(UnityEngine.Random.Range(0, tracks.Length));
    setupTracks(nxt);
  }

  public void stop(){
    DOTween.Kill(id1, false);
    DOTween.Kill(id2, false);
    StopAllCoroutines();
    currentTrack = 0;
    // Both sources fade to silence in 0.15 s and stop when the fade completes; resetting
    // onTrackOne makes the next play start on source1 at track 0.
    source1.DOFade(0f, 0.15f).SetEase(Ease.Linear).SetId(id1).OnComplete(stopAudio1);
    source2.DOFade(0f, 0.15f).SetEase(Ease.Linear).SetId(id2).OnComplete(stopAudio2);
    isPlaying = false;
    onTrackOne = true;
  }

  public void toggle(){
    if(isPlaying){
      stop();
    }else{
      play();
    }
  }

  public void stopAudio1() {
    source1.Stop();
  }

  public void stopAudio2() {
    source2.Stop();
  }

  void fadeOut(AudioSource source=null, float speed=5F){
    source.DOFade(0f, speed).SetEase(Ease.Linear).SetId(id1).OnComplete(() => {fadeOutEnd(source);});
  }

  void fadeOutEnd(AudioSource source){
    source.Stop();
  }

  void fadeIn(AudioSource source, float speed=5F){
    source.Play();
    source.DOFade(1f, speed).SetEase(Ease.Linear).SetId(id2).OnComplete(() => {fadeInEnd(source);});
  }

  void fadeInEnd(AudioSource source){
  }
}
