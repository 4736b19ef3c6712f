/*
 * Resolves route-level placeholders from a RouteConfiguration by switching on the uppercased
 * placeholder text. ROUTE and the batch document id are always answered. S10, S11 and S12 are
 * answered only when the route takes batch identifiers from batch header processing. Any unmatched
 * case returns null, meaning this handler supplies no value.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Routing.Text.Placeholders
{
    public class RoutePlaceholderHandler : IPlaceholderHandler
    {
        readonly RouteConfiguration _route;

        public RoutePlaceholderHandler(RouteConfiguration route)
        {
            _route = route;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "ROUTE":
                    return new ReplaceResult() { Value = _route.Name };

                case "S10":
                    // When the source differs, the break leads to the null return, so the
                    // placeholder is left for other handling.
                    if (_route.BatchIdentifierSource == BatchIdentifierSources.BatchHeaderProcessing)
                    { return new ReplaceResult() { Value = _route.BatchPrefix, ValueContainsPlaceholders = _route.BatchPrefix?.Contains("<<") == true }; }
                    break;

                case "S11":
                    if (_route.BatchIdentifierSource == BatchIdentifierSources.BatchHeaderProcessing)
                    { return new ReplaceResult() { Value = _route.IncrementingBatchSuffix, ValueContainsPlaceholders = _route.IncrementingBatchSuffix?.Contains("<<") == true }; }
                    break;

                case "S12":
                    if (_route.BatchIdentifierSource == BatchIdentifierSources.BatchHeaderProcessing)
                    {
                        // Concatenation treats a null part as empty. For example, prefix "B-" and
                        // suffix "001" give "B-001", which has no "<<", so the flag is false.
                        var value = _route.BatchPrefix + _route.IncrementingBatchSuffix;

                        return new ReplaceResult() { Value = value, ValueContainsPlaceholders = value.Contains("<<") };
                    }
                    break;

                case "S13":
                // Both spellings map to the same value and do not depend on the batch identifier
                // source.
                case "(BATCH DOC ID)":
                    {
                        return new ReplaceResult() { Value = _route.BatchHeaderLastBatchDocID };
                    }
            }

            return null;
        }
    }
}
