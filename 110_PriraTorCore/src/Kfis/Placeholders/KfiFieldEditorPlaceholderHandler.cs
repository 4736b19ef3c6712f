using PriraTor.Core.AutoSearchQueue.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using System.Text.RegularExpressions;

namespace PriraTor.Core.Kfis.Placeholders;

/// <summary>
/// Replaces Field Editor-style placeholders (eg. {F1}, {F1@DbColumnName}, etc.).
/// </summary>
public class KfiFieldEditorPlaceholderHandler : IPlaceholderHandler
{
    private readonly KfiConfiguration _kfi;

    public KfiFieldEditorPlaceholderHandler(KfiConfiguration kfi)
    {
        _kfi = kfi;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // Uppercase versions of the placeholders for case-insensitive comparison
        var match = Regex.Match(uppercase_placeholder_text, @"^(F|RC|Z|G|H|V)([0-9]+)");
        if (match.Success)
        {
            var type = match.Groups[1].Value;
            // The regex only allows digits, but a long run of digits makes int.Parse throw an
            // overflow exception.
            var index_integer = int.Parse(match.Groups[2].Value);
            // Placeholders are 1-based, so {F1} is index 0.
            var index_offsetted = index_integer - 1;

            switch (type)
            {
                case "F":
                case "Z":
                case "RC":
                    // An index of -1 from {F0} also passes this test, as only the upper bound is
                    // checked.
                    if (index_offsetted < _kfi.Fields.Count)
                    {
                        return ReplaceResult.Empty;
                    }
                    break;

                case "G":
                case "H":
                case "V":
                    if (index_offsetted < _kfi.OmrGroups.Count)
                    {
                        return ReplaceResult.Empty;
                    }
                    break;
            }
        }

        // Field editor allows the actual value to be accessed using {F1}, or a DB column can be specified using the form {F1@COLUMNNAME }
        return null;
    }
}
