// Stand-in for the Unity engine (headless, no rendering): UnityEngine.UI widgets.
// Selectable, Button, Toggle, ToggleGroup and Slider with their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] protected bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] protected ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// A click invokes onClick when the button is active, enabled and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] protected bool m_IsOn;
        [SerializeField] protected ToggleGroup m_Group;
        [SerializeField] protected ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        /// Setting the group registers this toggle with it; if this toggle is on, the others of
        /// the group are turned off.
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group == null) return;
                m_Group.RegisterToggle(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        // A toggle whose group was set without the property (a copy, a scene value) joins it here.
        private void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }

        /// A click flips isOn when the toggle is active, enabled and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            // A group that may not be empty keeps its last toggle on: no change, no event.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
                return;
            m_IsOn = value;
            if (value && m_Group != null)
                m_Group.NotifyToggleOn(this, sendCallback);
            if (sendCallback)
                m_OnValueChanged.Invoke(m_IsOn);
        }
    }

    /// Keeps at most one of its toggles on (exactly one when allowSwitchOff is false and any is on).
    /// Members are the toggles whose group is this one, active or not.
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] protected bool m_AllowSwitchOff = false;
        [NonSerialized] protected List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle)
        {
            if (m_Toggles == null) m_Toggles = new List<Toggle>();
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) { if (m_Toggles != null) m_Toggles.Remove(toggle); }

        /// Turns every other member off (each fires its own change event when sendCallback is true).
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in Members())
            {
                if (other == toggle) continue;
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }


        internal bool AnyOtherToggleOn(Toggle toggle) { return Members().Exists(t => t != toggle && t.isOn); }

        // The live members: destroyed toggles and toggles moved to another group drop out.
        private List<Toggle> Members()
        {
            if (m_Toggles == null) m_Toggles = new List<Toggle>();
            m_Toggles.RemoveAll(t => t == null || t.group != this);
            return new List<Toggle>(m_Toggles);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] protected float m_MinValue = 0f;
        [SerializeField] protected float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] protected SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// Changing a limit clamps the value again (firing onValueChanged if it moves).
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }

        /// Clamped to [minValue, maxValue]; fires onValueChanged only on change.
        public float value { get { return m_Value; } set { Set(value, true); } }

        public void SetValueWithoutNotify(float input) { Set(input, false); }

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }
    }
}
