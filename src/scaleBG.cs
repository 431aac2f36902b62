/*
 * Each frame, scales the sprite uniformly so its width matches the visible world width of the
 * orthographic main camera.
 */
using UnityEngine;

public class scaleBG : MonoBehaviour
{
    SpriteRenderer rendo;
    Sprite bg;

    void Start()
    {
        rendo = GetComponent<SpriteRenderer>();
        setSize();
    }

    void setSize()
    {
        // Objects without a Renderer are left unscaled.
        if (GetComponent<Renderer>() == null)
        {
            return;
        }

        float worldScreenHeight = Camera.main.orthographicSize * 2;
        // Example: orthographic size 5 gives a height of 10 units; at 1920×1080 the width is
        // 17.78, so a sprite 8.89 wide gets scale 2.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        float scale = worldScreenWidth / rendo.sprite.bounds.size.x;
        transform.localScale = new Vector3(scale, scale, 1);
    }

    void Update()
    {
        setSize();
    }
}
