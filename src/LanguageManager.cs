/*
 * Loads a key-to-text translation table from a JSON resource for the language saved in PlayerPrefs
 * when its object wakes, and answers lookups by key. The manager keeps itself alive across scene
 * loads and is reached through a static Instance. English is used when nothing is saved and when
 * the saved string does not parse as a LanguageType. A language with no resource file falls back
 * to the English JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace EllaLor
{
    public class LanguageManager : MonoBehaviour
    {
        public static LanguageManager Instance;

        private const string prefLanguage = "language";

        // key -> text of the language of the prefs, read from Resources/language/<LanguageType>.json
        private Dictionary<string, string> translateDictionary;

        private void Awake()
        {
            // Each Awake overwrites Instance, so the last manager to wake is the one other code
            // reaches.
            Instance = this;
            DontDestroyOnLoad(gameObject);

            LoadLanguage(GetLanguageTypeFromPref());
        }

        public LanguageType GetLanguageTypeFromPref()
        {
            LanguageType type;
            if (Enum.TryParse(PlayerPrefs.GetString(prefLanguage, LanguageType.english.ToString()), out type))
            {
                return type;
            }
            return LanguageType.english;
        }

        private void LoadLanguage(LanguageType type)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("language/" + type.ToString());
            if (textAsset == null)
            {
                // only English strings ship with the game
                textAsset = Resources.Load<TextAsset>("language/" + LanguageType.english.ToString());
            }
            translateDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(textAsset.text);
        }

        // The key itself when the language has no string for it.
        public string GetTranslate(string key)
        {
            string text;
            if (translateDictionary.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}
