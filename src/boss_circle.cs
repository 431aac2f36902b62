/*
 * Drives one boss ring: Setup resets its progress and bar and hands the same settings to its
 * marker and goal. It then either configures the spinner or builds a looping square or triangle
 * path that starts once the ring has moved to its start point. Success and Fail are gated by
 * isActive. Success advances progress and, once it passes count, Completed stops motion,
 * deactivates marker and goal and fades out. Check delegates to the goal's touch test.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class boss_circle : MonoBehaviour {
    public boss_marker marker;
       public boss_goal goal;
        public bool isActive = true;
    public bool isCompleted;
    public autoSpin spin;

    public  bossUIBar bar;
    /// <summary>
    /// Number of successes the settings require; the ring completes only when current exceeds it.
    /// </summary>
    int count;
    int current;
    bool resetOnFail;
    float bonusMoves;
    boss1.RotateType type;
    /// <summary>
    /// Random GUID set in Start, used as a prefix for DOTween ids so one ring's tweens can be
    /// killed without touching another's.
    /// </summary>
    string id;
    /// <summary>
    /// Local position captured in Start; all path corners are offsets of ±50 from it, so Setup must
    /// run after Start.
    /// </summary>
    Vector2 center;
    /// <summary>
    /// Start point of the path; the ring moves here before the looping sequence plays.
    /// </summary>
    float newX;
    float newY;

    DG.Tweening.Sequence tweenSequence;



    private void Start()
    {
        id = System.Guid.NewGuid().ToString();
     
        center = transform.localPosition;   
    }
    public void fadeIN()
    {
        // Marker and goal fade in over 0.25s, while fadeOUT takes 1.25s.
        marker.GetComponent<SpriteRenderer>().DOFade(1, .25f);
        goal.GetComponent<SpriteRenderer>().DOFade(1, .25f);
        bar.Activate();
    }
    public void fadeOUT()
    {

        marker.GetComponent<SpriteRenderer>().DOFade(0, 1.25f);    //FADE OUT
        goal.GetComponent<SpriteRenderer>().DOFade(0, 1.25f);    //FADE OUT
        bar.Deactivate();
    }
    public void Setup(boss1.boss_circle_settings settings)
    {
        isCompleted = false;
        isActive = true;
        resetOnFail = settings.resetOnFail;
        // Progress restarts at zero on every Setup, and the bar is redrawn before the ring fades
        // in.
        count = settings.count;
        current = 0;
         bar.Calculate(current, count);
        fadeIN();

        marker.Setup(settings);
        goal.Setup(settings);
        bonusMoves = settings.bonusMoves;
        type = settings.circleType;
        // Rotate type only configures the spinner; no tween runs and onSetupComplete is never
        // reached on this branch. For example, circleSpeed 2.3 gives a spin speed of 115.
        if (type == boss1.RotateType.rotate)
        {
            tweenSequence = DOTween.Sequence();
            spin.speed = Mathf.RoundToInt(settings.circleSpeed * 50);
            spin.clockwise = settings.circleClockwise;
            spin.isActive = settings.rotateCircle;
          
        }
        else
        {
            tweenSequence = DOTween.Sequence();
            if (type == boss1.RotateType.square)
            {
                // The four corners each take circleSpeed × 0.15 seconds, so a speed of 4 gives
                // 0.6s per side and 2.4s per lap.
                if (settings.circleClockwise)
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y + 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y + 50), settings.circleSpeed * .15f));
                 
                }
                else
                {
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y + 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y + 50), settings.circleSpeed * .15f));

                }
                // With speed zero the built sequence is replaced by an empty one, so the ring only
                // makes its start move and then stays put.
                if (settings.circleSpeed == 0)
                {
                    tweenSequence = DOTween.Sequence(); //clear tween

                }
                // The start point is the last corner of both orders, so a Restart loop begins at
                // the point the ring already occupies.
                newX = center.x - 50;
                newY = center.y + 50;
            }
            else if (type == boss1.RotateType.triangle)
            {
                if(settings.circleClockwise)
                {
                    newX = center.x + 50;
                    newY = center.y - 50;
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + 50), settings.circleSpeed * .15f));
                }
                else
                {
                    newX = center.x - 50;
                    newY = center.y - 50;
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x - 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x + 50, center.y - 50), settings.circleSpeed * .15f));
                    tweenSequence.Append(transform.DOLocalMove(new Vector2(center.x, center.y + 50), settings.circleSpeed * .15f));

                }
                if (settings.circleSpeed == 0)
                {
                    tweenSequence = DOTween.Sequence(); //clear tween

                }
                // These values replace the branch-specific ones above, so either direction starts
                // at the apex (center.x, center.y + 50), the last point of both paths.
                newX = center.x;
                newY = center.y + 50;
                
            }
            // Moves to the start point over 1 second; its OnComplete plays the paused sequence.
            transform.DOLocalMove(new Vector2(newX, newY), 1).OnComplete(onSetupComplete).SetId(id+"_start");

            tweenSequence.SetLoops(-1, LoopType.Yoyo);
            // Yoyo reverses the path every pass and plays the swap sound at the turnaround;
            // otherwise the path restarts from its first corner.
            if (settings.circleYoyo)
            {
                tweenSequence.SetLoops(-1, LoopType.Yoyo);
                tweenSequence.AppendCallback(SFXManager.instance.swapSound);
            }
            else
            {
                tweenSequence.SetLoops(-1, LoopType.Restart);

            }
            tweenSequence.SetEase(Ease.Linear).SetId(id + "anim");
            // Stays paused until onSetupComplete, so the path does not run during the move to the
            // start point.
            tweenSequence.Pause();
        }
       
     

      

    }

    public void onSetupComplete()
    {
        tweenSequence.Play();
    }
    public bool Check()
    {
       
        // True only while the goal reports that its trigger is touching a collider with a matching
        // tag.
        return goal.Check();

    }
    public void Completed()
    {
        isActive = false;
        goal.deactivate();
        marker.deactivate();
        // The ring's looping path is killed by its id, and the spinner is stopped and turned back
        // to zero rotation over 0.5s.
        DOTween.Kill(id + "anim");
        spin.isActive = false;
        spin.gameObject.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast);
        isCompleted = true;
        fadeOUT();
    }
    public void Success()
    {
      
        if (!isActive) { return; }

        current++;
        bar.Calculate(current, count);
        // Completion needs one more success than count. With count 3, the fourth Success makes
        // current 4 > 3 and calls Completed; the bar is updated first either way.
        if (current > count)
        {
         
            Completed();


        }
        else if (bonusMoves > 0)
        {
            SFXManager.instance.Success();
            if (Hero.instance != null)
            {
                Hero.instance.trigger("happy");
            }
            functions.instance.add(bonusMoves);
            FloatingText.instance.triggerP("+" + bonusMoves, goal.transform.position);

        }

    }

    public void Fail()
    {
        if (!isActive) { return; }
        // With resetOnFail, all progress is lost and the bar drops to zero; otherwise progress is
        // kept.
        if (resetOnFail)
        {
            current = 0;
            functions.instance.Warning();
            
            bar.Calculate(current, count);
        }
        SFXManager.instance.Fail();
        LevelSettings.instance.addError();
        if (Hero.instance != null)
        {
            Hero.instance.trigger("sad");
        }
        if (cameraController.instance != null)
        {
            cameraController.instance.ScreenShake(.5f);
        }
        // Every fail while active removes 1 and shows "-1" at the goal, whatever resetOnFail is.
        functions.instance.remove(1);
        FloatingText.instance.triggerN("-" + 1, goal.transform.position);


    }




}
