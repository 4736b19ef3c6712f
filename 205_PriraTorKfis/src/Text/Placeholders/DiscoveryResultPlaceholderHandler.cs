/*
 * Resolves a DISCOVERYRESULT token followed by a 1-based field number to the Discovery Profile
 * name held on that field's state in the injected context, and returns null when the token, the
 * number or the field list does not fit.
 */
using System;
using PriraTor.Kfis.Contexts;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Text.Placeholders
{
    /// <summary>
    ///     Replaces <c>&lt;&lt;DiscoveryResult#&gt;&gt;</c> tokens with the Discovery Profile name recorded on the state of
    ///     the field at the given 1-based index.
    /// </summary>
    public class DiscoveryResultPlaceholderHandler : IPlaceholderHandler
    {
        private const string PLACEHOLDER_NAME = "DISCOVERYRESULT";
        private readonly IKfiContext _kfiContext;

        public DiscoveryResultPlaceholderHandler(IKfiContext kfi_context)
        {
            _kfiContext = kfi_context;
        }

        public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // The prefix test is ordinal and runs on the uppercase text. int.TryParse rejects
            // anything after the prefix that is not a plain integer.
            if (uppercase_placeholder_text.StartsWith(PLACEHOLDER_NAME, StringComparison.Ordinal) &&
                int.TryParse(uppercase_placeholder_text.Substring(PLACEHOLDER_NAME.Length), out int field_number))
            {
                // DISCOVERYRESULT3 reads Fields[2]. A number of 0, or one past Fields.Count, fails
                // the bounds test and gives null rather than an exception.
                int field_index = field_number - 1;
                if (_kfiContext.Fields != null && field_index >= 0 && field_index < _kfiContext.Fields.Count)
                {
                    return new ReplaceResult { Value = _kfiContext.Fields[field_index].State.DiscoveryProfileName };
                }
            }

            return null;
        }
    }
}
