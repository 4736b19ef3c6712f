/*
 * Passes a barcode whose value begins with characters matching a pattern, checked position by
 * position.
 */
using System.Linq;

namespace PriraTor.Core.Recognition.Barcode.Conditions;
public class ValueStartsWithMaskCondition : IBarcodeCondition
{
    private readonly string _maskPattern;

    public ValueStartsWithMaskCondition(string mask_pattern)
    {
        _maskPattern = mask_pattern;
    }

    /// <summary>
    /// The value must be at least as long as the pattern. Example: the pattern "99A" accepts "12X7"
    /// but rejects "1AX7".
    /// </summary>
    public bool Evaluate(BarcodeResult result) => result.Value.Length >= _maskPattern.Length && Enumerable.Range(0, _maskPattern.Length).All(i => ValueCharMatchesMask(result.Value[i], _maskPattern[i]));

    private static bool ValueCharMatchesMask(char value, char mask)
    {
        // A backslash matches '/', and the listed punctuation must match exactly. Any other
        // pattern character accepts any value character.
        return mask switch
        {
            '9' => char.IsDigit(value),  // Numbers only
            'A' => char.IsLetter(value), // Characters only
            '\\' => value == '/',

            '$' or '%' or '-' or '.' or '/' or '_' => value == mask,
            _ => true
        };
    }
}
