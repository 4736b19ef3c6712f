/*
 * Resolves two batch barcode placeholders to string values fixed at construction, and converts
 * between their short and long spellings. GetValue accepts either spelling and wraps the stored
 * value in a ReplaceResult. Unknown text yields null. The two static helpers each convert in one
 * direction only, so a name already in the target form also returns null.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Placeholders;

public class BatchBarcodePlaceholderHandler(string barcode_value1,
                                            string barcode_value2) : IPlaceholderHandler
{
    public readonly string _barcodeValue1 = barcode_value1;
    public readonly string _barcodeValue2 = barcode_value2;

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        // The match is exact and case-sensitive on the uppercased text; placeholder_text is
        // ignored. Example: "bbhv1" must arrive here as "BBHV1" to match.
        switch (uppercase_placeholder_text)
        {
            case "BBHV1":
            case "BARCODE BATCH HEADER VALUE 1":
                return new ReplaceResult() { Value = _barcodeValue1 };
            case "BBHV2":
            case "BARCODE BATCH HEADER VALUE 2":
                return new ReplaceResult() { Value = _barcodeValue2 };
        }

        // A null result means the text is not handled here. A matched placeholder whose stored
        // value is null still returns a ReplaceResult with a null Value.
        return null;
    }

    public static string GetLongName(string placeholder_text,
                               string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "BBHV1":
                return "Barcode Batch Header Value 1";
            case "BBHV2":
                return "Barcode Batch Header Value 2";
        }
        return null;
    }

    public static string GetShortName(string placeholder_text,
                                string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "BARCODE BATCH HEADER VALUE 1":
                return "BBHV1";
            case "BARCODE BATCH HEADER VALUE 2":
                return "BBHV2";
        }
        return null;
    }
}
