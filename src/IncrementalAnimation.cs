/*
 * Steps an object through a list of local positions: next and prev change the index by one,
 * clamped to the array's ends, and always tween to the current position over speed seconds, so a
 * call at an end tweens again to the same spot.
 */
using UnityEngine;
using DG.Tweening;

public class IncrementalAnimation : MonoBehaviour
{
    public int current;
    public Vector3[] positions;
    public float speed = 0.5f;

    public void next()
    {
        if (current < positions.Length - 1)
        {
            current++;
        }
        move();
    }

    public void prev()
    {
        if (current > 0)
        {
            current--;
        }
        move();
    }

    void move()
    {
        transform.DOLocalMove(positions[current], speed);
    }
}
