// Stand-in for the game engine's UI types (UnityEngine.UI) and TextMesh Pro's text (TMPro): plain in-memory objects, no rendering.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new();
    }

    public class Toggle : Selectable
    {
        public Graphic graphic;
        bool on;

        public UnityEvent<bool> onValueChanged { get; set; } = new();

        // Setting a new value tells the listeners.
        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    // Unlike Unity's Toggle, changing the value does not show or hide the graphic;
                    // only the listeners are told.
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport,
        }

        public float verticalNormalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; }
    }
}
