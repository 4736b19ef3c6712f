/*
 * Resolves S17 and (PROMPTED INDEX FILENAME) to the batch's prompted index base name. It returns
 * null when the name is not set or the placeholder differs.
 */
using System.Collections.Generic;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Placeholders
{
    public class PromptedIndexBaseNamePlaceholderHandler: IPlaceholderHandler
    {
        private readonly BatchPropertiesForKfi _batchPropertiesForKfi;

        public PromptedIndexBaseNamePlaceholderHandler(BatchPropertiesForKfi batch_properties_for_kfi)
        {
            _batchPropertiesForKfi = batch_properties_for_kfi;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Both forms need an exact uppercase match. A null base name leaves the placeholder to
            // other handlers, but an empty string is still returned as a value.
            if ((uppercase_placeholder_text == "S17" || uppercase_placeholder_text == "(PROMPTED INDEX FILENAME)") &&
                _batchPropertiesForKfi.PromptedIndexBaseName != null)
            {
                return new ReplaceResult
                {
                    Value = _batchPropertiesForKfi.PromptedIndexBaseName
                };
            }

            return null;
        }

        /// <summary>
        /// Publishes only the S17 form, for post-processing, post-processing conditions and
        /// scan-line scopes.
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            yield return new PlaceholderDefinition("S17", "Prompted Index Filename",
                PlaceholderScopes.KfiPostProcessing | PlaceholderScopes.KfiPostProcessingConditions |
                PlaceholderScopes.ScanLine);
        }
    }
}
