using UnityEngine;
using UnityEngine.UI;
public class betaName : MonoBehaviour
{
    bool done;
    // Use this for initialization
    Text txt;

    void Start()
    {
        txt = GetComponent<Text>();
    }
    // Update is called once per frame
    void Update()
    {
        // Waits until LevelSettings exists, then writes the id once.
        if (!done && LevelSettings.instance != null)
        {
            done = true;
            txt.text = LevelSettings.instance.getId();
        }
    }
}
