/*
 * Shows the portrait for the latest world on the bed renderer and hides the object when
 * latestWorld is negative; portraits needs an entry for every world index returned.
 */
using UnityEngine;

public class CurrentBed : MonoBehaviour
{
    public SpriteRenderer bed;
    public Sprite[] portraits;

    // Use this for initialization
    void Start()
    {
        int worldNumber = GameData.instance.latestWorld();

        if (worldNumber < 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            bed.sprite = portraits[worldNumber];
        }
    }
}
