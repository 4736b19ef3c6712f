/*
 * Builds the value checks a found barcode must pass from configuration settings, emitting only the
 * checks that are switched on.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;

namespace PriraTor.Core.Recognition.Barcode.Conditions;

public static class BarcodeConditon
{
    /// <summary>
    /// A lazy iterator: the conditions are created only when the sequence is enumerated, and the
    /// builder does this once through ToList.
    /// </summary>
    public static IEnumerable<IBarcodeCondition> CreateConditions(
        int min_value_length, 
        int max_value_length,
        string value_starts_with,
        IChecksumValidator validator, 
        string modulo_value, 
        string modulo_weighting_mask)
    {
        // Lengths of zero or less turn the length checks off.
        if (min_value_length > 0)
            yield return new MinValueLengthCondition(min_value_length);

        if (max_value_length > 0)
            yield return new MaxValueLengthCondition(max_value_length);

        if (!string.IsNullOrEmpty(value_starts_with))
        {
            // Example: "<<99A>>" becomes the mask "99A", while a plain "INV" becomes a literal
            // prefix check.
            if (value_starts_with.StartsWith("<<") && value_starts_with.EndsWith(">>"))
            {
                yield return new ValueStartsWithMaskCondition(value_starts_with.TrimStart('<').TrimEnd('>'));
            }
            else
            {
                yield return new ValueStartsWithCondition(value_starts_with);
            }
        }

        // The checksum check is added only when modulo_value parses as an integer and a weighting
        // mask is given.
        if (int.TryParse(modulo_value, out var modulo_val) && !string.IsNullOrEmpty(modulo_weighting_mask))
        {
            yield return new ChecksumCondition(validator, ChecksumValidationTypes.Modulo, modulo_val, modulo_weighting_mask);
        }
    }
}
