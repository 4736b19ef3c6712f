/*
 * Passes a barcode whose value has no more characters than the configured maximum.
 */
namespace PriraTor.Core.Recognition.Barcode.Conditions;

public class MaxValueLengthCondition : IBarcodeCondition
{
    private readonly int _maxLength;

    public MaxValueLengthCondition(int max_length)
    {
        _maxLength = max_length;
    }

    public bool Evaluate(BarcodeResult result) => result.Value.Length <= _maxLength;
}
