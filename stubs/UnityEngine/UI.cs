// Stand-in for Unity's UI: Image, Text, Button, Toggle and a horizontal ScrollRect. Nothing is
// drawn; the host prints what they hold.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Scrollbar : MonoBehaviour
    {
    }

    /// <summary>Drags move content sideways; the normalized position runs from 0 (content at x 0)
    /// to 1 (content moved left by its overhang past the view).</summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;

        Vector2 dragStart;
        Vector3 contentStart;

        float Overhang { get { return content.rect.width - ((RectTransform)transform).rect.width; } }

        public float horizontalNormalizedPosition
        {
            get { return Overhang <= 0 ? 0 : -content.localPosition.x / Overhang; }
            set { content.localPosition = new Vector3(-value * Overhang, content.localPosition.y, content.localPosition.z); }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStart = eventData.position;
            contentStart = content.localPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (horizontal) content.localPosition = contentStart + new Vector3(eventData.position.x - dragStart.x, 0, 0);
        }
    }
}
