/*
 * Shows or hides its GameObject on Start from the saved quality option, shown when it equals 1.
 * ForceMobile shows it whatever the quality.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class isHighQuality : MonoBehaviour
{
    public bool ForceMobile = false;
    public bool ForceDestkop = false;
    public bool disableMobile = false;

    void Start()
    {
        if (ForceMobile)
        {
            
            gameObject.SetActive(true);
        }
        else if (GameData.instance.save.options.quality == 1)
        {
            
            gameObject.SetActive(true);
        }
        else
        {
            
            gameObject.SetActive(false);
        }

        // When ForceDestkop is set, this second check decides last: the object shows only for
        // quality 1 with disableMobile off, overriding ForceMobile.
        if (ForceDestkop)
        {
            
            if (GameData.instance.save.options.quality == 1 && !disableMobile)
            {
                
                gameObject.SetActive(true);
            }
            else
            {
                
                gameObject.SetActive(false);
            }
        }
    }
}
