/*
 * Animates a "Loading" label with one to four trailing dots, advancing every 0.1 s through a
 * coroutine that restarts itself after each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class loadingText : MonoBehaviour
{

    public Text txt;

    private int step;

    void Start()
    {
        StartCoroutine(delay());
    }

    System.Collections.IEnumerator delay()
    {
        // Real time keeps the dots moving even when timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);
        Increment();
    }

    void Increment()
    {
        // step runs 1, 2, 3, 4, then resets to 0 and increments to 1 again.
        if (step > 3)
        {
            step = 0;
        }

        step++;

        string loading = "Loading";

        for (int i = 0; i < step; i++)
        {
            loading += ".";
        }

        txt.text = loading;

        StartCoroutine(delay());
    }
}
