using UnityEngine;

public class randomTexture : MonoBehaviour
{

    public Sprite[] textures;

    private Sprite texture;

    // Start is called before the first frame update
    void Start()
    {
        // The integer Range excludes textures.Length, so every index is valid. An empty array
        // throws here.
        texture = textures[UnityEngine.Random.Range(0, textures.Length)];
        GetComponent<SpriteRenderer>().sprite = texture;
    }

    void Update()
    {
        
    }
}
