/*
 * Extension method that converts a string to the requested case. Null or empty input, and any case
 * value it does not list, return the input unchanged.
 */
using System.Globalization;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Text;

public static class TextCase
{
    public static string ChangeTo(this string input_string, CaseChanges target_case)
    {
        if (string.IsNullOrEmpty(input_string))
        {
            return input_string;
        }
        switch (target_case)
        {
            case CaseChanges.Upper:
                return input_string.ToUpper();
            case CaseChanges.Lower:
                return input_string.ToLower();
            case CaseChanges.FirstLetterOfWordsCapitalised:
                // The string is lowercased first because ToTitleCase leaves all-uppercase words
                // untouched. With this step, "HELLO WORLD" becomes "Hello World".
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input_string.ToLower(CultureInfo.CurrentCulture));
            case CaseChanges.FirstLetterOfFirstWordCapitalised:
                // The first character is uppercased and the rest lowercased, so "hELLO World"
                // becomes "Hello world".
                return input_string.Substring(0, 1).ToUpper() + input_string.Substring(1).ToLower();
            case CaseChanges.UpperLowerSwap:
                return new string(input_string.Select(c => char.IsUpper(c) ? char.ToLower(c) : char.ToUpper(c)).ToArray());
        }
        return input_string;
    }
}
