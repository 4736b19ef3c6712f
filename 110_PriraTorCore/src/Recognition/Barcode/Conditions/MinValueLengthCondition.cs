/*
 * Passes a barcode whose value has at least the configured number of characters.
 */
namespace PriraTor.Core.Recognition.Barcode.Conditions;

public class MinValueLengthCondition : IBarcodeCondition
{
    private readonly int _minLength;

    public MinValueLengthCondition(int min_length)
    {
        _minLength = min_length;
    }

    public bool Evaluate(BarcodeResult result) => result.Value.Length >= _minLength;
}
