// Stand-in for the game engine's UI API (UnityEngine.UI, UnityEngine.Events, RectTransform and
// CanvasGroup): elements keep the values the scripts set; a button's lists are fired by the host's tap.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(offsetMin.x, offsetMin.y, sizeDelta.x, sizeDelta.y);
        internal void CopyFrom(RectTransform other)
        {
            offsetMin = other.offsetMin; offsetMax = other.offsetMax;
            anchoredPosition = other.anchoredPosition; sizeDelta = other.sizeDelta;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    /// <summary>Its click list, and the pointer-down and pointer-up lists an event trigger on it would hold.</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public UnityEvent onPointerDown = new UnityEvent(), onPointerUp = new UnityEvent();
    }
}
