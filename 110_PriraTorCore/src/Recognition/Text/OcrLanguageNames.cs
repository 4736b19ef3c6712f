/*
 * Holds fixed lists of language and dictionary names for the OCR and zone engines, plus a helper
 * that guarantees the language list is never empty.
 */
namespace PriraTor.Core.Recognition.Text;

public static class OcrLanguageNames
{
    public const string ENGLISH = "English";

    public static IEnumerable<string> OcrLanguagesOrDefault(IEnumerable<string> languages)
    {
        // Null and empty names are dropped: {"", "French"} gives {"French"}, and {null, ""} leaves
        // nothing, so English is added. A null sequence itself would throw in Where.
        var list = languages.Where(language => !string.IsNullOrEmpty(language)).ToList();
        if (list.Count == 0)
        {
            // The OCR engines require at least one language
            list.Add(ENGLISH);
        }

        return list;
    }

    /// <summary>
    /// English is placed first, ahead of the alphabetical rest, and matches the ENGLISH constant.
    /// </summary>
    public static readonly string[] OCR_LANGUAGE_NAMES = new string[]
    {
        "English",
        "Afrikaans",
        "Albanian",
        "Basque",
        "Bulgarian",
        "Catalan",
        "Croatian",
        "Czech",
        "Danish",
        "Dutch",
        "Estonian",
        "Faroese",
        "Finnish",
        "French",
        "Frisian",
        "German",
        "Greek",
        "Guarani",
        "Hani",
        "Hungarian",
        "Icelandic",
        "Indonesian",
        "Italian",
        "Latin",
        "Latvian",
        "Lithuanian",
        "Luxembourgian",
        "Macedonian",
        "Malay",
        "Maori",
        "Norwegian",
        "Polish",
        "Portuguese",
        "Quechua",
        "Romanian",
        "Russian",
        "Serbian (Cyrillic)",
        "Serbian (Latin)",
        "Shona",
        "Slovak",
        "Slovenian",
        "Somali",
        "Spanish",
        "Swahili",
        "Swedish",
        "Turkish",
        "Ukrainian",
        "Wolof",
        "Xhosa",
        "Zulu"
    };

    /// <summary>
    /// The zone engine's shorter list is alphabetical, with a regional entry, "Western European",
    /// at the end.
    /// </summary>
    public static readonly string[] SMARTZONE_LANGUAGE_NAMES = new string[]
    {
        "Danish",
        "English",
        "Finnish",
        "French",
        "German",
        "Italian",
        "Norwegian",
        "Portuguese",
        "Spanish",
        "Swedish",
        "Western European"
    };

    /// <summary>
    /// Besides language variants, the list includes the "Custom" and "None" entries.
    /// </summary>
    public static readonly string[] OCR_DICTIONARY_NAMES = new string[]
    {
        "Custom",
        "Dutch",
        "English AUS",
        "English UK",
        "English US",
        "French",
        "None"
    };
}
