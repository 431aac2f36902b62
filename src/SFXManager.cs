/*
 * Plays sound effects by clip name through one AudioSource, with a second looping source for the
 * hum. Awake sets the static instance and applies the saved sfx volume, so GameData.instance must
 * already exist when this component wakes. The named helpers are shortcuts for Play.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager instance = null;

    public AudioSource source;
    public AudioSource hum;
    public AudioClip[] clips;

    void Awake()
    {
        instance = this;
        updateVolume(GameData.instance.save.options.sfx);
    }

    public void Play(string name)
    {
        // Linear search by name: the first match plays and an unknown name plays nothing.
        foreach (AudioClip clip in clips)
        {
            if (clip.name == name)
            {
                // PlayOneShot lets a new effect overlap effects that are still playing on the same
                // source.
                source.PlayOneShot(clip);
                return;
            }
        }
    }

    public void Button()
    {
        Play("button");
    }

    public void clickSound()
    {
        Play("click");
    }

    public void swapSound()
    {
        Play("swap");
    }

    public void Success()
    {
        Play("success");
    }

    public void Fail()
    {
        Play("fail");
    }

    public void Light()
    {
        Play("light");
    }

    public void startHum()
    {
        hum.loop = true;
        hum.Play();
    }

    public void stopHum()
    {
        hum.Stop();
    }

    public void updateVolume(float v)
    {
        source.volume = v;
        hum.volume = v;
    }
}
