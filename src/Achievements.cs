/*
 * Passes achievement keys on to GameCenter through a static instance set in Awake; when no
 * GameCenter exists the call does nothing.
 */
using UnityEngine;

public class Achievements : MonoBehaviour
{
    public static Achievements instance = null;

    void Awake()
    {
        instance = this;
    }

    public void activate(string key)
    {
        if (GameCenter.instance != null)
        {
            GameCenter.instance.trigger(key);
        }
    }
}
