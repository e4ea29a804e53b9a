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
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Type type;
        public Sprite sprite { get; set; }
        float _fill = 1f;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public virtual bool IsInteractable() => interactable;
        public virtual void Select() { var es = EventSystem.current; if (es != null) es.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    // isOn changes fire onValueChanged; in a group, a toggle turned on turns the others off, and the
    // last one on stays on unless the group allows switching off.
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        ToggleGroup _group;
        public ToggleGroup group { get => _group; set { _group = value; if (value != null && _isOn && IsActive()) value.NotifyToggleOn(this); } }
        public bool isOn { get => _isOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value) return;
            _isOn = value;
            if (group != null && IsActive())
            {
                if (_isOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
                {
                    _isOn = true;
                    group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(_isOn);
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        protected override void OnEnable() { if (group != null && _isOn) group.NotifyToggleOn(this); }
    }

    // Members are the active, enabled toggles whose `group` is this one (found, not registered).
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        List<Toggle> Members()
        {
            var list = new List<Toggle>();
            foreach (var t in FindObjectsOfType<Toggle>()) if (t.group == this && t.IsActive()) list.Add(t);
            return list;
        }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in Members()) if (t != toggle) t.Set(false, sendCallback);
        }
        public bool AnyTogglesOn() => Members().Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => Members().FindAll(t => t.isOn);
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            try { foreach (var t in Members()) t.Set(false, sendCallback); } finally { allowSwitchOff = old; }
        }
    }

    // Typing is the host setting `text`; ending the edit (DeactivateInputField) fires onEndEdit.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public bool isFocused { get; private set; }
        string _text = "";
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (value == _text) return;
                _text = value;
                onValueChanged.Invoke(_text);
            }
        }
        public void ActivateInputField() { if (IsActive() && IsInteractable()) { Select(); isFocused = true; } }
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(_text); }
        protected override void OnDisable() => DeactivateInputField();
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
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
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float _value;
        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp01(value);
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(_value);
            }
        }
    }
}
