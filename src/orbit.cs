/*
 * Moves the object in a circle of radius distance around its starting local position.
 */
using UnityEngine;

public class orbit : MonoBehaviour
{

    private Vector2 newPos;

    private Vector2 originalPos;
    public float spinspeed = 2f;
    public float direction = 100.0f;
    public float distance = 20f;

    // Use this for initialization
    void Start()
    {
        if (Random.value > 0.5f)
        {
            spinspeed = -2f;
        }

        // A random starting angle in radians, from 0 to 200.
        direction = Random.Range(0.0f, 200.0f);

        originalPos = new Vector2(transform.localPosition.x, transform.localPosition.y);

        // Only the sign is kept, so spin is always 100 radians per second in a randomly chosen
        // direction, whatever value the inspector set.
        spinspeed = Mathf.Sign(spinspeed) * 100f;
        rotate();
    }

    void rotate()
    {
        direction -= spinspeed * Time.deltaTime;
        newPos.x = distance * Mathf.Cos(direction) + originalPos.x;
        newPos.y = distance * Mathf.Sin(direction) + originalPos.y;
        // Assigning a Vector2 sets local z to 0.
        transform.localPosition = new Vector2(newPos.x, newPos.y);
    }

    // Update is called once per frame
    void Update()
    {
        rotate();
    }
}
