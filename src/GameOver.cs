/*
 * Handles a lost level: trigger records the failure for the current level id in GameData, reports
 * the death with the move count and time since load to EventTracker, then shows the panel.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public static GameOver instance = null;

    public GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public void trigger()
    {
        string id = LevelSettings.instance.getId();
        GameData.instance.failed(id);
        EventTracker.instance.lvlDeath(id, LevelSettings.instance.getMoves(), Time.timeSinceLevelLoad);
        panel.SetActive(true);
    }
}
