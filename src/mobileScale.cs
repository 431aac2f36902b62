/*
 * On Awake, sets the CanvasScaler on the same object to use the android field as its reference
 * resolution.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class mobileScale : MonoBehaviour
{
    private CanvasScaler scaler;
    public Vector2 android;
    public Vector2 ios;
    public Vector2 pc;
    public Vector2 tv;

    private void Awake()
    {
        scaler = GetComponent<CanvasScaler>();

        scaler.referenceResolution = android;
    }
}
