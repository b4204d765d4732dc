// Stand-in for UnityEngine.UI (InputField): written from the game's calls, not Unity's code.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Setting text (the typed console's "type NAME TEXT") keeps the characters that characterValidation
    // allows, cuts it to characterLimit and fires onValueChanged, as Unity does for a script's change.
    public class InputField : Selectable
    {
        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit;
        private OnChangeEvent m_OnValueChanged;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } set { m_OnValueChanged = value; } }

        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        private void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            // Unity validates only the first characterLimit characters, but this stub validates
            // all of them and then cuts the result: with limit 3 and Integer, "a1b2c3" gives "123"
            // here and "1" in Unity. This stub also keeps the newlines and tabs that Unity's
            // single-line field removes.
            m_Text = Filter(value ?? string.Empty, m_CharacterValidation, m_CharacterLimit);
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        internal static string Filter(string value, CharacterValidation validation, int limit)
        {
            string result = string.Empty;
            foreach (char ch in value.Replace("\0", string.Empty))
            {
                char c = Validate(result, ch, validation);
                if (c != '\0') result += c;
            }
            if (limit > 0 && result.Length > limit) result = result.Substring(0, limit);
            return result;
        }

        // The character as it is kept after the text so far, or '\0' when it is refused.
        internal static char Validate(string text, char ch, CharacterValidation validation)
        {
            int pos = text.Length;
            char last = pos > 0 ? text[pos - 1] : ' ';
            switch (validation)
            {
                case CharacterValidation.None:
                    return ch;
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9') return ch;
                    return ch == '-' && pos == 0 ? ch : '\0';
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    return ch == '.' && !text.Contains(".") ? ch : '\0';
                case CharacterValidation.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : '\0';
                case CharacterValidation.Name:
                    // A capital letter after an apostrophe is lowered in this stub, while Unity
                    // keeps it.
                    if (char.IsLetter(ch)) return last == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'') return last != ' ' && last != '\'' && !text.Contains("'") ? ch : '\0';
                    return ch == ' ' && last != ' ' && last != '\'' ? ch : '\0';
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    if (ch == '@') return text.IndexOf('@') == -1 ? ch : '\0';
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                    return ch == '.' && last != '.' ? ch : '\0';
            }
            return ch;
        }
    }
}
