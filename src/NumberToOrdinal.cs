/*
 * Turns a number into an ordinal string for a language code. English picks a suffix from the last
 * digits, Hungarian and German append a period, Russian and Portuguese append fixed suffixes, and
 * any other code returns plain digits.
 */
using UnityEngine;

public static class NumberToOrdinal
{
    public static string ToOrdinal(this long number, string languageCode = "en")
    {
        if (languageCode == "en") {
            return ToEnglishOrdinal(number);
        } else if (languageCode == "hu") {
            return ToHungarianOrdinal(number);
        } else if (languageCode == "ru") {
            return ToRussianOrdinal(number);
        } else if (languageCode == "pt") {
            return ToPortugeseOrdinal(number);
        } else if (languageCode == "de") {
            return ToHungarianOrdinal(number);
        } else {
            return number.ToString();
        }
        
    }

    public static string ToOrdinal(this int number, string languageCode = "en")
    {
        // Widens the int so both overloads share one language switch.
        return ToOrdinal((long) number, languageCode);
    }

    static string ToEnglishOrdinal(long number)
    {
        // Negative numbers skip the suffix and come back as plain digits.
        if (number < 0) return number.ToString();
        long lastActualDigit = number % 100;
        // Numbers ending in 11, 12 or 13 always take "th": 112 gives 112 % 100 = 12, so the result
        // is "112th", while 21 falls through to the switch and becomes "21st".
        if (10 < lastActualDigit && lastActualDigit < 14) return number + "th";
        long lastDigit = number % 10;
        switch (lastDigit)
        {
        case 1:
            return number + "st";
        case 2:
            return number + "nd";
        case 3:
            return number + "rd";
        default:
            return number + "th";
        }
    }
    static string ToHungarianOrdinal(long number)
    {
        return string.Format("{0}.",number);
    }
    static string ToRussianOrdinal(long number)
    {
        return string.Format("{0}-й",number);
    }
    static string ToPortugeseOrdinal(long number)
    {
        return string.Format("{0}ª", number);
    }
}
