/*
 * Flags whether this object's 2D collider is touching something: set on enter and on each stay
 * step, cleared on exit.
 */
using UnityEngine;

public class ColliderPlate : MonoBehaviour {

    public bool isColliding;

    void OnCollisionEnter2D()
    {
        isColliding = true;
    }

    void OnCollisionExit2D()
    {
        isColliding = false;
    }

    void OnCollisionStay2D()
    {
        isColliding = true;
    }
}
