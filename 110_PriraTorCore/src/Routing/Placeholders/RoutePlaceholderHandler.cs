/*
 * Resolves route placeholder names against one RouteConfiguration, returning a ReplaceResult for
 * names it knows and null for any other. Only the uppercased form of the name is matched. The
 * batch identifier names S10 to S12 give a value only when the route takes batch identifiers from
 * an incrementing file, and null otherwise.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Routing.Placeholders;

public class RoutePlaceholderHandler : IPlaceholderHandler
{
    private readonly RouteConfiguration _route;

    public RoutePlaceholderHandler(RouteConfiguration route)
    {
        _route = route;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "ROUTE":
                return new ReplaceResult { Value = _route.Name };
            case "S10":
                if (_route.BatchIdentifierSource == BatchIdentifierSources.IncrementingFile)
                {
                    // A value that contains "<<" is flagged as containing placeholders; `is true`
                    // makes a null prefix count as false instead of throwing.
                    return new ReplaceResult
                    {
                        Value = _route.BatchPrefix,
                        ValueContainsPlaceholders = _route.BatchPrefix?.Contains("<<") is true
                    };
                }
                return null;
            case "S11":
                if (_route.BatchIdentifierSource == BatchIdentifierSources.IncrementingFile)
                {
                    return new ReplaceResult
                    {
                        Value = _route.IncrementingBatchSuffix,
                        ValueContainsPlaceholders = _route.IncrementingBatchSuffix?.Contains("<<") is true
                    };
                }
                return null;
            case "S12":
                if (_route.BatchIdentifierSource == BatchIdentifierSources.IncrementingFile)
                {
                    // Interpolation turns null parts into empty text, so prefix "AB" and suffix
                    // "0042" give "AB0042", and two nulls give an empty string that is not
                    // flagged.
                    var i = $"{_route.BatchPrefix}{_route.IncrementingBatchSuffix}";
                    return new ReplaceResult
                    {
                        Value = i,
                        ValueContainsPlaceholders = i.Contains("<<")
                    };
                }
                return null;
            case "S13":
            // S13 and (BATCH DOC ID) are aliases for the same value; batch header values are never
            // flagged as containing placeholders.
            case "(BATCH DOC ID)":
                return new ReplaceResult
                {
                    Value = _route.BatchHeaderLastBatchDocID
                };
            case "(BATCH FILENAME)":
                return new ReplaceResult
                {
                    Value = _route.BatchHeaderLastBatchFilename
                };
            default:
                return null;
        }
    }
}
