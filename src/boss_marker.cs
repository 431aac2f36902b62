/*
 * Moves a marker around a center point in one of three patterns from boss1 settings: a continuous
 * circle, or a looping tween around a square or a triangle. Setup resets the marker and delayStart
 * waits 1.5 seconds before gliding to the pattern's entry point. onSetupComplete then sets
 * isActive and starts the looping sequence, while Update moves the circle pattern each frame.
 * deactivate stops everything and returns the marker to the local origin. Start must run before
 * Setup, because it supplies the tween id prefix and the center.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class boss_marker : MonoBehaviour
{
    /// <summary>
    /// Angle in radians along the circle path, fed to Mathf.Cos and Mathf.Sin.
    /// </summary>
    private float direction;
    /// <summary>
    /// Local position captured in Start; every pattern is laid out around it.
    /// </summary>
    private Vector2 center;
    private float newX;
    private float newY;
    private bool shouldRotate;
    private bool isActive;
    private string id;
    public autoSpin spin;
    private bool clockwise = true;
    /// <summary>
    /// For the circle this is radians per second; for the square and triangle each leg lasts speed
    /// * 0.15 seconds, e.g. 0.75 s at the default of 5.
    /// </summary>
    private float speed = 5f;
    /// <summary>
    /// Radius of the circle, or the half-width of the square or triangle the corners sit on.
    /// </summary>
    private float distance = 80f;
    private boss1.RotateType type;
    private DG.Tweening.Sequence tweenSequence;

    /// <summary>
    /// Kills this marker's tweens and stops any pending delayStart, so a repeated call starts over.
    /// Spin speed is settings.speed * 50, rounded and capped at 300: 4 gives 200 and 8 gives 300.
    /// The spin runs opposite to the marker's travel.
    /// </summary>
    public void Setup(boss1.boss_circle_settings settings)
    {
        DOTween.Kill(id + "_start");
        DOTween.Kill(id + "_end_move");
        DOTween.Kill(id + "_end_rotate");
        DOTween.Kill(id + "anim");

        StopAllCoroutines();
        speed = settings.speed;
        distance = settings.distance;
        clockwise = settings.clockwise;
        spin.speed = Mathf.Min(Mathf.RoundToInt(settings.speed * 50), 300);
        spin.clockwise = !settings.clockwise;
        // Stays false until the entry move finishes, so Update leaves the circle marker alone
        // during the intro.
        isActive = false;
        spin.isActive = true;
        direction = settings.direction;
        type = settings.type;

        // Advances direction by one frame's step before the circle's entry point is computed.
        if (clockwise)
        {
            direction -= speed * Time.deltaTime;
        }
        else
        {
            direction += speed * Time.deltaTime;
        }

        if (type == boss1.RotateType.rotate)
        {
            newX = distance * Mathf.Cos(direction) + center.x;
            newY = distance * Mathf.Sin(direction) + center.y;
            shouldRotate = true;
        }
        else
        {
            // The sequence is built paused and only plays from onSetupComplete.
            tweenSequence = DOTween.Sequence();

            if (type == boss1.RotateType.square)
            {
                if (clockwise)
                {
                    // top right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y + distance), speed * 0.15f));
                    // bottom right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * 0.15f));
                    // bottom left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * 0.15f));
                    // top left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y + distance), speed * 0.15f));
                }
                else
                {
                    // bottom left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * 0.15f));
                    // bottom right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * 0.15f));
                    // top right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y + distance), speed * 0.15f));
                    // top left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y + distance), speed * 0.15f));
                }

                // The entry point is the corner where the square path ends, top left in both
                // directions, so the first leg starts where the intro move stops.
                newX = center.x - distance;
                newY = center.y + distance;
            }

            if (type == boss1.RotateType.triangle)
            {
                if (clockwise)
                {
                    // bottom right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * 0.15f));
                    // bottom left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * 0.15f));
                    // TOP
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + distance), speed * 0.15f));
                }
                else
                {
                    // bottom left
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * 0.15f));
                    // bottom right
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * 0.15f));
                    // TOP
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + distance), speed * 0.15f));
                }

                // Triangle paths end at the top vertex in both directions, which is also the entry
                // point.
                newX = center.x;
                newY = center.y + distance;
            }

            if (settings.markerYoyo)
            {
                // Yoyo plays the path forward and then backward; the swap sound callback is
                // appended after the last leg.
                tweenSequence.SetLoops(-1, LoopType.Yoyo);
                tweenSequence.AppendCallback(SFXManager.instance.swapSound);
            }
            else
            {
                tweenSequence.SetLoops(-1, LoopType.Restart);
            }

            tweenSequence.SetEase(Ease.Linear);
            tweenSequence.SetId(id + "anim").Pause();
        }

        

        StartCoroutine(delayStart(new Vector2(newX, newY)));
    }

    /// <summary>
    /// Waits 1.5 s, then tweens to the entry point over 1 s under an id that Setup and deactivate
    /// can kill.
    /// </summary>
    public IEnumerator delayStart(Vector2 position)
    {
        yield return new WaitForSeconds(1.5f);

        transform.DOLocalMove(position, 1).OnComplete(onSetupComplete).SetId(id + "_start");
    }

    private void onSetupComplete()
    {
        isActive = true;

        if (type != boss1.RotateType.rotate)
        {
            tweenSequence.Play();
        }
    }

    private void Start()
    {
        id = System.Guid.NewGuid().ToString();
        center = transform.localPosition;
    }

    /// <summary>
    /// Stops the circle motion and the spin, then pauses and kills the path sequence. It then moves
    /// the marker to local (0, 0) and resets its rotation over 1 s; isActive drops only when the
    /// rotation tween completes.
    /// </summary>
    public void deactivate()
    {
        shouldRotate = false;
        spin.isActive = false;

        StopAllCoroutines();
        tweenSequence.Pause();

        DOTween.Kill(id + "anim");
        transform.DOLocalMove(new Vector2(0, 0), 1).SetId(id + "_end_move");
        transform.DOLocalRotate(new Vector3(0, 0, 0), 1, RotateMode.Fast).OnComplete(setDeactivated).SetId(id + "_end_rotate");
    }

    public void setDeactivated()
    {
        isActive = false;
    }

    /// <summary>
    /// Only Update calls this, and only while isActive, so clockwise alone picks the sign. Example:
    /// distance 80 and direction 0 place the marker at (center.x + 80, center.y).
    /// </summary>
    private void Rotate()
    {
        if (clockwise && isActive)
        {
            direction -= speed * Time.deltaTime;
        }
        else
        {
            direction += speed * Time.deltaTime;
        }

        newX = distance * Mathf.Cos(direction) + center.x;
        newY = distance * Mathf.Sin(direction) + center.y;

        transform.localPosition = new Vector2(newX, newY);
    }

    private void Update()
    {
        if (shouldRotate && isActive)
        {
            Rotate();
        }
    }
}
