/*
 * Opens and closes the options menu through a static instance set in Awake: open shows only the
 * background and main panel, while close hides those and all three sub-panels, so any sub-panel
 * left open is hidden too.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    public static GameOptions instance = null;

    public GameObject background;
    public GameObject mainPanel;
    public GameObject gameplayPanel;
    public GameObject videoPanel;
    public GameObject musicPanel;

    void Awake()
    {
        instance = this;
    }

    public void open()
    {
        background.SetActive(true);
        mainPanel.SetActive(true);
    }

    public void close()
    {
        background.SetActive(false);
        mainPanel.SetActive(false);
        gameplayPanel.SetActive(false);
        videoPanel.SetActive(false);
        musicPanel.SetActive(false);
    }
}
