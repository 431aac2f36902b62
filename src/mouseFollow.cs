/*
 * Each frame, places the object 10 units along the main camera's ray through the mouse, with z
 * forced to −20. It skips this while Pause reports paused, and always follows when there is no
 * Pause instance.
 */
using UnityEngine;

public class mouseFollow : MonoBehaviour
{
    void Update()
    {
        if (Pause.instance == null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 point = ray.GetPoint(10);

            // The fixed z overrides the depth the ray point gives.
            point.z = -20f;

            transform.position = point;
        }
        else if (Pause.instance.isPaused == false)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 point = ray.GetPoint(10);

            point.z = -20f;

            transform.position = point;
        }
    }
}
