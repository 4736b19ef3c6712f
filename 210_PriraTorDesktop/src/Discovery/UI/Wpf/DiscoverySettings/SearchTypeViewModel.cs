/*
 * Pairs display names with DiscoverySearchTypes values and derives which extra options each search
 * type allows. The factory yields all six types in display order and creates new instances on each
 * enumeration.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

internal sealed class SearchTypeViewModel
{
    public required string Name { get; init; }
    public required DiscoverySearchTypes Value { get; init; }

    /// <summary>
    /// True for ContentSimple, ContentAdvanced and SearchTerms. False for None, InvoiceItems and
    /// WordPosition.
    /// </summary>
    public bool AllowLocateWordsFromBottom =>
        Value is DiscoverySearchTypes.ContentSimple or
            DiscoverySearchTypes.ContentAdvanced or DiscoverySearchTypes.SearchTerms;

    /// <summary>
    /// Narrower than the other two flags: SearchTerms is excluded, so only the two content searches
    /// allow it.
    /// </summary>
    public bool AllowWordInstance =>
        Value is DiscoverySearchTypes.ContentSimple or DiscoverySearchTypes.ContentAdvanced;

    /// <summary>
    /// Covers the same three types as AllowLocateWordsFromBottom.
    /// </summary>
    public bool AllowFoundNearField =>
        Value is DiscoverySearchTypes.ContentSimple or
            DiscoverySearchTypes.ContentAdvanced or DiscoverySearchTypes.SearchTerms;
}

internal static class SearchTypeViewModelFactory
{
    public static IEnumerable<SearchTypeViewModel> CreateAll()
    {
        yield return new SearchTypeViewModel
        {
            Name = "None",
            Value = DiscoverySearchTypes.None
        };

        yield return new SearchTypeViewModel
        {
            Name = "Content Simple",
            Value = DiscoverySearchTypes.ContentSimple
        };

        yield return new SearchTypeViewModel
        {
            Name = "Content Advanced",
            Value = DiscoverySearchTypes.ContentAdvanced
        };

        yield return new SearchTypeViewModel
        {
            Name = "Search Terms",
            Value = DiscoverySearchTypes.SearchTerms
        };

        yield return new SearchTypeViewModel
        {
            Name = "Invoice Items",
            Value = DiscoverySearchTypes.InvoiceItems
        };

        yield return new SearchTypeViewModel
        {
            Name = "Word Position",
            Value = DiscoverySearchTypes.WordPosition
        };
    }
}
