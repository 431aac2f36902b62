/*
 * Switches a list of leg Animators between walking and idle by setting their isMoving bool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class legController : MonoBehaviour
{

    public List<Animator> animations = new List<Animator>();

    public void setWalk()
    {
        foreach (Animator a in animations)
        {
            // Each leg plays the clip from a random normalized start time, both before and after
            // isMoving is set, so the legs do not step in unison.
            a.Play("fetchrobot_leg", -1, UnityEngine.Random.Range(0f, 1f));
            a.SetBool("isMoving", true);
            a.Play("fetchrobot_leg", -1, UnityEngine.Random.Range(0f, 1f));
        }
    }

    public void setIdle()
    {
        foreach (Animator a in animations)
        {
            a.SetBool("isMoving", false);
        }
    }
}
