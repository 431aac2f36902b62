// Stand-in for Unity's uGUI (UnityEngine.UI widgets) and UnityEngine.EventSystems: data only, nothing is drawn and no
// UI ray casting happens, so the pointer is never over a UI element.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Button : Behaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }

    public class Toggle : Behaviour
    {
        public bool isOn { get; set; }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem e in Object.FindObjectsOfType(typeof(EventSystem)))
                    if (e != null && e.enabled && e.gameObject.activeInHierarchy) return e;
                return null;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object here, while Unity's version also sends deselect and select events
        /// to the old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
