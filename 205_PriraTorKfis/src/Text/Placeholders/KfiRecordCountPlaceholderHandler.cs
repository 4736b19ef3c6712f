/*
 * Replaces the COUNT or (RECORD COUNT) placeholder with a record count fixed at construction, and
 * returns null for any other text.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Text.Placeholders
{
    public class KfiRecordCountPlaceholderHandler : IPlaceholderHandler
    {
        private readonly int _recordCount;

        public KfiRecordCountPlaceholderHandler(int record_count)
        {
            _recordCount = record_count;
        }

        /// <inheritdoc />
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Both names must match the uppercased text exactly, so no format suffix is accepted.
            if (uppercase_placeholder_text == "COUNT" || uppercase_placeholder_text == "(RECORD COUNT)")
            {
                // The default integer format has no group separator, so 1500 becomes "1500".
                return new ReplaceResult { Value = _recordCount.ToString() };
            }

            return null;
        }

        /// <summary>
        /// Returns the placeholder definitions handled by this class
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // Only COUNT is listed as a definition; the (RECORD COUNT) alias is still handled but
            // not advertised.
            return new[] {
                new PlaceholderDefinition("COUNT", "Record Count")
            };
        }
    }
}
