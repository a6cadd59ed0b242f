// Stand-in for Unity's UI package (UnityEngine.UI): Image, Button, Slider, RectOffset and
// LayoutGroup, whose Calculate and Set methods the host's layout pass calls each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() { foreach (var call in calls.ToArray()) call(); }
        }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>A new value calls onValueChanged.</summary>
        public float value
        {
            get => current;
            // No clamp to a minimum or maximum is applied here, while Unity's Slider clamps to
            // minValue..maxValue, which is 0..1 by default.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent
        {
            readonly List<Action<float>> calls = new List<Action<float>>();
            public void AddListener(Action<float> call) => calls.Add(call);
            public void Invoke(float value) { foreach (var call in calls.ToArray()) call(value); }
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        protected readonly List<RectTransform> rectChildren = new List<RectTransform>();
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Collects the active children, the ones that the layout places.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i) is RectTransform child && child.gameObject.activeSelf)
                    rectChildren.Add(child);
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>Places the child pos from the top-left corner along the axis (0 x, 1 y), size long.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (axis == 0)
            {
                rect.anchoredPosition = new Vector2(pos, rect.anchoredPosition.y);
                rect.sizeDelta = new Vector2(size, rect.sizeDelta.y);
            }
            else
            {
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -pos);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, size);
            }
        }
    }
}
