/*
 * Compares each listed transform's world z rotation, rounded to a whole degree, with its target.
 * It fires onSuccess if all of them match and onFail otherwise; an empty list succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class checkRotations : MonoBehaviour
{

    [System.Serializable]
    public class rotationEvent : UnityEvent
    {

    }

    [System.Serializable]
    public struct RotatedObjects
    {
        public Transform transform;
        public float rotation;
    }

    public List<RotatedObjects> rotations = new List<RotatedObjects>();
    public rotationEvent onSuccess;
    public rotationEvent onFail;

    void Start()
    {
        
    }

    public void checkState()
    {
        bool complete = true;
        foreach (RotatedObjects rObj in rotations)
        {
            // eulerAngles.z lies between 0 and 360, so a target of -90 never matches, and an angle
            // of 359.6 rounds to 360 rather than 0.
            if (Mathf.Round(rObj.transform.rotation.eulerAngles.z) != rObj.rotation) complete = false;
        }
        if (complete == true)
        {
            onSuccess.Invoke();
        }
        else
        {
            onFail.Invoke();
        }
    }
}
