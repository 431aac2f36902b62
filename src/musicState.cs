/*
 * Plays a playlist through two AudioSources and crossfades between them. activate fades out the
 * live source and starts the next track on the other. Every started clip schedules a coroutine
 * that calls songEnd fadeSpeed seconds before the clip ends, advancing to the next track with
 * wraparound. reset stops that pending callback and this instance's tweens, so every control
 * method calls it before switching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class musicState : MonoBehaviour
{

    public float maxVolume = 1f;
    private float fadeSpeed = 1f;

    public string mname;
    public AudioClip[] tracks;
    public AudioSource source1;
    public AudioSource source2;
    bool isActive = false;

    /// <summary>
    /// Index into tracks of the track now playing.
    /// </summary>
    int currentTrack = 0;
    /// <summary>
    /// 0 means source1 is live and 1 means source2 is live; activate flips it on each switch.
    /// </summary>
    int currentSource = 0;

    string id;

    /// <summary>
    /// The new volume is always stored, but it is applied only to the live source, and only while
    /// playing.
    /// </summary>
    public void updateVolume(float volume)
    {
        maxVolume = volume;
        if (!isActive)
        {
            return;
        }

        AudioSource source;
        if (currentSource == 0)
        {
            source = source1;
        }
        else
        {
            source = source2;
        }

        source.volume = volume;
    }

    private bool isPaused = false;

    private void Awake()
    {
        // A per-instance GUID prefixes every tween id, so reset kills only this player's fades.
        id = System.Guid.NewGuid().ToString();
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    public void Play()
    {
        if (isActive)
        {
            return;
        }

        // Starting volume comes from the saved music option, and source1 fades up to it over
        // fadeSpeed.
        maxVolume = GameData.instance.save.options.music;

        isActive = true;
        source1.clip = tracks[0];
        currentSource = 0;
        currentTrack = 0;

        PlaySoundWithCallback(source1);
        Music.instance.currentSource = source1;

        source1.DOFade(maxVolume, fadeSpeed).SetEase(Ease.Linear).SetId(id + "_play");

    }

    public void Stop()
    {
        // Stop cancels pending callbacks, then fades both sources to zero volume.
        reset();

        isActive = false;
        isPaused = false;

        fadeOutEnd(source1);
        fadeOutEnd(source2);
    }

    public void Pause()
    {
        if (isPaused)
        {
            return;
        }

        isPaused = true;

        reset();

        AudioSource source;
        if (currentSource == 0)
        {
            source = source1;
        }
        else
        {
            source = source2;
        }

        source.Pause();
        // Volume is zeroed so Unpause can fade back in from silence.
        source.volume = 0f;
    }

    public void Unpause()
    {
        if (!isPaused)
        {
            return;
        }

        isPaused = false;

        reset();

        AudioSource source;
        if (currentSource == 0)
        {
            source = source1;
        }
        else
        {
            source = source2;
        }

        // Example: a 180 s clip paused at 100 s with fadeSpeed 1 gives 80 − 1 = 79 s until
        // songEnd; Max keeps the value at 0 if it falls inside the last second.
        float time = source.clip.length - source.time;
        time = time - fadeSpeed;

        source.UnPause();
        source.DOFade(maxVolume, fadeSpeed).SetEase(Ease.Linear).SetId(id + "_unpause");

        StartCoroutine(DelayedCallback(Mathf.Max(0, time)));
    }

    public void Shuffle()
    {
        reset();

        isPaused = false;

        int track = 0;

        // Picks a random track other than the current one. With two tracks it is always the other
        // one, and with a single track it stays at 0.
        if (tracks.Length > 1)
        {
            List<int> nonPlaying = new List<int>();

            for (int i = 0; i < tracks.Length; i++)
            {
                if (i != currentTrack)
                {
                    nonPlaying.Add(i);
                }
            }

            if (nonPlaying.Count > 1)
            {
                track = nonPlaying[UnityEngine.Random.Range(0, nonPlaying.Count)];
            }
            else
            {
                track = nonPlaying[0];
            }
        }

        activate(track);
    }

    public void Next()
    {
        reset();

        isPaused = false;

        int track;

        // Next wraps from the last track to 0.
        if (currentTrack >= tracks.Length - 1)
        {
            track = 0;
        }
        else
        {
            track = currentTrack + 1;
        }

        activate(track);
    }

    public void Prev()
    {
        reset();

        isPaused = false;

        int track;

        if (currentTrack > 0)
        {
            track = currentTrack - 1;
        }
        else
        {
            // Prev wraps from track 0 to the last track.
            track = tracks.Length - 1;
        }

        activate(track);
    }

    private void activate(int nextTrack)
    {
        int nextS;
        AudioSource fadeSource;
        AudioSource playSource;

        if (currentSource == 0)
        {
            nextS = 1;
            fadeSource = source1;
            playSource = source2;
        }
        else
        {
            nextS = 0;
            fadeSource = source2;
            playSource = source1;
        }

        // Music.instance is told which source is now live before the crossfade starts.
        Music.instance.currentSource = playSource;

        fadeOut(fadeSource);

        playSource.clip = tracks[nextTrack];
        PlaySoundWithCallback(playSource);

        currentTrack = nextTrack;
        currentSource = nextS;

        playSource.DOFade(maxVolume, fadeSpeed).SetEase(Ease.Linear).SetId(id + "_activate");
    }

    void reset()
    {
        StopAllCoroutines();
        DOTween.Kill(id + "_play");
        DOTween.Kill(id + "_activate");
        DOTween.Kill(id + "_outend");
        DOTween.Kill(id + "_out");
        DOTween.Kill(id + "_unpause");
    }

    private void fadeOutEnd(AudioSource sSource)
    {
        sSource.DOFade(0, fadeSpeed).SetEase(Ease.Linear).SetId(id + "_outend");
    }

    private void PlaySoundWithCallback(AudioSource audioSource)
    {
        audioSource.Play();
        // Example: a 120 s clip with fadeSpeed 1 schedules songEnd at 119 s, so the next track's
        // fade-in overlaps this one's last second.
        StartCoroutine(DelayedCallback(audioSource.clip.length - fadeSpeed));
    }

    private IEnumerator DelayedCallback(float time)
    {
        yield return new WaitForSeconds(time);
        songEnd();
    }

    /// <summary>
    /// Advances exactly as Next does, but without calling reset first.
    /// </summary>
    private void songEnd()
    {
        int track;

        if (currentTrack >= tracks.Length - 1)
        {
            track = 0;
        }
        else
        {
            track = currentTrack + 1;
        }

        activate(track);
    }

    private void fadeOut(AudioSource sSource)
    {
        sSource.DOFade(0, fadeSpeed).SetEase(Ease.Linear).SetId(id + "_out");
    }
}
