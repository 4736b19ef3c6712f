/*
 * Supplies the prompted index base name from the batch properties for the S17 placeholder or its
 * (PROMPTED INDEX FILENAME) alias. It also declares S17 as usable at batch and global scope.
 */
using System.Collections.Generic;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Text.Placeholders
{
    public class PromptedIndexBaseNamePlaceholderHandler : IPlaceholderHandler
    {
        private readonly BatchPropertiesForKfi _batchPropertiesForKfi;

        public PromptedIndexBaseNamePlaceholderHandler(BatchPropertiesForKfi batch_properties_for_kfi)
        {
            _batchPropertiesForKfi = batch_properties_for_kfi;
        }

        /// <inheritdoc />
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // A null base name leaves the placeholder unhandled, giving the same result as unknown
            // text; any non-null name is returned unchanged.
            if ((uppercase_placeholder_text == "S17" || uppercase_placeholder_text == "(PROMPTED INDEX FILENAME)") && _batchPropertiesForKfi.PromptedIndexBaseName != null)
            {
                return new ReplaceResult { Value = _batchPropertiesForKfi.PromptedIndexBaseName };
            }

            return null; // Unhandled placeholder text
        }

        /// <summary>
        /// Returns the placeholder definitions handled by this class
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // The scope flags are combined with bitwise OR, so the definition is valid in both
            // scopes; the alias is not listed.
            return new[] {
                new PlaceholderDefinition(
                    "S17",
                    "Prompted Index Filename",
                    PlaceholderScopes.Batch | PlaceholderScopes.Global
                )
            };
        }
    }
}
