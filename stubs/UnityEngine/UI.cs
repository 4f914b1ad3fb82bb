// Stand-in for UnityEngine.Events and UnityEngine.UI: events with runtime listeners, and the UI
// controls with their state. Nothing is drawn; clicks and choices come from the host.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
            pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
            disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
            colorMultiplier = 1,
            fadeDuration = 0.1f
        };

        public override string ToString() => "normal " + normalColor + " highlighted " + highlightedColor;
    }

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color colorValue = Color.white;

        public Color color { get => colorValue; set => colorValue = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string textValue = "";

        public string text { get => textValue; set => textValue = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] float fillAmountValue = 1;

        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool interactableValue = true;
        [SerializeField] ColorBlock colorBlock = ColorBlock.defaultColorBlock;

        public bool interactable { get => interactableValue; set => interactableValue = value; }
        public ColorBlock colors { get => colorBlock; set => colorBlock = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool isOnValue;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Raises onValueChanged when the value changes, as a click does.</summary>
        public bool isOn
        {
            get => isOnValue;
            set { if (isOnValue != value) { isOnValue = value; onValueChanged.Invoke(value); } }
        }

        public void SetIsOnWithoutNotify(bool value) => isOnValue = value;
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
            public override string ToString() => text;
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int valueIndex;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => valueIndex;
            set
            {
                int clamped = Mathf.Max(0, Mathf.Min(value, options.Count - 1));
                if (clamped != valueIndex) { valueIndex = clamped; onValueChanged.Invoke(clamped); }
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string textValue = "";

        /// <summary>
        /// Setting text raises no event here. Unity's InputField raises onValueChanged when text is
        /// set, and this stub has no such event.
        /// </summary>
        public string text { get => textValue; set => textValue = value ?? ""; }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }
}
