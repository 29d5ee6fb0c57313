/*
 * Keeps the sibling Text's font in step with the current language by asking FontManager on Start
 * and again on each language change. On destroy it unsubscribes only if the language manager still
 * has an instance.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizedFont : MonoBehaviour {

	private Text textObject;

	void Start()
	{
		textObject = GetComponent<Text>();

		var languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		OnChangeLanguage(languageManager);
	}

	void OnDestroy()
	{
		if(LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	void OnChangeLanguage(LanguageManager languageManager)
	{
		var font = FontManager.Instance.GetFont(languageManager.CurrentlyLoadedCulture.languageCode);

		if(textObject != null)
		{
			textObject.font = font;
		}
	}
}
