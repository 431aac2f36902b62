// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener, AudioMixerSnapshot) and the UnityEngine.Video
// namespace: no sound card here, so sources keep time and a record of the clips they started.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip { length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
            clip.name = name;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1f, oneShotLeft;
        bool playing, paused;

        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }
        public float volume { get => vol; set => vol = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => !paused && (playing || oneShotLeft > 0f);

        public void Play()
        {
            time = 0f; paused = false;
            playing = clip != null;
            if (playing) played.Add(clip);
        }

        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            played.Add(clip);
            oneShotLeft = Math.Max(oneShotLeft, clip.length);
        }

        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void Stop() { playing = false; paused = false; oneShotLeft = 0f; time = 0f; }

        void Update()
        {
            if (paused || AudioListener.pause) return;
            float dt = Time.unscaledDeltaTime;
            if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - dt);
            if (!playing) return;
            if (clip == null) { playing = false; time = 0f; return; }
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else { playing = false; time = 0f; }
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot active { get; private set; }
        /// <summary>
        /// timeToReach is ignored: the snapshot counts as active at once, where Unity blends into
        /// it over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) => active = this;
        internal static void Clear() => active = null;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
