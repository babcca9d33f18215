// Stand-in for Unity: UI graphics, text and the selectables (Button, Slider, Toggle) with their change events; pointer handler interfaces.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color graphicColor = new Color(1f, 1f, 1f, 1f);

        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }

        // The alpha of the last CrossFadeAlpha call.
        public float crossFadeAlpha { get; private set; } = 1f;

        // Plain: no tween; the target alpha is applied to color at once.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Unity tweens the CanvasRenderer's alpha over the duration and leaves color
            // unchanged; here color itself takes the alpha.
            crossFadeAlpha = alpha;
            Color c = color;
            c.a = alpha;
            color = c;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string content = "";
        [SerializeField] private int size = 14;

        public virtual string text { get { return content; } set { content = value; } }
        public int fontSize { get { return size; } set { size = value; } }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool isInteractable = true;

        public bool interactable { get { return isInteractable; } set { isInteractable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent clicked = new ButtonClickedEvent();

        /// <summary>
        /// Nothing here calls onClick on a pointer click, and interactable is never checked.
        /// Unity's Button fires onClick on a click only while it is active and interactable, so
        /// here callers must Invoke it directly.
        /// </summary>
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float min;
        [SerializeField] private float max = 1f;
        [SerializeField] private bool whole;
        [SerializeField] private float current;
        [SerializeField] private SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged { get { return changed; } set { changed = value; } }
        public float minValue { get { return min; } set { min = value; Set(current, true); } }
        public float maxValue { get { return max; } set { max = value; Set(current, true); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current, true); } }

        // Clamped to the range, rounded for whole numbers; onValueChanged only when it changes.
        public virtual float value { get { return current; } set { Set(value, true); } }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool notify)
        {
            float next = Math.Clamp(input, Math.Min(min, max), Math.Max(min, max));
            if (whole)
            {
                next = (float)Math.Round(next);
            }
            if (next == current)
            {
                return;
            }
            current = next;
            if (notify)
            {
                changed.Invoke(current);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool on = true;
        [SerializeField] private ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return changed; } set { changed = value; } }

        // onValueChanged only when it changes.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    changed.Invoke(on);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            on = value;
        }
    }

    public class ScrollRect : Behaviour
    {
        [SerializeField] private float vertical = 1f;

        /// <summary>
        /// This only stores the clamped number; Unity's setter also moves the content to that
        /// scroll position.
        /// </summary>
        public float verticalNormalizedPosition { get { return vertical; } set { vertical = Math.Clamp(value, 0f, 1f); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
