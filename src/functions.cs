/*
 * Tracks how much of a level's allowance has been spent. current counts up toward max, and the
 * remainder is drawn as a shrinking bar and a number. use and remove raise current, while add
 * lowers it and cancels the warning flash. Each of them then calls Calculate, which redraws, fires
 * MovesWarning when four or fewer remain and ends the game when none remain. Start runs setCalc at
 * once if LevelSettings.instance exists; otherwise Update polls each frame until it appears. Other
 * components, such as pump, reach this one through the static instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class functions : MonoBehaviour
{
    public float max = 10f;
    public float current;
    public float percentage;
    public RectTransform bar;
    public Text text;
    public Transform countT;

    Vector2 baseSize;
    /// <summary>
    /// Counts Calculate calls since the last Warning, which resets it to 0. The 4, 3 and 2
    /// remaining warnings fire only once it exceeds 3, so after a Warning the fourth Calculate is
    /// the first that can fire them. Starting at 2 means the first Calculate (3) fires none and the
    /// second (4) can.
    /// </summary>
    private int triggerCheck = 2;
    public static functions instance = null;
    /// <summary>
    /// Set false while a blink runs and set true again only when the 0.5 s punch tween completes,
    /// so repeated calls in that window are ignored.
    /// </summary>
    private bool canBlink = true;
    public bool debug;

    public bool locked;
    public Text timerText;
    public Image warningImg;
    DG.Tweening.Sequence warningSequence;
    public Image skullImg;
    Color skullColor;

    Vector3 countTpos;

    public GameObject displayObject;

    /// <summary>
    /// Set by Start when LevelSettings is not ready yet, so Update runs setCalc once it is.
    /// </summary>
    private bool checkAgain = false;

    public static functions Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;

        gameObject.SetActive(true);
        // Also calls Pause.instance.toggleSettings, so Pause.instance must already be assigned
        // when this Awake runs.
        toggle(GameData.instance.save.options.showUI);
    }

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        if (LevelSettings.instance == null)
        {
            checkAgain = true;
            return;
        }

        setCalc();
    }

    private void Update()
    {
        if (checkAgain && LevelSettings.instance != null)
        {
            checkAgain = false;
            setCalc();
        }
    }

    private void setCalc()
    {
        max = LevelSettings.instance.functions;

        // The bar's starting size is the full-height reference that Calculate scales by
        // percentage, so it is captured once before any redraw.
        baseSize = bar.sizeDelta;

        skullColor = skullImg.color;

        Calculate();
    }

    public void skullBlink()
    {
        if (!canBlink)
        {
            return;
        }

        canBlink = false;

        // The color loop lasts about 0.8 s (8 × 0.1 s), longer than the 0.5 s punch, so a new
        // blink can start while the old one still runs. Killing both tweens and restoring the
        // saved color makes it start clean.
        DOTween.Kill("skull");
        DOTween.Kill("skull_punch");
        skullImg.color = skullColor;

        DG.Tweening.Sequence s = DOTween.Sequence();
        countT.DOPunchPosition(new Vector3(0, 10, 0), 0.5f, 10, 20f).SetId("skull_punch").OnComplete(skullComplete);
        s.Append(skullImg.DOColor(Color.white, 0.05f)).Append(skullImg.DOColor(skullColor, 0.05f)).SetLoops(8, LoopType.Restart).SetId("skull");
    }

    void skullComplete()
    {
        canBlink = true;
    }

    public void Warning()
    {
        if (LevelSettings.instance.disableWarnings)
        {
            return;
        }

        // positiveActionTime is shared with add, so a Warning is skipped within 0.5 s of an add or
        // of a previous Warning.
        if (Time.time - positiveActionTime < 0.5f)
        {
            return;
        }

        positiveActionTime = Time.time;

        SFXManager.instance.Play("warnings");

        DOTween.Kill("warning");

        // The image is set fully transparent so the new flash starts from invisible even if an
        // earlier one was cut off mid-fade.
        Color cB = warningImg.color;
        cB.a = 0f;
        warningImg.color = cB;

        warningSequence = DOTween.Sequence();
        // Each loop waits 0.1 s, fades in to 0.8 alpha over 0.1 s and out over 0.1 s, and the
        // whole loop runs four times.
        warningSequence.Append(warningImg.DOFade(0.8f, 0.1f)).Append(warningImg.DOFade(0f, 0.1f)).PrependInterval(0.1f).SetLoops(4, LoopType.Restart).SetId("warning");

        cameraController.instance.warningShake(1.2f);
        skullBlink();
        triggerCheck = 0;
    }

    public void MovesWarning()
    {
        if (LevelSettings.instance.disableWarnings)
        {
            return;
        }

        skullBlink();

        SFXManager.instance.Play("vibrato");

        // Half the time the call ends here, so the hero plays "confused" on about 50% of the calls
        // that reach this point.
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            return;
        }
        Hero.instance.trigger("confused");
    }

    public void use()
    {

        current++;
        // Clamps current to the range 0 to max, whatever the step.
        current = Mathf.Max(Mathf.Min(current, max), 0);

        Calculate();
    }

    public void remove(float a = 1f)
    {
        // Spending is ignored while the victory screen is opening or the level is won; use has no
        // such check.
        if (Victory.instance.isOpening || Victory.instance.hasWon)
        {
            return;
        }

        current += a;

        current = Mathf.Max(Mathf.Min(current, max), 0);

        skullBlink();

        Calculate();
    }

    float positiveActionTime = 0;

    public void add(float a = 1f)
    {
        // A gain cancels any running warning flash and hides the image before lowering current.
        DOTween.Kill("warning");
        Color cB = warningImg.color;
        cB.a = 0f;

        current -= a;

        warningImg.color = cB;

        current = Mathf.Max(Mathf.Min(current, max), 0);

        positiveActionTime = Time.time;

        Calculate();
    }

    public void reset()
    {
        current = 0;
        percentage = 0;
        Calculate();
    }

    void Calculate()
    {
        // locked is set on game over. While it is set, Calculate only clears it once current drops
        // below max, and that call returns without redrawing, so the next call draws.
        if (locked)
        {
            if (current < max)
            {
                locked = false;
            }
            return;
        }

        // Example: max 10, current 4 gives 0.6, so the bar is drawn at 60% of its base height and
        // the text shows "6".
        percentage = Mathf.Min(1f - current / max, 1);

        bar.sizeDelta = new Vector2(baseSize.x, (baseSize.y * percentage));
        text.text = (max - current) + string.Empty;

        triggerCheck++;

        // The int casts truncate fractional values: max 10, current 6.5 gives 10 − 6 = 4. The
        // warnings at 4, 3 and 2 remaining are gated by triggerCheck, but the warning at 1
        // remaining always fires.
        if ((int)max - (int)current == 4)
        {
            if (triggerCheck > 3)
            {
                MovesWarning();
            }
        }

        if ((int)max - (int)current == 3)
        {
            if (triggerCheck > 3)
            {
                MovesWarning();
            }
        }

        if ((int)max - (int)current == 2)
        {
            if (triggerCheck > 3)
            {
                MovesWarning();
            }
        }

        if ((int)max - (int)current == 1)
        {
            MovesWarning();
        }

        // This check comes after the warnings, so warnings can still play during victory but game
        // over cannot.
        if (Victory.instance != null)
        {
            if (Victory.instance.isOpening || Victory.instance.hasWon)
            {
                return;
            }
        }

        if (current >= max)
        {
            if (Hero.instance != null)
            {
                Hero.instance.trigger("fail");
                Hero.instance.fadeOut();
            }
            locked = true;
            SFXManager.instance.stopHum();
            GameOver.instance.trigger();
        }
    }

    void OnGUI()
    {
        // Example: 125.432 s since load gives minutes 2, seconds 5 and fraction 432, shown as
        // "02:05:432".
        int minutes = Mathf.FloorToInt(Time.timeSinceLevelLoad / 60F);
        int seconds = Mathf.FloorToInt(Time.timeSinceLevelLoad - minutes * 60);
        int fraction = Mathf.FloorToInt(Time.timeSinceLevelLoad * 1000 % 1000);
        string niceTime = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, fraction);

        if (timerText != null)
        {
            timerText.text = niceTime;
        }

        // Debug buttons call the same methods gameplay uses, so they run the full warning and
        // game-over logic.
        if (debug)
        {
            if (GUI.Button(new Rect(200, 10, 50, 50), "use()"))
            {
                use();
            }

            if (GUI.Button(new Rect(200, 70, 50, 50), "add()"))
            {
                add();
            }

            if (GUI.Button(new Rect(200, 130, 50, 50), "reset()"))
            {
                reset();
            }
        }
    }

    /// <summary>
    /// Shows or hides the display object and passes the same flag to the Pause settings.
    /// </summary>
    public void toggle(bool t)
    {
        displayObject.SetActive(t);
        Pause.instance.toggleSettings(t);
    }
}
