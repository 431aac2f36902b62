/*
 * Starts the object's Animator at a random point. It runs at a random integer speed from 0 to 1999
 * for a random 0 to 0.8 s, then returns to normal speed, so copies fall out of sync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class randomAnimationFrame : MonoBehaviour
{

    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.speed = Random.Range(0, 2000);

        StartCoroutine(delayTime(Random.Range(0.0f, 0.8f)));
    }

    System.Collections.IEnumerator delayTime(float time)
    {
        yield return new WaitForSeconds(time);
        anim.speed = 1;
    }
}
