/*
 * Plays music by named state. One Music object outlives scene loads through DontDestroyOnLoad and
 * the static instance, and later copies destroy themselves in Awake. setState stops the current
 * musicState and plays the one whose mname matches; the playback calls forward to the current
 * state, volume goes to every state, and snapshot changes take half a second.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Music : MonoBehaviour
{
    public static Music instance = null;

    public musicState[] states;
    public AudioSource currentSource;
    public AudioMixerSnapshot master;
    public AudioMixerSnapshot[] snapshots;

    musicState current;

    void Awake()
    {
        // The first instance keeps itself; a duplicate from a reloaded scene removes its whole
        // object, children included.
        if (!instance)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void setState(string name)
    {
        // Asking again for the state that is already playing returns early, so the music is not
        // restarted.
        if (current != null && current.mname == name)
        {
            return;
        }

        // A name with no match leaves the current state playing unchanged.
        foreach (musicState s in states)
        {
            if (s.mname == name)
            {
                if (current != null)
                {
                    current.Stop();
                }
                current = s;
                current.Play();
                return;
            }
        }
    }

    public void play()
    {
        current.Play();
    }

    public void stop()
    {
        current.Stop();
    }

    public void pause()
    {
        current.Pause();
    }

    public void unpause()
    {
        current.Unpause();
    }

    public void next()
    {
        current.Next();
    }

    public void prev()
    {
        current.Prev();
    }

    public void shuffle()
    {
        current.Shuffle();
    }

    public void setVolume(float v)
    {
        foreach (musicState s in states)
        {
            s.updateVolume(v);
        }
    }

    public void setSnapshot(string name)
    {
        foreach (AudioMixerSnapshot s in snapshots)
        {
            // Snapshots are matched by name; an unknown name changes nothing.
            if (s.name == name)
            {
                s.TransitionTo(0.5f);
                return;
            }
        }
    }

    public void resetSnapshot()
    {
        master.TransitionTo(0.5f);
    }
}
