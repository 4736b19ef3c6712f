/*
 * Resolves COUNT and (RECORD COUNT), matched exactly on the uppercase text, to the record count
 * supplied at construction. The count is formatted with ToString. Other placeholders return null.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Placeholders
{
    public class KfiRecordCountPlaceholderHandler : IPlaceholderHandler
    {
        private readonly int _recordCount;

        public KfiRecordCountPlaceholderHandler(int record_count)
        {
            _recordCount = record_count;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            if (uppercase_placeholder_text == "COUNT" || uppercase_placeholder_text == "(RECORD COUNT)")
            {
                return new ReplaceResult
                {
                    Value = _recordCount.ToString()
                };
            }

            return null;
        }

        /// <summary>
        /// Publishes only COUNT, and only for the KFI post-processing scope.
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            yield return new PlaceholderDefinition("COUNT", "Record Count",
                PlaceholderScopes.KfiPostProcessing);
        }
    }
}
