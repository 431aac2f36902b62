/*
 * Runs a boss fight as a list of sequences, each of which sets the spinner and a group of circles.
 * Start may replace sequences with ones that bossRandomizer generates from seed, then runs step 0.
 * Each step resets the circles it uses and sets each one up after its own delay. check scores
 * every active circle of the step; once all of them are completed, bonus moves are granted and the
 * next step runs, and after the last step victory is triggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class boss1 : MonoBehaviour
{
    public enum RotateType
    {
        rotate,
        square,
        triangle,
        /// <summary>
        /// circle shares value 0 with rotate, so the two compare equal.
        /// </summary>
        circle = rotate
    }

    [System.Serializable]
    public class boss_circle_settings
    {
        public bool rotateCircle;
        public bool circleClockwise;
        public bool clockwise;
        public bool rotategoal;
        public bool goalclockwise;
        public bool resetOnFail;
        public bool goalYoyo;
        public bool markerYoyo;
        public bool circleYoyo;
        public float circleSpeed;
        public float speed;
        public float distance;
        public float goalspeed;
        public float goalDirection;
        public float direction;
        public float delay;
        public float bonusMoves;
        public int count;
        public RotateType circleType;
        public RotateType type;
        public RotateType goalType;
    }

    [System.Serializable]
    public class boss_sequence
    {
        public bool rotateBoss;
        public bool clockwise;
        public int speed;
        public int bonusMoves;
        public List<boss_circle_settings> circles;
    }

    public List<boss_sequence> sequences;
    public string seed;
    public boss_circle[] circles;
    public autoSpin spin;

    /// <summary>
    /// Index into sequences of the step now running.
    /// </summary>
    int step;

    void Start()
    {
        if (!string.IsNullOrEmpty(seed))
        {
            sequences = GetComponent<bossRandomizer>().generate(seed);
        }
        runStep(0);
    }

    void runStep(int s)
    {
        step = s;
        boss_sequence seq = sequences[step];
        spin.isActive = seq.rotateBoss;
        spin.clockwise = seq.clockwise;
        spin.speed = seq.speed;
        // Settings entry k drives circles[k], so circles needs at least as many entries as the
        // step's longest circle list.
        for (int k = 0; k < seq.circles.Count; k++)
        {
            // The reset happens at once, before the delayed setup, so stepCompleted cannot see a
            // completion left over from the previous step.
            circles[k].isCompleted = false;
            StartCoroutine(setupCircle(circles[k], seq.circles[k]));
        }
    }

    IEnumerator setupCircle(boss_circle circle, boss_circle_settings settings)
    {
        // Each circle waits out its own delay in seconds, independently of the others.
        yield return new WaitForSeconds(settings.delay);
        circle.Setup(settings);
    }

    public void check()
    {
        int count = sequences[step].circles.Count;
        for (int k = 0; k < count; k++)
        {
            // Inactive circles are skipped rather than failed.
            if (!circles[k].isActive)
            {
                continue;
            }
            if (circles[k].Check())
            {
                circles[k].Success();
            }
            else
            {
                circles[k].Fail();
            }
        }

        // Completion is checked after every call, and the step advances as soon as every circle of
        // the step is completed.
        if (stepCompleted())
        {
            nextStep();
        }
    }

    bool stepCompleted()
    {
        for (int k = 0; k < sequences[step].circles.Count; k++)
        {
            if (!circles[k].isCompleted)
            {
                return false;
            }
        }
        return true;
    }

    void nextStep()
    {
        // With bonusMoves 2, two moves are added and "+2" floats up at the boss's position; 0 adds
        // nothing.
        int bonus = sequences[step].bonusMoves;
        if (bonus > 0)
        {
            functions.instance.add(bonus);
            FloatingText.instance.triggerP("+" + bonus, transform.position);
        }

        if (step + 1 < sequences.Count)
        {
            runStep(step + 1);
        }
        else
        {
            LevelSettings.instance.triggerVictory();
        }
    }
}
