/*
 * Holds the options for one search as an immutable record. Its properties are set only through
 * object initialisers, and records compare by value, so two settings with equal fields are equal.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions
{
  internal record SearchSettings
  {
    public SearchSettings()
    {
    }

    public string SearchExpression { get; init; }

    public int MaxResults { get; init; }

    public string DisplayValueFormat { get; init; }

    public string HiddenValueFormat { get; init; }

    public bool DisplayAsList { get; init; }

    public SearchResultTypes PrimarySearchResultType { get; init; }

    public SearchFallbackActions SearchFallbackAction { get; init; }

    public ExistingValueActions ExistingValueAction { get; init; }

    public SearchFormOptions SearchFormOptions { get; init; }
  }
}
