/*
 * Holds a CanvasScaler reference and has an empty Start, so it does nothing at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class saneEditorUI : MonoBehaviour
{
    public CanvasScaler scaler;

    void Start()
    {
        
    }
}
