using UnityEngine;

public class hasPower : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Visible only when the save slot holds at least one powerup.
        if(GameData.instance.save.slot.powerups > 0)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }
}
