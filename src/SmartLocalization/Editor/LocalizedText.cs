/*
 * Keeps a UI Text showing the localized value of localizedKey. Start applies the value once and
 * subscribes to language changes, and OnDestroy unsubscribes.
 */
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [UnityEngine.RequireComponent(typeof (Text))]
    public class LocalizedText : UnityEngine.MonoBehaviour
    {
        private Text textObject;
        public string localizedKey = "INSERT_KEY_HERE";

        private void Start()
        {
            textObject = GetComponent<Text>();

            LanguageManager languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(languageManager);
        }

        private void OnDestroy()
        {
            // Checking HasInstance first avoids going through Instance during teardown when no
            // manager exists.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }

        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            // The value is always read from LanguageManager.Instance, not from the manager passed
            // in.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }

}
