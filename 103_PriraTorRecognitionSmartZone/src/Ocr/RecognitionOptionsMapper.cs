/*
 * Converts general OCR recognition options into SmartZone OCR options. The area is copied, the
 * character-set flags become SmartZone filter flags, and the semicolon-separated language string
 * becomes a list of names. Space detection, multiple text lines and the default field type are
 * always set to the same fixed values.
 */
using PriraTor.Configuration.Models;
using PriraTor.Ocr;

using PriraTor.Recognition.SmartZone.Text;

namespace PriraTor.Recognition.SmartZone.Ocr;

internal static class RecognitionOptionsMapper
{
    public static SmartZoneOcrOptions Map(OcrRecognitionOptions options)
    {
        SmartZoneOcrOptions cfg = new()
        {
            Area = options.Area,
            CharacterFilters = MapCharacterFilter(options.CharacterSets),
            DetectSpaces = true,
            LanguageNames = SplitAndRemoveEmptyNames(options.CharacterSetLanguage),
            MultipleTextLines = true,
            RecognitionFieldType = SmartZoneFieldTypes.Default,
        };
        return cfg;
    }

    /// <summary>
    /// Nothing and AsciiFull are tested by equality first, so they apply only when they are the
    /// exact value. Any other value is built up flag by flag, and overlapping results merge. For
    /// example, Digits | DigitsAndIC gives Digits | CurrencySymbols.
    /// </summary>
    private static SmartZoneCharacterFilters MapCharacterFilter(OcrCharacterSets character_set)
    {
        if (character_set == OcrCharacterSets.Nothing)
            return SmartZoneCharacterFilters.None;
        if (character_set == OcrCharacterSets.AsciiFull)
            return SmartZoneCharacterFilters.AllCharacters;

        var filters = SmartZoneCharacterFilters.None;
        if (character_set.HasFlag(OcrCharacterSets.InitialCapitals))
            filters |= SmartZoneCharacterFilters.AllAlphas;
        if (character_set.HasFlag(OcrCharacterSets.Digits))
            filters |= SmartZoneCharacterFilters.Digits;
        if (character_set.HasFlag(OcrCharacterSets.Lowercase))
            filters |= SmartZoneCharacterFilters.Lowercase;
        if (character_set.HasFlag(OcrCharacterSets.Maths))
            filters |= SmartZoneCharacterFilters.ArithmeticSymbols | SmartZoneCharacterFilters.CurrencySymbols;
        if (character_set.HasFlag(OcrCharacterSets.DigitsAndIC))
            filters |= SmartZoneCharacterFilters.CurrencySymbols | SmartZoneCharacterFilters.Digits;
        if (character_set.HasFlag(OcrCharacterSets.Punctuation))
            filters |= SmartZoneCharacterFilters.Punctuation;
        if (character_set.HasFlag(OcrCharacterSets.Uppercase))
            filters |= SmartZoneCharacterFilters.Uppercase;

        return filters;
    }

    /// <summary>
    /// A null string gives an empty list, and empty entries are dropped, so "eng;;fra;" gives
    /// ["eng", "fra"].
    /// </summary>
    private static IReadOnlyList<string> SplitAndRemoveEmptyNames(string? language_names)
        => language_names?.Split(';', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
}
