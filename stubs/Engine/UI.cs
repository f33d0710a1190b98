// Stand-in for Unity UI (UnityEngine.UI) and UnityEngine.Events: the widgets' values only, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }

    public class Text : Graphic { public string text = string.Empty; }

    public class RawImage : Graphic { public Texture texture; }

    public class Image : Graphic { }

    public class InputField : Behaviour { public string text = string.Empty; }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
                    pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f),
                    disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
                };
            }
        }
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable { public bool isOn; }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Value;

        /// <summary>Setting a different value fires onValueChanged, as in Unity.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                // Nothing is clamped here, unlike Unity, which keeps the value within minValue and
                // maxValue (0 to 1 by default) before storing it and firing the event.
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
