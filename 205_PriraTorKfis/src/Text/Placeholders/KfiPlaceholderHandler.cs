/*
 * Resolves the KFI placeholder to the configured KFI's name and returns null for any other text.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Text.Placeholders
{
    public class KfiPlaceholderHandler : IPlaceholderHandler
    {
        private readonly KfiConfiguration _kfi;

        public KfiPlaceholderHandler(KfiConfiguration kfi)
        {
            _kfi = kfi;
        }

        /// <inheritdoc />
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // The match is exact, so KFI followed by extra characters such as a format suffix is
            // not handled.
            if (uppercase_placeholder_text == "KFI")
            {
                return new ReplaceResult { Value = _kfi.Name };
            }

            return null;
        }
    }
}
