/*
 * Checks whether the trailing digits of one barcode value are exactly one greater than those of
 * the previous value.
 */
using System.Linq;

namespace PriraTor.Core.Recognition.Barcode.Conditions;
public static class BarcodeValueHasIncremented
{
    public static bool Evaluate(string previous_value, string current_value)
    {
        try
        {
            // Example: "INV0041" then "INV0042" gives 41 and 42, so the result is true. A value
            // with no trailing digits, a null value or an overflow throws and yields false.
            var previous_number = long.Parse(new string(previous_value.Reverse().TakeWhile(c => char.IsDigit(c)).Reverse().ToArray()));
            var current_number = long.Parse(new string(current_value.Reverse().TakeWhile(c => char.IsDigit(c)).Reverse().ToArray()));

            return current_number == previous_number + 1;
        }
        catch
        {
            return false;
        }
    }
}
