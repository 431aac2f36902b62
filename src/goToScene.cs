/*
 * Full-screen fade overlay on the object's CanvasGroup. At scene start it stays opaque for delay
 * plus 0.15 s and then fades out. OpenPanel fades it back to opaque and loads the named scene once
 * alpha reaches 1. isAnimating makes OpenPanel ignore calls while a fade is running.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class goToScene : MonoBehaviour
{

    public CanvasGroup canvasGroup;

    public float speed = 1f;
    public float delay = 0.5f;
    public static goToScene instance = null;
    public bool isAnimating;

    public static goToScene Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;

        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        isAnimating = true;
        StartCoroutine(delayStart());
    }

    System.Collections.IEnumerator delayStart()
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine("FadeOut");
    }

    public void setOn()
    {
        // Makes the overlay opaque instantly, with no fade.
        canvasGroup.alpha = 1f;
    }

    System.Collections.IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(0.15f);
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            // Unscaled time keeps the fade moving when timeScale is 0; speed is roughly the
            // seconds a full fade takes, so speed 1 gives about 1 s.
            canvasGroup.alpha -= Time.unscaledDeltaTime / speed;
            yield return null;
        }
        if (canvasGroup.alpha <= 0)
        {
            canvasGroup.interactable = false;
            // Once fully transparent, the overlay stops blocking input.
            canvasGroup.blocksRaycasts = false;

            isAnimating = false;
        }
    }

    System.Collections.IEnumerator FadeIn(String scene)
    {
        while (canvasGroup.alpha < 1)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;

            //Inscrease alpha value
            canvasGroup.alpha += Time.unscaledDeltaTime / speed;
            yield return null;
        }
        if (canvasGroup.alpha >= 1)
        {
            openScene(scene);
        }
    }

    private void openScene(String lvl)
    {
        isAnimating = false;
        // Restores normal time and audio before the new scene runs, in case the scene was left
        // while paused.
        Time.timeScale = 1f;
        SceneManager.LoadScene(lvl);
        AudioListener.pause = false;
    }

    public void OpenPanel(String lvl)
    {
        if (isAnimating)
        {
            return;
        }
        isAnimating = true;
        // Uses the string form of StartCoroutine to pass the scene name as its one argument.
        StartCoroutine("FadeIn", lvl);
    }
}
