// Stand-in for the Smart Localization runtime (LanguageManager, SmartCultureInfo), written from the
// game's calls. The game's language data is read from Resources: Localization/Cultures (the list
// of supported cultures) and Localization/Language.<code> (a flat JSON object of key -> text).
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;
	}

	public class LanguageManager : MonoBehaviour
	{
		const string DataFolder = "Localization/";
		const string DefaultLanguage = "en";

		static LanguageManager instance;

		List<SmartCultureInfo> cultures;
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public event ChangeLanguageEventHandler OnChangeLanguage;

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		// Found in the scene, or created on its own object that survives scene loads; it starts
		// with the default language.
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<LanguageManager>();
				if (instance == null)
				{
					var holder = new GameObject("LanguageManager");
					DontDestroyOnLoad(holder);
					instance = holder.AddComponent<LanguageManager>();
				}
				if (instance.CurrentlyLoadedCulture == null)
					instance.Load(instance.FindCulture(DefaultLanguage));
				return instance;
			}
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			if (cultures == null)
			{
				var asset = Resources.Load(DataFolder + "Cultures") as TextAsset;
				cultures = asset == null ? new List<SmartCultureInfo>()
					: JsonConvert.DeserializeObject<List<SmartCultureInfo>>(asset.text);
				if (asset == null)
					Debug.LogError("LanguageManager: no culture list in Resources/" + DataFolder);
			}
			return new List<SmartCultureInfo>(cultures);
		}

		// The culture of the device's UI language, when the game has that language; Chinese is told
		// apart as simplified (zh-CHS) or traditional (zh-CHT).
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			CultureInfo device = CultureInfo.CurrentUICulture;
			if (device == null || string.IsNullOrEmpty(device.Name))
				return null;
			string language = device.TwoLetterISOLanguageName;
			if (language == "zh")
				return FindCulture(Regex.IsMatch(device.Name, "Hant|TW|HK|MO|CHT") ? "zh-CHT" : "zh-CHS");
			return FindCulture(device.Name) ?? FindCulture(language);
		}

		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo culture = FindCulture(languageCode);
			if (culture == null)
			{
				Debug.LogError("LanguageManager: language not supported: " + languageCode);
				return;
			}
			Load(culture);
		}

		public string GetTextValue(string key)
		{
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : null;
		}

		public bool HasKey(string key)
		{
			return key != null && texts.ContainsKey(key);
		}

		SmartCultureInfo FindCulture(string languageCode)
		{
			return GetSupportedLanguages().Find(c => string.Equals(c.languageCode, languageCode, System.StringComparison.OrdinalIgnoreCase));
		}

		void Load(SmartCultureInfo culture)
		{
			if (culture == null)
				return;
			var asset = Resources.Load(DataFolder + "Language." + culture.languageCode) as TextAsset;
			if (asset == null)
			{
				Debug.LogError("LanguageManager: no language file for " + culture.languageCode);
				return;
			}
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
			CurrentlyLoadedCulture = culture;
			if (OnChangeLanguage != null)
				OnChangeLanguage(this);
		}
	}
}
