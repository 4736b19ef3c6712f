/*
 * Describes a script's extra upper-case letters, lower-case letters and punctuation, and turns
 * character-filter flags into the string of those extra characters that the flags allow.
 * ExtendedCharacterSets supplies the Maori set.
 */
using System.Text;

using PriraTor.Recognition.SmartZone.Text;

namespace PriraTor.Recognition.SmartZone.Ocr;

internal class ExtendedCharacterSet
{
    public required string UpperCase { get; init; }
    public required string LowerCase { get; init; }
    public required string Punctuation { get; init; }

    public string AllAlphas => UpperCase + LowerCase;
    public string All => UpperCase + LowerCase + Punctuation;

    /// <summary>
    /// AllCharacters returns every character at once. Otherwise each matching flag appends its own
    /// part, so AllAlphas together with AlphaNumeric appends the letters twice. Flags that have no
    /// part here, such as Digits, add nothing. For example, Lowercase | Punctuation on the Maori
    /// set gives "āēīōū¯".
    /// </summary>
    public string ApplyFilter(SmartZoneCharacterFilters character_filters)
    {
        if (character_filters.HasFlag(SmartZoneCharacterFilters.AllCharacters))
        {
            return All;
        }

        StringBuilder allowed = new();
        if (character_filters.HasFlag(SmartZoneCharacterFilters.AllAlphas))
        {
            allowed.Append(AllAlphas);
        }
        if (character_filters.HasFlag(SmartZoneCharacterFilters.AlphaNumeric))
        {
            allowed.Append(AllAlphas);
        }
        if (character_filters.HasFlag(SmartZoneCharacterFilters.Lowercase))
        {
            allowed.Append(LowerCase);
        }
        if (character_filters.HasFlag(SmartZoneCharacterFilters.Punctuation))
        {
            allowed.Append(Punctuation);
        }
        if (character_filters.HasFlag(SmartZoneCharacterFilters.Uppercase))
        {
            allowed.Append(UpperCase);
        }
        return allowed.ToString();
    }
}

internal static class ExtendedCharacterSets
{
    public static ExtendedCharacterSet Maori { get; } = new()
    {
        UpperCase = "ĀĒĪŌŪ",
        LowerCase = "āēīōū",
        Punctuation = "¯",
    };
}
