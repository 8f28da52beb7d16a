// Stand-in for the TextMeshPro package (headless, no rendering): text, input field, dropdown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// A text graphic (concrete here, so a scene can hold one directly).
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] protected SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] protected OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// Setting the text fires onValueChanged when it changes.
        public string text { get { return m_Text; } set { SetText(value, true); } }


        /// Stand-in only: a person selects the field, replaces its text and ends the edit
        /// (onSelect, onValueChanged if the text changed, onEndEdit). Nothing happens when the
        /// field is inactive or not interactable.
        public void SimulateTyping(string newText)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnSelect.Invoke(m_Text);
            text = newText;
            m_OnEndEdit.Invoke(m_Text);
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            [SerializeField] protected string m_Text;
            [SerializeField] protected Sprite m_Image;
            [SerializeField] protected Color m_Color = Color.white;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public OptionData(string text, Sprite image, Color color) { m_Text = text; m_Image = image; m_Color = color; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
            public Color color { get { return m_Color; } set { m_Color = value; } }
        }

        [SerializeField] protected List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] protected int m_Value;
        [SerializeField] protected DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// Clamped to the options; fires onValueChanged only on change.
        public int value { get { return m_Value; } set { Set(value, true); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }

        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

        private void Set(int input, bool sendCallback)
        {
            // With no options the clamp range is 0..0, so any value becomes 0 and fires the event
            // if the old value was not 0. TMP's dropdown, like Unity's, ignores the assignment in
            // play mode while the option list is empty.
            int newValue = Mathf.Clamp(input, 0, Mathf.Max(0, m_Options.Count - 1));
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }
    }
}
