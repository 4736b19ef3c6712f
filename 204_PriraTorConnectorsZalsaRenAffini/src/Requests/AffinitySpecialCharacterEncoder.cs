/*
 * Replaces reserved characters in a string with brace tokens, one Replace pass per entry, so
 * "a/b#1" becomes "a{FS}b{H}1".
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class AffinitySpecialCharacterEncoder
{
    private Dictionary<string, string> _reservedCharacterSubstitutions = new()
    {
        {"#", "{H}"},
        {"%", "{P}"},
        {"&", "{amp}"},
        {"?", "{Q}"},
        {"/", "{FS}"},
        {@"\", "{BS}"}
    };

    public string Encode(string input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(nameof(input), @"Cannot encode null string");
        }
        // No token contains a reserved character, so the order of the passes does not change the
        // result; empty input comes back empty.
        return _reservedCharacterSubstitutions.Aggregate(input, (current, kvp) => current.Replace(kvp.Key, kvp.Value));
    }
}
