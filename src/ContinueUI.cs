/*
 * Shows a continue panel with a saved screenshot for the current level, or hides itself when the
 * current level id is "0"; openLevel opens that level's panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueUI : MonoBehaviour
{
    public Image img;

    /// <summary>
    /// Returns null when the file is missing.
    /// </summary>
    public static Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        if (System.IO.File.Exists(filePath))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2, TextureFormat.BGRA32, false);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }
        return tex;
    }

    public void openLevel()
    {
        goToScene.instance.OpenPanel(GameData.instance.getCurrentLevelName());
    }

    // Use this for initialization
    void Start()
    {
        if (GameData.instance.getCurrentLevelId() == "0")
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Reads the screenshot saved as save0.png under persistentDataPath; if it is missing,
            // the image keeps its current sprite and only a log line is written.
            Texture2D tex = LoadPNG(Application.persistentDataPath + "/save0.png");

            if (tex != null)
            {
                // The sprite covers the whole texture, with its pivot at the center.
                Sprite newSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                img.sprite = newSprite;
            }
            else
            {
                Debug.Log ("no texture");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
