// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the
// graphics the game colours and sizes (Image, Text, Shadow), ScrollRect, and the pointer events the
// start sends. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;

        public void SetNativeSize()
        {
            if (sprite) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        /// <summary>
        /// Height is the count of newline-split lines times this fixed size and 1.2, with no
        /// wrapping or font measuring as in Unity.
        /// </summary>
        private const int fontSize = 28;

        /// <summary>The height its lines take at the font's size.</summary>
        public float preferredHeight => (text ?? string.Empty).Split('\n').Length * fontSize * 1.2f;
    }

    public class Shadow : UIBehaviour { }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        private Vector2 lastPosition;

        /// <summary>Reports a moved content each frame, as the scroll view does.</summary>
        private void Update()
        {
            // Only moves of the content are reported; dragging and scrolling are not simulated.
            if (content == null || content.anchoredPosition == lastPosition) return;
            lastPosition = content.anchoredPosition;
            onValueChanged.Invoke(lastPosition);
        }
    }
}
