/*
 * Works out whether the device language is traditional or simplified Chinese by substring
 * matching. GetChineseLanguageType asks GetCurrentLanguage for the string and returns Unknown when
 * nothing matches.
 */
using System.Runtime.InteropServices;
using System;

internal class LanguageChecker
{
    public enum ChineseLanguageType
    {
        Unknown,
        Traditional,
        Simplified,
    }

	[DllImport("__Internal")]
    private extern static string _getCurrentLanguage();

    public static string GetCurrentLanguage()
    {
        return "";
    }

    public static ChineseLanguageType GetChineseLanguageType()
    {
        string lang = GetCurrentLanguage();

        if (lang == null)
        {
            return ChineseLanguageType.Unknown;
        }

        // Script subtags decide the answer before any region check runs. Contains is ordinal and
        // case-sensitive, so "zh-hant" matches neither script nor region and ends as Unknown.
        if (lang.Contains("Hant"))
        {
            return ChineseLanguageType.Traditional;
        }
        else if (lang.Contains("Hans"))
        {
            return ChineseLanguageType.Simplified;
        }

        // Region codes matter only when no script subtag matched. For example, "zh-TW" gives
        // Traditional, "zh-CN" gives Simplified, and "zh-SG" falls through to Unknown.
        if (lang.Contains("zh-HK") ||
            lang.Contains("zh-TW") ||
            lang.Contains("zh-MO"))
        {
            return ChineseLanguageType.Traditional;
        }
        else if (lang.Contains("zh-CN"))
        {
            return ChineseLanguageType.Simplified;
        }

        return ChineseLanguageType.Unknown;
    }
}
