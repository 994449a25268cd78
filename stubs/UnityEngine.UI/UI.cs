// Stand-in for Unity's UnityEngine.UI components the game uses: Graphic, Text, Image, Selectable, Button,
// Toggle, Slider, ScrollRect. Nothing is drawn; the host reads text, colours and states to show the screen and presses
// buttons and toggles through OnPointerClick (or onClick.Invoke after checking IsInteractable).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = new Color(1f, 1f, 1f, 1f);

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Math.Clamp(value, 0f, 1f); }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Unity's editor fills the target graphic from the same GameObject when the component is added.
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set => m_TargetGraphic = value;
        }

        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        public bool IsActive() => enabled && gameObject.activeInHierarchy;

        // Interactable only if this one is and no enabled CanvasGroup above it forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The eventData is ignored, so any pointer button presses the button, unlike Unity,
            // which returns unless the left button clicked.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get => m_IsOn; set => Set(value); }

        private void Set(bool value)
        {
            // Only the value and the event change here, whereas Unity's Toggle also fades its
            // checkmark graphic and notifies its ToggleGroup.
            if (m_IsOn == value) return;
            m_IsOn = value;
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public virtual float value { get => m_WholeNumbers ? MathF.Round(m_Value) : m_Value; set => Set(value); }

        /// <summary>
        /// Only the stored value and the event change here, whereas Unity's Slider also moves its
        /// fill and handle rects to match.
        /// </summary>
        private void Set(float input)
        {
            float v = Math.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = MathF.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    // No layout runs here: the scroll position is kept as the normalized value (0..1 on each axis).
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        private Vector2 m_NormalizedPosition;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }

        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set => m_NormalizedPosition = new Vector2(Math.Clamp(value.x, 0f, 1f), Math.Clamp(value.y, 0f, 1f));
        }
    }
}
