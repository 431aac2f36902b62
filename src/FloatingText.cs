/*
 * Shows short coloured messages that pop in near a jittered GUI position, drift, and fade out,
 * reusing a fixed pool of Text entries. msg claims an entry and starts its tweens. The fade-in's
 * completion chains through CallWait, wait, msgEnd and msgDone, which returns the entry to the
 * pool. Positive messages are green and rise, and negative ones are red and sink. When the
 * bonus-moves option is off, msg shows nothing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    public static FloatingText instance = null;


    public static FloatingText Instance
    {
        get
        {
            return instance;
        }
    }



    /// <summary>
    /// One pooled entry: inUse stays true from msg until msgDone, and isPoisitiv picks the colour
    /// and the drift direction.
    /// </summary>
    [System.Serializable]
    public class fText
    {
        public Transform trans;
        public Text text;
        public bool inUse;
        public bool isPoisitiv;
    }

    public fText[] texts;

    /// <summary>
    /// When every entry is busy, the first entry is taken and its text is replaced.
    /// </summary>
    fText getFreeText()
    {
        foreach (fText t in texts)
        {
            if (!t.inUse)
            {
                return t;
            }
        }
        return texts[0];
    }

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Adds up to 35 units of random offset on each axis, so (100, 200) can become anything from
    /// (65, 165) to (135, 235).
    /// </summary>
    public Vector2 fuzzy(Vector2 vec)
    {
        vec.x += UnityEngine.Random.Range(-35f, 35f);
        vec.y += UnityEngine.Random.Range(-35f, 35f);
        return vec;
    }
    public void msg(string msg, Vector2 vec, bool isPoisitiv)
    {
        if (!GameData.instance.save.options.bonusMoves)
        {
            return;
        }
        vec = fuzzy(vec);
        fText currentT = getFreeText();
        currentT.inUse = true;

        currentT.trans.localPosition = new Vector2(vec.x, vec.y);
        currentT.text.text = msg;
        currentT.isPoisitiv = isPoisitiv;


        if (isPoisitiv)
        {
            // Alpha starts at 0 so the DOFade below fades the text in from invisible.
            currentT.text.color = new Color32(72, 205, 91, 0);
            currentT.trans.DOLocalMoveY(currentT.trans.localPosition.y + 80f, 0.5f);
        }
        else
        {
            currentT.text.color = new Color32(199, 43, 101, 0);
            currentT.trans.DOLocalMoveY(currentT.trans.localPosition.y - 80f, 0.5f);
        }

        // The text starts at double size and shrinks to normal over one second, while the fade-in
        // takes 0.3 seconds.
        currentT.trans.localScale = new Vector3(2f, 2f, 2f);
        currentT.text.enabled = true;
        currentT.trans.DOScale(1f, 1f);
        currentT.text.DOFade(1, 0.3f).SetEase(Ease.InExpo).OnComplete(() => CallWait(currentT));

        // After up to 10 more units of x jitter, the text drifts 40 units further away from x = 0
        // over two seconds; for example, x = 5 moves toward 45 and x = -5 toward -45.
        currentT.trans.localPosition = new Vector3(currentT.trans.localPosition.x + UnityEngine.Random.Range(-10f, 10f), currentT.trans.localPosition.y,
                                                    currentT.trans.localPosition.z);
        if (currentT.trans.localPosition.x > 0)
        {
            currentT.trans.DOLocalMoveX(currentT.trans.localPosition.x + 40f, 2f);
        }
        else
        {
            currentT.trans.DOLocalMoveX(currentT.trans.localPosition.x - 40f, 2f);
        }
    }
    /// <summary>
    /// StartCoroutine needs an active object, so while this object is inactive the hold and
    /// fade-out phases do not start.
    /// </summary>
    private void CallWait(fText currentT)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(wait(currentT));
        }
    }
    /// <summary>
    /// Holds the message for one second while it drifts another 40 units up (positive) or 60 units
    /// down (negative), then starts the fade-out.
    /// </summary>
    IEnumerator wait(fText currentT)
    {
        if (currentT.isPoisitiv)
        {
            currentT.trans.DOLocalMoveY(currentT.trans.localPosition.y + 40f, 1f);
        }
        else
        {
            currentT.trans.DOLocalMoveY(currentT.trans.localPosition.y - 60f, 1f);
        }
        yield return new WaitForSeconds(1);

        msgEnd(currentT);

    }

    void msgEnd(fText currentT)
    {
        currentT.trans.DOLocalMoveY(currentT.trans.localPosition.y - 10f, 0.5f);

        currentT.text.DOFade(0, 0.5f).OnComplete(() => msgDone(currentT));

    }

    void msgDone(fText currentT)
    {
        currentT.inUse = false;

        currentT.text.text = string.Empty;
        currentT.text.enabled = false;

    }

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    public Vector3 WorldToGuiPoint(Vector3 position)
    {
        Vector3 mapPosition = Camera.main.WorldToScreenPoint(position);
        // Screen y grows upward from the bottom and GUI y grows downward from the top; at a screen
        // height of 1080, a screen y of 1000 becomes 80.
        mapPosition.y = Screen.height - mapPosition.y; //invert
        return mapPosition;
    }
    public void triggerN(string m, Vector3 pos)
    {
        msg(m, GUIUtility.ScreenToGUIPoint(pos), false);
    }
    public void triggerP(string m, Vector3 pos)
    {
        msg(m, GUIUtility.ScreenToGUIPoint(pos), true);
    }

    /// <summary>
    /// Stops pending hold coroutines and marks every entry free, resetting its colour with alpha 0.
    /// </summary>
    public void hideAll()
    {
        StopAllCoroutines();
        foreach (fText currentT in texts)
        {
            if (currentT.isPoisitiv)
            {
                currentT.text.color = new Color32(72, 205, 91, 0);
            }
            else
            {
                currentT.text.color = new Color32(199, 43, 101, 0);
            }
            currentT.inUse = false;
        }
    }
}
