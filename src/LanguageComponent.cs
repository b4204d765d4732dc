/*
 * Styles the TextMeshProUGUI on its own object for a language: it picks a font size from a table
 * by language and records which language's font to use. Both use the language saved in prefs when
 * none is passed.
 */
using UnityEngine;
using TMPro;

namespace EllaLor
{
    // Dresses the text beside it for a language (the player's language unless one is given).
    public class LanguageComponent : MonoBehaviour
    {
        [Header("Font size for each LanguageType, in the enum's order")]
        public float[] fontSizes;

        [Header("Language whose font the text uses")]
        public LanguageType fontType;

        public void UpdateFontSize(LanguageType? languageType = null)
        {
            // A language whose value is past the end of fontSizes leaves the size as it is.
            int index = (int)(languageType ?? LanguageManager.Instance.GetLanguageTypeFromPref());
            if (fontSizes != null && index < fontSizes.Length)
            {
                GetComponent<TextMeshProUGUI>().fontSize = fontSizes[index];
            }
        }

        public void UpdateFontType(LanguageType? languageType = null)
        {
            fontType = languageType ?? LanguageManager.Instance.GetLanguageTypeFromPref();
        }
    }
}
