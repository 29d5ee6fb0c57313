/*
 * Maps language codes to fonts through an inspector-set list. The first matching entry wins, and
 * defaultFont is returned when none matches.
 */
using UnityEngine;

public class FontManager : MonoBehaviour
{
	[System.Serializable]
	public class FontEntry
	{
		public string languageCode;
		public Font font;
	}

	public FontEntry[] fonts;
	public Font defaultFont;

	static FontManager instance;
	public static FontManager Instance
	{
		get
		{
			// Lookup order is the cached instance, then one found in the scene, then a copy made
			// from the "Font Manager" resource. ReferenceEquals skips Unity's null override, so a
			// destroyed cached instance is still returned.
			if(object.ReferenceEquals(instance, null))
			{
				instance = GameObject.FindObjectOfType<FontManager>();
				
				if(object.ReferenceEquals(instance, null))
				{
					var original = Resources.Load<FontManager>("Font Manager");
					instance = Instantiate(original);
				}
			}
			return instance;
		}
	}

	public Font GetFont(string languageCode)
	{
		for (int i = 0; i < fonts.Length; i++) {
			if(fonts[i].languageCode == languageCode)
				return fonts[i].font;
		}
		return defaultFont;
	}

}
