/*
 * Shows a boss progress bar with a count label. The bar is sized from current and max, and its
 * parts are hidden while the game is paused. Activate does nothing when the showUI option is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class bossUIBar : MonoBehaviour
{
    public Text text;

    public RectTransform bar;

    private bool isActive = false;
    public GameObject background;

    public void Calculate(int current, int max)
    {
        // The label counts down from max: current 3 of max 10 shows 8, and it never goes below 0.
        text.text = Mathf.Max(max - (current - 1), 0) + string.Empty;

        float percent = (float)current / (float)max;

        // Height runs from 8 to 80. Current 5 of max 10 gives 72 * 0.5 + 8 = 44, and current 0
        // sets it to 0.
        float height = 72f * percent + 8f;
        
        if (current == 0) {
            height = 0f;
        }

        bar.sizeDelta = new Vector2(24f, height);
    }

    public void Activate()
    {

        if (!GameData.instance.save.options.showUI)
        {
            return;
        }

        isActive = true;
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        isActive = false;
        gameObject.SetActive(false);
        bar.sizeDelta = new Vector2(24f, 8f);
    }

    public void Update()
    {
        if (Pause.instance.isPaused && isActive) {
            text.gameObject.SetActive(false);
            background.SetActive(false);
            bar.gameObject.SetActive(false);
            isActive = false;
        }
        if(!Pause.instance.isPaused && !isActive) {
            text.gameObject.SetActive(true);
            background.SetActive(true);
            bar.gameObject.SetActive(true);
            isActive = true;
        }
    }

}
