/*
 * Accepts placeholders made of F, Z, RC, G, H or V followed by a number. It returns an empty value
 * when the number refers to an existing field or group in the configuration, and null otherwise.
 * It reads no state, so only the existence of the field or group is checked.
 */
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Kfis.Text.Placeholders;

public class KfiFieldEditorPlaceholderHandler : IPlaceholderHandler
{
    private readonly KfiConfiguration _kfi;

    public KfiFieldEditorPlaceholderHandler(KfiConfiguration kfi)
    {
        _kfi = kfi;
    }

    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // The pattern is anchored only at the start, so 'F2@COL' matches as F2. 'RC1' falls
        // through the F alternative and matches RC.
        var match = Regex.Match(uppercase_placeholder_text, "^(F|RC|Z|G|H|V)([0-9]+)");

        if (match.Success)
        {
            var type = match.Groups[1].Value;
            // The number is turned into a zero-based index, so 'G3' is checked against OmrGroups
            // index 2.
            var number = int.Parse(match.Groups[2].Value) - 1;

            switch (type)
            {
                case "F":
                case "Z":
                case "RC":
                    if (number < _kfi.Fields.Count)
                        return ReplaceResult.Empty;
                    break;

                case "G":
                case "H":
                case "V":
                    if (number < _kfi.OmrGroups.Count)
                        return ReplaceResult.Empty;
                    break;
            }
        }

        return null;
    }
}
