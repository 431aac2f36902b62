/*
 * Moves the main camera slightly toward the mouse each frame and shakes it on request, following
 * the saved moveCamera and screenshake options. The start position is taken in Start and every
 * follow step lerps from it, so the offset never builds up. stopCamera ends following for the life
 * of this component, while isLocked can hold it. setBlur and unBlur switch the Blur on the same
 * object.
 */
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class cameraController : MonoBehaviour
{
    public static cameraController instance = null;

    public bool isLocked;
    public float amount = 0.05f;

    Vector3 startPos;
    bool stopped;
    Blur blur;

    void Awake()
    {
        instance = this;
        blur = GetComponent<Blur>();
    }

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        if (isLocked || stopped || !GameData.instance.save.options.moveCamera)
        {
            return;
        }

        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // With amount 0.05 the camera sits 5% of the way from its start to the mouse point: with a
        // start x of 0 and the mouse at x 200 it moves to x 10, and z keeps its start value.
        transform.position = Vector3.Lerp(startPos, new Vector3(mouse.x, mouse.y, startPos.z), amount);
    }

    void shake(float duration, float strength)
    {
        if (GameData.instance.save.options.screenshake)
        {
            // Vibrato 20 and randomness 90 are fixed; the three presets differ only in strength
            // (10, 5 and 3) and duration.
            transform.DOShakePosition(duration, strength, 20, 90f);
        }
    }

    public void ScreenShake(float t)
    {
        shake(t, 10f);
    }

    public void warningShake(float t)
    {
        shake(t, 5f);
    }

    public void lightShake()
    {
        shake(0.3f, 3f);
    }

    public void stopCamera()
    {
        stopped = true;
    }

    public void setBlur()
    {
        blur.enabled = true;
    }

    public void unBlur()
    {
        blur.enabled = false;
    }
}
