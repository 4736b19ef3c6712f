/*
 * Resolves DISCOVERYRESULTn placeholders to the discovery profile name stored in the state of the
 * nth field of the current KFI context, with 1-based numbering.
 */
using System;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Placeholders
{
    public class DiscoveryResultPlaceholderHandler : IPlaceholderHandler
    {
        private const string PLACEHOLDER_NAME = "DISCOVERYRESULT";
        private readonly IKfiContext _kfiContext;

        public DiscoveryResultPlaceholderHandler(IKfiContext kfi_context)
        {
            _kfiContext = kfi_context;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // An ordinal prefix test on the uppercase text, followed by an integer parse of the
            // rest. DISCOVERYRESULT3 gives 3, while DISCOVERYRESULT or DISCOVERYRESULTX fails the
            // parse.
            if (uppercase_placeholder_text.StartsWith(PLACEHOLDER_NAME, StringComparison.Ordinal) &&
                int.TryParse(uppercase_placeholder_text.Substring(PLACEHOLDER_NAME.Length),
                    out var field_number))
            {
                // Converts the 1-based number to a list index, so 1 reads Fields[0]. A value of 0
                // gives -1, which the bounds check rejects.
                var field_index = field_number - 1;

                var fields = _kfiContext.Fields;
                if (fields != null && field_index >= 0 && field_index < fields.Count)
                {
                    return new ReplaceResult
                    {
                        Value = fields[field_index].State.DiscoveryProfileName
                    };
                }
            }

            // Null leaves the placeholder to other handlers. This covers a non-matching name, a
            // missing field list or an out-of-range number.
            return null;
        }
    }
}
