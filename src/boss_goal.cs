/*
 * Moves a goal target for one boss ring and reports whether it is touching a same-tag collider.
 * Setup kills the target's previous tweens and stops its coroutines. It then lights the lamps in
 * sequence and, after one second, moves the goal to a start point. From there a paused square or
 * triangle sequence plays, or Update steps it around a circle. isActive stays false until that
 * start move completes, so trigger events are ignored while the goal is being set up. deactivate
 * turns the lights off and sends the goal back to the origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class boss_goal : MonoBehaviour
{
    /// <summary>
    /// Invoked on a valid trigger entry and after a delayed exit; Setup also invokes onLeave to
    /// reset listeners.
    /// </summary>
    public collisonEvent onEnter;
    public collisonEvent onLeave;


    public autoSpin spin;
    private bool isTouching;
    /// <summary>
    /// Current angle in radians on the circular path; Rotate changes it by speed × deltaTime each
    /// frame.
    /// </summary>
    float direction;

    public Light[] lights;

    bool clockwise = true;
    float speed = 5;
    float distance = 80;


    Vector2 center;
    float newX;
    float newY;
    bool shouldRotate;
    bool isActive;
    /// <summary>
    /// GUID prefix for this goal's DOTween ids, assigned in Start.
    /// </summary>
    string id;

    public GameObject prefab;

    boss1.RotateType type;

    DG.Tweening.Sequence tweenSequence;

    
    public void Setup(boss1.boss_circle_settings settings)
    {

        // Kills every tween a previous Setup or deactivate may have left running, so an old start,
        // return or path tween cannot move the goal again.
        DOTween.Kill(id + "start");
        DOTween.Kill(id + "end_move");
        DOTween.Kill(id + "end_rotate");
        DOTween.Kill(id + "anim");
        // Also cancels pending light triggers and any delayOff from the last round.
        StopAllCoroutines();
        isActive = false;

        distance = settings.distance;
        clockwise = settings.goalclockwise;
        speed = settings.goalspeed;
        // Spinner speed is goalspeed × 50 rounded and capped at 300, so goalspeed 8 gives 300, not
        // 400. It spins opposite to the path's direction flag.
        spin.speed = Mathf.Min(Mathf.RoundToInt(settings.goalspeed * 50), 300);
        spin.clockwise = !settings.goalclockwise;
        spin.isActive = true;
        shouldRotate = settings.rotategoal;
        direction = settings.goalDirection;
        type = settings.goalType;
        isTouching = false;
        onLeave.Invoke();
        // The path is set up inside the callback, which runs one second after the lights start.
        StartCoroutine(activateLights((success) => {


            if (type == boss1.RotateType.square)
            {
                tweenSequence = DOTween.Sequence();
                // Square and triangle paths are tween-driven, so per-frame rotation is turned off.
                shouldRotate = false;
                if (clockwise)
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y + distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y + distance), speed * .15f));

                }
                else
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y + distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y + distance), speed * .15f));
                }
                // The start point is the last corner of the path. With speed zero the goal instead
                // parks at (+d, -d) with distance d.
                newX = center.x - distance;
                newY = center.y + distance;
                if (speed == 0)
                {
                    newX = center.x + distance;
                    newY = center.y - distance;
                }
                if (settings.goalYoyo)
                {
                    tweenSequence.SetLoops(-1, LoopType.Yoyo);
                    tweenSequence.AppendCallback(SFXManager.instance.swapSound);

                }
                else
                {
                    tweenSequence.SetLoops(-1, LoopType.Restart);
                }
                tweenSequence.SetEase(Ease.Linear).SetId(id + "anim");
                tweenSequence.Pause();
                // Moves to the start point over 0.5s; its OnComplete activates the goal and plays
                // the sequence.
                transform.DOLocalMove(new Vector2(newX, newY), 0.5f).OnComplete(onSetupComplete).SetId(id + "start");
            }
            else if (type == boss1.RotateType.triangle)
            {
                tweenSequence = DOTween.Sequence();
                shouldRotate = false;
                if (clockwise)
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + distance), speed * .15f));
                }
                else
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + distance, center.y - distance), speed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + distance), speed * .15f));

                }

                // The start point is the apex at (center.x, center.y + distance); with speed zero
                // the goal instead parks at the lower-left corner.
                newX = center.x;
                newY = center.y + distance;
                if (speed == 0)
                {
                    newX = center.x - distance;
                    newY = center.y - distance;
                }
                if (settings.goalYoyo)
                {
                    tweenSequence.SetLoops(-1, LoopType.Yoyo);
                    tweenSequence.AppendCallback(SFXManager.instance.swapSound);

                }
                else
                {
                    tweenSequence.SetLoops(-1, LoopType.Restart);
                }
                tweenSequence.SetEase(Ease.Linear).SetId(id + "anim");
                tweenSequence.Pause();
                transform.DOLocalMove(new Vector2(newX, newY), 0.5f).OnComplete(onSetupComplete).SetId(id + "start");
            }
            //ROTATION
            else if (type == boss1.RotateType.rotate)
            {
                tweenSequence = DOTween.Sequence();


                if (!shouldRotate)
                {
                    // A non-rotating goal moves to (0, distance) in absolute local coordinates,
                    // not offset from center.
                    transform.DOLocalMove(new Vector3(0, settings.distance, transform.localPosition.z), 0.5f).OnComplete(onSetupComplete).SetId(id + "start");
                }
                else
                {
                    // One frame's step is taken before the move, so the goal heads to the point
                    // where Update's rotation continues. With distance 80 and direction 0, that
                    // point is about (center.x + 80, center.y).
                    if (clockwise)
                    {
                        direction = direction - speed * Time.deltaTime;
                    }
                    else
                    {
                        direction = direction + speed * Time.deltaTime;
                    }
                    newX = distance * Mathf.Cos(direction) + center.x;
                    newY = distance * Mathf.Sin(direction) + center.y;
                    transform.DOLocalMove(new Vector2(newX, newY), 0.5f).OnComplete(onSetupComplete).SetId(id + "start");
                }

            }
        }));
    }

    void onSetupComplete()
    {
        isActive = true;
        // The rotate type is moved by Update through Rotate, so only tweened path types play the
        // sequence.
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
    /// A clockwise goal decreases the angle. The position is set directly each frame on a circle of
    /// radius distance around center.
    /// </summary>
    void Rotate()
    {
        if (clockwise)
        {
            direction = direction - speed * Time.deltaTime;
        }
        else
        {
            direction = direction + speed * Time.deltaTime;
        }
        newX = distance * Mathf.Cos(direction) + center.x;
        newY = distance * Mathf.Sin(direction) + center.y;
        transform.localPosition = new Vector2(newX, newY);
    }

    void Update()
    {


        // Runs only after onSetupComplete has set isActive and only if rotation was requested.
        if (shouldRotate && isActive) { Rotate(); }


    }
    public void deactivate()
    {
        deactivateLights();
        StopAllCoroutines();
        shouldRotate = false;
        spin.isActive = false;
        isActive = false;
        // Stops the path, spinner and rotation, then returns the goal to the origin and zero
        // rotation over 1s. Those tweens have ids so the next Setup can kill them.
        tweenSequence.Pause();
        DOTween.Kill(id + "anim");
        isTouching = false;

        transform.DOLocalMove(new Vector2(0, 0), 1).SetId(id + "end_move");
        transform.DOLocalRotate(new Vector3(0, 0, 0), 1).SetId(id + "end_rotate");

    }

    public void deactivateLights()
    {

        for (int i = 0; i <= lights.Length - 1; i++)
        {

            lights[i].enabled = false;
            lights[i].gameObject.GetComponentInChildren<SpriteRenderer>().DOFade(0, .25f);
        }
    }
    public IEnumerator activateLights(System.Action<bool> callback)
    {

        // Each lamp's sprite fades in at once, but the lamps are enabled one after another, 0.25s
        // apart by index.
        for (int i = 0; i <= lights.Length - 1; i++)
        {
            lights[i].gameObject.GetComponentInChildren<SpriteRenderer>().DOFade(1, .25f);
            StartCoroutine(triggerLight(lights[i], i));

        }
        yield return new WaitForSeconds(1);
        callback(true);

    }
    public IEnumerator triggerLight(Light l, int i)
    {

        yield return new WaitForSeconds(.25f * i);
        SFXManager.instance.Light();
        l.enabled = true;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {

        if (gameObject.tag == coll.tag && isActive)
        {
          
            isTouching = true;
            // Re-entering cancels a pending delayOff, so a quick exit and re-entry keeps
            // isTouching true.
            StopAllCoroutines();
            onEnter.Invoke();
        }



    }
    void OnTriggerExit2D(Collider2D coll)
    {
        if (gameObject.tag == coll.tag && isActive)
        {
            StartCoroutine(delayOff());
        }



    }
    /// <summary>
    /// Clears the touch only after about two smoothed frame times, so a brief gap between overlaps
    /// does not register as leaving.
    /// </summary>
    public IEnumerator delayOff()
    {

        yield return new WaitForSeconds(Time.smoothDeltaTime * 2);

        isTouching = false;
        onLeave.Invoke();
    }

    public bool Check()
    {
        if (isTouching)
        {
            // A successful check spawns the prefab as a child of the goal, so it follows the
            // goal's movement, and destroys it after 1 second.
            GameObject p = Instantiate(prefab, this.transform.position, Quaternion.identity);
            p.transform.parent = this.gameObject.transform;

            Destroy(p, 1);
        }
        return isTouching;
    }

    /// <summary>
    /// Serializable so the event can be wired in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class collisonEvent : UnityEvent
    {
    }
}
