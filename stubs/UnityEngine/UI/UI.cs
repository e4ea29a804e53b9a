// Stand-in for Unity's UnityEngine.UI components and Canvas: data holders with working events,
// nothing drawn. Clicks arrive through ExecuteEvents (IPointerClickHandler).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float scaleFactor = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public Type type;
        public Sprite sprite { get; set; }
        float _fill = 1f;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable;
        /// <summary>
        /// Does nothing here; Unity makes this the EventSystem's selected object.
        /// </summary>
        public void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            // Which pointer button clicked is ignored; Unity's Button responds only to the left
            // button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    // isOn changes fire onValueChanged; in a group, a toggle turned on turns the others off, and the
    // last one on stays on.
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        public ToggleGroup group;
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // This acts as a Unity group with allowSwitchOff false; the stub's ToggleGroup has
                // no such option.
                if (group != null && IsActive() && (_isOn || !group.AnyTogglesOn()))
                {
                    _isOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button toggles here; Unity's Toggle reacts only to the left button.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
        protected override void OnEnable() { if (group != null && _isOn) group.NotifyToggleOn(this); }
    }

    // Members are the active, enabled toggles whose `group` is this one (found, not registered).
    public class ToggleGroup : UIBehaviour
    {
        List<Toggle> Members()
        {
            var list = new List<Toggle>();
            foreach (var t in FindObjectsOfType<Toggle>()) if (t.group == this && t.IsActive()) list.Add(t);
            return list;
        }
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Members()) if (t != toggle) t.isOn = false;
        }
        internal bool AnyTogglesOn() => Members().Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => Members().FindAll(t => t.isOn);
    }

    // Typing is the host setting `text`; ending the edit (DeactivateInputField) fires onEndEdit.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        bool focused;
        string _text = "";
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (value == _text) return;
                _text = value;
                onValueChanged.Invoke(_text);
            }
        }
        public void ActivateInputField() { if (IsActive() && IsInteractable()) { Select(); focused = true; } }
        public void DeactivateInputField() { if (!focused) return; focused = false; onEndEdit.Invoke(_text); }
        protected override void OnDisable() => DeactivateInputField();
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int _value;
        public int value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(_value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        /// <summary>
        /// Unity's Scrollbar also invokes onValueChanged when the value changes; this stub has no
        /// event.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }
}
