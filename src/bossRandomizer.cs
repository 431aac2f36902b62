/*
 * Builds a seeded boss pattern. generate turns the seed into Unity's random state and makes 5 to
 * 12 sequences with AddStep; each sequence holds one to three circle settings from AddCircle,
 * which uses PickType to choose shapes. Every value comes from Random.value and Mathf.PerlinNoise,
 * drawn in a fixed order, so the same seed gives the same list. Changing how many draws happen, or
 * their order, changes every value after that point. InitState also resets Unity's shared global
 * random state.
 */
using UnityEngine;
using System.Collections.Generic;

public class bossRandomizer : MonoBehaviour
{
    public List<boss1.boss_sequence> generate(string seed)
    {
        // The seed is reduced to the sum of its character codes, so strings with the same
        // characters in any order give the same pattern: ab and ba both sum to 97 + 98 = 195.
        int a = 0;
        for (int j = 0; j < seed.Length; j++)
        {
            a += seed[j];
        }
        Random.InitState(a);
        int i = 0;
        // Each term is 0 to 5, so the sum is 0 to 15 and is then clamped to 5 to 12.
        i += Mathf.RoundToInt(Random.value * 5f);
        i += Mathf.RoundToInt(Random.value * 5f);
        i += Mathf.RoundToInt(Random.value * 5f);
        i = Mathf.Min(Mathf.Max(i, 5), 12);

        List<boss1.boss_sequence> result = new List<boss1.boss_sequence>();
        for (int j = 0; j < i; j++)
        {
            result.Add(AddStep());
        }

        return result;
    }

    private boss1.boss_sequence AddStep()
    {
        bool rotateBoss = false;
        // Boss rotation needs two noise-versus-random comparisons to pass in a row, so it is rarer
        // than choices that need only one.
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value && Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
        {
            rotateBoss = true;
        }
        bool clockwise = Mathf.PerlinNoise(Random.value, Random.value) > Random.value;

        List<boss1.boss_circle_settings> li = new List<boss1.boss_circle_settings>();
        // Rounding 0 to 2 gives 0, 1 or 2, clamped to 1 or 2. One more comparison can raise the
        // count to 3.
        int pieces = Mathf.Min(Mathf.Max(Mathf.RoundToInt(Random.value * 2), 1), 2);
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
        {
            pieces++;
        }
        bool equal = Mathf.PerlinNoise(Random.value, Random.value) > Random.value;
        if (pieces <= 1)
        {
            equal = true;
        }
        pieces = Mathf.Min(Mathf.Max(1, pieces), 3);
        // A rotating boss keeps only one or two circles and always marks them equal, so AddCircle
        // gives them no delay.
        if (rotateBoss)
        {
            pieces = 1;
            if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
            {
                pieces++;
            }
            equal = true;
        }

        for (int k = 0; k < pieces; k++)
        {
            li.Add(AddCircle(equal, rotateBoss));
        }
        return new boss1.boss_sequence() { rotateBoss = rotateBoss, clockwise = clockwise, speed = Mathf.RoundToInt(Random.value * 5f), bonusMoves = Mathf.RoundToInt(Random.value * 2), circles = li };
    }

    private boss1.RotateType PickType()
    {
        boss1.RotateType r;
        // Square needs two comparisons to pass and triangle two more, otherwise the shape is
        // circle. The last comparison then replaces the choice with circle about half the time.
        if (Random.value > Random.value && Random.value > Random.value)
        {
            r = boss1.RotateType.square;
        }
        else if (Random.value > Random.value && Random.value > Random.value)
        {
            r = boss1.RotateType.triangle;
        }
        else
        {
            r = boss1.RotateType.circle;
        }

        if (Random.value >= Random.value)
        {
            r = boss1.RotateType.circle;
        }
        return r;
    }

    private boss1.boss_circle_settings AddCircle(bool synchronized, bool rotateBoss)
    {
        bool resetOnFail = false;
        boss1.RotateType type = PickType();
        bool rotateCircle = false;
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value && Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
        {
            rotateCircle = true;
        }
        bool rotateGoal = false;
        if (!rotateCircle && (Mathf.PerlinNoise(Random.value, Random.value) > Random.value && Mathf.PerlinNoise(Random.value, Random.value) > Random.value))
        {
            rotateGoal = true;
        }
        if (rotateBoss)
        {
            rotateCircle = false;
            rotateGoal = false;
            type = boss1.RotateType.circle;
        }

        float delay = 0f;
        if (!synchronized)
        {
            delay = Mathf.Min(Mathf.Max(Random.value * 2f, 0.1f), 4);
        }
        // Two draws of 0 to 4 sum to 0 to 8, which is clamped to 1 to 6 and rounded.
        int count = Mathf.RoundToInt(Mathf.Min(Mathf.Max(Random.value * 4f + Random.value * 4f, 1), 6));
        float speed = Mathf.Min(Mathf.Max(Random.value * 20f, 4), 6);
        float goalspeed = Mathf.Min(Mathf.Max(Random.value * 10f, 1), 4);
        bool clockwise = Mathf.PerlinNoise(Random.value, Random.value) > Random.value;
        bool goalclockwise = Mathf.PerlinNoise(Random.value, Random.value) > Random.value;
        // speed is at least 4 and goalspeed at most 4, so they are equal only when both are 4, and
        // then goalspeed becomes -4.
        if (rotateGoal && clockwise && goalclockwise && speed == goalspeed)
        {
            goalspeed = -speed;
        }

        boss1.RotateType goalType = PickType();
        // goalspeed is never above 4 at this point, so any square or triangle goal ends with
        // goalspeed 6.
        if (goalspeed <= 6 && goalType != boss1.RotateType.circle)
        {
            goalspeed = 6;
        }

        // The draws sum to 0 to 180, which is clamped to 70 to 120 and rounded to a whole number.
        float distance = Mathf.RoundToInt(Mathf.Min(Mathf.Max(Random.value * 100f + Random.value * 80f, 70f), 120f));
        
        bool goalYoyo = false;
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value){
            goalYoyo = true;
        }

        bool markerYoyo = false;
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
        {
            markerYoyo = true;
        }

        bool circleYoyo = false;
        if (Mathf.PerlinNoise(Random.value, Random.value) > Random.value)
        {
            circleYoyo = true;
        }

        // Initializer entries are evaluated top to bottom, so their Random draws happen in this
        // order. bonusMoves is 0, 1 or 2, and both directions fall between 0 and 10.
        return new boss1.boss_circle_settings()
        {
            rotateCircle = rotateCircle,
            circleClockwise = Mathf.PerlinNoise(Random.value, Random.value) > Random.value,
            circleSpeed = Mathf.Min(Mathf.Max(Random.value * 10f, 1), 4),
            circleType = PickType(),
            type = type,
            speed = speed,
            distance = distance,
            clockwise = clockwise,
            count = count,
            rotategoal = rotateGoal,
            goalType = goalType,
            goalspeed = goalspeed,
            goalclockwise = goalclockwise,
            bonusMoves = Mathf.RoundToInt(Mathf.Min(Mathf.Max(Random.value * 10f, 0f), 2f)),
            resetOnFail = resetOnFail,
            goalDirection = (Random.value * 5) + (Random.value * 5),
            direction = (Random.value * 5) + (Random.value * 5),
            delay = delay,
            goalYoyo = goalYoyo,
            markerYoyo = markerYoyo,
            circleYoyo = circleYoyo
        };
    }


}
