/*
 * Holds one level's settings and its per-run counters behind a static instance set in Awake. The
 * scene fills the public fields; setLevel records the level and the active scene's name in
 * GameData and reports the activation to EventTracker. Moves and errors only ever grow here, and
 * every button click is stored with its time and also counted in GameData. triggerVictory hands
 * the level over to Victory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSettings : MonoBehaviour
{
    public static LevelSettings instance = null;

    public string id;
    public float functions;
    public int perfect;
    public int medium;
    public int low;
    public bool disableWarnings;
    public bool isBoss;
    public bool lastBoss;
    public bool fastOutro;
    public bool returnToSelector;
    public string nextLevel;
    public Vector2 victoryPos;
    public int[] unlockBossIds = new int[0];
    public int[] unlockWorlds = new int[0];
    public Color doorColor;

    /// <summary>
    /// The time and button id of each click, in the order btnClick received them.
    /// </summary>
    public List<KeyValuePair<float, string>> buttonClicks = new List<KeyValuePair<float, string>>();

    private int moves;
    private int errors;

    void Awake()
    {
        instance = this;
    }

    public void setLevel()
    {
        GameData.instance.setCurrentLevel(id, SceneManager.GetActiveScene().name);
        EventTracker.instance.lvlActivate(id);
    }

    public void btnClick(float time, string btnId)
    {
        buttonClicks.Add(new KeyValuePair<float, string>(time, btnId));
        GameData.instance.AddButtonPress();
    }

    public void addMove()
    {
        moves++;
    }

    public int getMoves()
    {
        return moves;
    }

    public void addError()
    {
        errors++;
    }

    public int getError()
    {
        return errors;
    }

    public string getId()
    {
        return id;
    }

    public void triggerVictory()
    {
        Victory.instance.trigger();
    }

    public void SetDoorColor()
    {
        colorDoor("door1");
        colorDoor("door2");
    }

    void colorDoor(string doorTag)
    {
        // FindWithTag returns a single object; every SpriteRenderer on it and its children takes
        // the colour.
        foreach (SpriteRenderer s in GameObject.FindWithTag(doorTag).GetComponentsInChildren<SpriteRenderer>())
        {
            s.color = doorColor;
        }
    }
}
