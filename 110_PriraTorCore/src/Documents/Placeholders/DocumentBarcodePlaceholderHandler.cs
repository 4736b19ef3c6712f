/*
 * Resolves four document barcode placeholders, values 1 and 2 of barcodes 1 and 2, to strings
 * given at construction, and converts between their short and long spellings. GetValue accepts
 * either spelling. The static helpers each map only one way and return null for anything else.
 * Together they let callers normalise a placeholder name and then fetch its value.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Placeholders;

public class DocumentBarcodePlaceholderHandler : IPlaceholderHandler
{
    private readonly string _barcode1Value1;
    private readonly string _barcode1Value2;
    private readonly string _barcode2Value1;
    private readonly string _barcode2Value2;

    public DocumentBarcodePlaceholderHandler(string barcode1_value1,
                                           string barcode1_value2,
                                           string barcode2_value1,
                                           string barcode2_value2)
    {
        _barcode1Value1 = barcode1_value1;
        _barcode1Value2 = barcode1_value2;
        _barcode2Value1 = barcode2_value1;
        _barcode2Value2 = barcode2_value2;
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        // The comparison is exact and case-sensitive, so the caller must pass the uppercased text;
        // placeholder_text is not consulted.
        switch (uppercase_placeholder_text)
        {
            case "BD1V1":
            case "BARCODE DOCUMENT 1 VALUE 1":
                return new ReplaceResult() { Value = _barcode1Value1 };
            case "BD1V2":
            case "BARCODE DOCUMENT 1 VALUE 2":
                return new ReplaceResult() { Value = _barcode1Value2 };
            case "BD2V1":
            case "BARCODE DOCUMENT 2 VALUE 1":
                return new ReplaceResult() { Value = _barcode2Value1 };
            case "BD2V2":
            case "BARCODE DOCUMENT 2 VALUE 2":
                return new ReplaceResult() { Value = _barcode2Value2 };
        }

        // Unrecognised text returns null. A recognised placeholder always returns a ReplaceResult,
        // even when the stored value is null.
        return null;
    }

    /// <summary>
    /// Maps a short code to its display name. Example: "BD2V1" gives "Barcode Document 2 Value 1".
    /// The long form itself gives null.
    /// </summary>
    public static string GetLongName(string placeholder_text,
                               string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "BD1V1":
                return "Barcode Document 1 Value 1";
            case "BD1V2":
                return "Barcode Document 1 Value 2";
            case "BD2V1":
                return "Barcode Document 2 Value 1";
            case "BD2V2":
                return "Barcode Document 2 Value 2";
        }
        return null;
    }

    /// <summary>
    /// This is the inverse of GetLongName, keyed on the uppercased long form. Example: "BARCODE
    /// DOCUMENT 1 VALUE 2" gives "BD1V2".
    /// </summary>
    public static string GetShortName(string placeholder_text,
                                string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "BARCODE DOCUMENT 1 VALUE 1":
                return "BD1V1";
            case "BARCODE DOCUMENT 1 VALUE 2":
                return "BD1V2";
            case "BARCODE DOCUMENT 2 VALUE 1":
                return "BD2V1";
            case "BARCODE DOCUMENT 2 VALUE 2":
                return "BD2V2";
        }
        return null;
    }
}
