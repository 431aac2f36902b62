/*
 * Opens the given URL with Application.OpenURL, for calls from UI events.
 */
using UnityEngine;

public class openUrl : MonoBehaviour
{
    public void open(string url)
    {
        Application.OpenURL(url);
    }
}
