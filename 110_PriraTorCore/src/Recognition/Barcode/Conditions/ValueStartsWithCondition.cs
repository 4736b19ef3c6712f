/*
 * Passes a barcode whose value starts with the configured text, ignoring case under the current
 * culture.
 */
namespace PriraTor.Core.Recognition.Barcode.Conditions;

public class ValueStartsWithCondition : IBarcodeCondition
{
    private readonly string _startsWithText;

    public ValueStartsWithCondition(string starts_with_text)
    {
        _startsWithText = starts_with_text;
    }

    public bool Evaluate(BarcodeResult result) => result.Value.StartsWith(_startsWithText, StringComparison.CurrentCultureIgnoreCase);
}
