/*
 * Holds one search action's settings as a record whose init-only properties are set only when it
 * is built, then fixed; each search handler receives it as the settings argument of LookupItems.
 */
using PriraTor.Connectors.NetDocuments.Common.Search;

namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    internal record KfiSearchSettings
    {
        public string SearchExpression { get; init; }
        public int MaxResults { get; init; }
        public string DisplayValueFormat { get; init; }
        public string HiddenValueFormat { get; init; }
        public bool DisplayAsList { get; init; }

        public SearchResultTypes PrimarySearchResultType { get; init; }
        public SearchFallbackActions SearchFallbackAction { get; init; }
        public ExistingValueActions ExistingValueAction { get; init; }
        public SearchFormSettings SearchFormSettings { get; init; }
    }
}
