/*
 * Holds a static instance that each Awake overwrites, so Instance returns the last EventTracker to
 * wake. Every event method, such as lvlVictory or lvlDeath, has an empty body, so calls to them
 * have no effect.
 */
using UnityEngine;

public class EventTracker : MonoBehaviour
{
    public static EventTracker instance = null;

    public static EventTracker Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void OnApplicationQuit()
    {

    }

    void OnApplicationPause(bool pauseStatus)
    {

    }

    public void activateCloud(string mail)
    {

    }

    public void loginCloud(string mail)
    {

    }

    public void completedTutorial()
    {

    }

    public void lvlActivate(string id)
    {

    }

    public void WorldActivate(string id)
    {

    }

    public void lvlVictory(string id, int moves, bool perfect, float time, int rank)
    {

    }

    public void lvlLeave(string id, int moves, float time)
    {

    }

    public void lvlRestart(string id, int moves, float time)
    {

    }

    public void lvlDeath(string id, int moves, float time)
    {

    }
}
