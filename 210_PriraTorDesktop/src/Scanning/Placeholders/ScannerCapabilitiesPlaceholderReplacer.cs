/*
 * Resolves CAP= placeholders from an optional scan source. CAP=SERIALNUMBER gives its serial
 * number, any other CAP= key gives ReplaceResult.Empty, and text without the prefix gives null.
 */
using System;
using PriraTor.Documents;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Scanning.Placeholders;

internal class ScannerCapabilitiesPlaceholderReplacer : IPlaceholderHandler
{
    private const string PLACEHOLDER_PREFIX = "CAP=";
    private readonly ScanSource _scanSource;

    public ScannerCapabilitiesPlaceholderReplacer(ScanSource scan_source = null)
    {
        // Null is accepted, in which case SERIALNUMBER resolves to a null Value.
        _scanSource = scan_source;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (uppercase_placeholder_text.StartsWith(PLACEHOLDER_PREFIX))
        {
            if (uppercase_placeholder_text.Substring(PLACEHOLDER_PREFIX.Length) == "SERIALNUMBER")
            {
                return new ReplaceResult()
                {
                    Value = _scanSource?.SerialNumber
                };
            }
            // Unknown CAP= keys get an empty result instead of null.
            return ReplaceResult.Empty;
        }
        return null;
    }
}
