/*
 * Resolves placeholders of the form SCANPAGEINFO=MICR to the first non-empty MICR value scanned on
 * any page of the document. Any other text yields null.
 */
using System;
using System.Linq;
using PriraTor.Core.Documents;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Scanning.Placeholders;

class ScanPagePlaceholderHandler : IPlaceholderHandler
{
    private const string PLACEHOLDER_PREFIX = "SCANPAGEINFO=";
    private readonly BatchDocument _document;

    public ScanPagePlaceholderHandler(BatchDocument document)
    {
        _document = document ?? throw new ArgumentNullException(nameof(document));
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (!uppercase_placeholder_text.StartsWith(PLACEHOLDER_PREFIX))
        {
            return null;
        }

        // For "SCANPAGEINFO=MICR", the sub-key is "MICR", compared ordinally.
        var sub_placeholder = uppercase_placeholder_text.Substring(PLACEHOLDER_PREFIX.Length);
        if (string.CompareOrdinal(sub_placeholder, "MICR") == 0)
        {
            // Pages without scan info or with an empty MICR are skipped. If no page has one, Value
            // is null, but the result itself is not.
            return new ReplaceResult()
            {
                Value = _document.Pages.Select(page => page.ScannedPageInfo?.MicrValue)
                .FirstOrDefault(s => !string.IsNullOrEmpty(s))
            };
        }

        // An unknown sub-key such as SCANPAGEINFO=OTHER also returns null.
        return null;
    }
}
