/*
 * Fills the object's height with copies of its sprite stacked downward as children, then hides the
 * original renderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatSpriteBoundary : MonoBehaviour {
		SpriteRenderer sprite;
    // Use this for initialization
    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        // Dividing the world bounds by localScale gives the sprite's unscaled size, which is used
        // as the step between tiles.
        Vector2 spriteSize = new Vector2(sprite.bounds.size.x / transform.localScale.x, sprite.bounds.size.y / transform.localScale.y);

        //Create a child object that does nothing but contain a SpriteRenderer
        GameObject child = new GameObject();
        SpriteRenderer childSprite = child.AddComponent<SpriteRenderer>();
        child.transform.position = transform.position;
        childSprite.sprite = sprite.sprite;

				// The number of copies comes from the rounded world height: a height of 4 puts
				// copies 1, 2 and 3 steps below, plus the template at offset 0.
				for (int i = 1, l = (int)Mathf.Round(sprite.bounds.size.y); i < l; i++){
					GameObject childY = Instantiate(child);
					childY.transform.position = transform.position - new Vector3(0f, spriteSize.y, 0f) * i;
					childY.transform.parent = transform;
				}
				child.transform.parent = transform;

        sprite.enabled = false;
    }

}
