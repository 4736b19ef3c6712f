/*
 * Resolves the exact uppercase placeholder KFI to the configured KFI name. Every other placeholder
 * gets null, which leaves it to other handlers.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Placeholders
{
    public class KfiPlaceholderHandler : IPlaceholderHandler
    {
        private readonly KfiConfiguration _kfi;

        public KfiPlaceholderHandler(KfiConfiguration kfi)
        {
            _kfi = kfi;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            if (uppercase_placeholder_text == "KFI")
            {
                return new ReplaceResult
                {
                    Value = _kfi.Name
                };
            }

            return null;
        }
    }
}
