// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, Scrollbar and InputField (engine UI): clicks and text through the EventSystem.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Like the engine, a Selectable takes pointer down/up/enter/exit itself (for its visual states), so
    // those do not bubble past it to its parents.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint }

        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Transition transition { get; set; } = Transition.ColorTint;

        public virtual bool IsInteractable() { return m_Interactable; }
        /// <summary>
        /// These handlers do nothing here; the engine's Selectable uses them to select the object
        /// on press and to move between its normal, highlighted and pressed looks.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.Own(ref m_OnClick, this); }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Any pointer button clicks here; the engine's Button and Toggle react only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>
    /// An empty shell: the engine's Scrollbar has value, size and onValueChanged, none of which
    /// exist here.
    /// </summary>
    public class Scrollbar : Selectable { }

    public class InputField : Selectable
    {
        [System.Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [System.Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] string m_Text = string.Empty;
        OnChangeEvent m_OnValueChanged;
        SubmitEvent m_OnEndEdit;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public bool isFocused { get { return false; } } // the host types whole strings; focus never lingers
        public OnChangeEvent onValueChanged { get { return UnityEventBase.Own(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return UnityEventBase.Own(ref m_OnEndEdit, this); } set { m_OnEndEdit = value; } }

        // Like the engine, setting text shows it in the label and raises onValueChanged when it changed.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        // Host hook: the player types `text` into the field and leaves it.
        public void SimulateTyping(string text)
        {
            this.text = text;
            onEndEdit.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }
    }
}
