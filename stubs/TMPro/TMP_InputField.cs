// Stand-in for TMPro (TextMesh Pro input field): written from the game's calls, not Unity's code.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    // Setting text keeps the characters that characterValidation allows, cuts it to characterLimit and
    // fires onValueChanged, as TextMesh Pro does for a script's change.
    public class TMP_InputField : Selectable
    {
        public enum CharacterValidation
        {
            None,
            Digit
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] protected int m_CharacterLimit;
        private OnChangeEvent m_OnValueChanged;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        private void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            value = value ?? string.Empty;
            if (m_CharacterValidation == CharacterValidation.Digit)
            {
                string digits = string.Empty;
                foreach (char ch in value) if (ch >= '0' && ch <= '9') digits += ch;
                m_Text = InputField.Filter(digits, InputField.CharacterValidation.None, m_CharacterLimit);
            }
            else
            {
                InputField.CharacterValidation validation;
                Enum.TryParse(m_CharacterValidation.ToString(), out validation);
                m_Text = InputField.Filter(value, validation, m_CharacterLimit);
            }
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }
    }
}
