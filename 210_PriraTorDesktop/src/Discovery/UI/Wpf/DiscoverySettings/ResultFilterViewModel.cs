/*
 * Pairs display names with DiscoveryResultFilters values for a choice list.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

internal sealed class ResultFilterViewModel
{
    public required string Name { get; init; }
    public required DiscoveryResultFilters Value { get; init; }
}

internal static class ResultFilterViewModelFactory
{
    /// <summary>
    /// Yields five fixed entries lazily in display order, with "(none)" mapped to None first. Each
    /// enumeration builds new instances, so objects from separate enumerations are not the same
    /// references.
    /// </summary>
    public static IEnumerable<ResultFilterViewModel> CreateAll()
    {
        yield return new ResultFilterViewModel
        {
            Name = "(none)",
            Value = DiscoveryResultFilters.None
        };

        yield return new ResultFilterViewModel
        {
            Name = "Newest Date Only",
            Value = DiscoveryResultFilters.DateHighest
        };

        yield return new ResultFilterViewModel
        {
            Name = "Oldest Date Only",
            Value = DiscoveryResultFilters.DateLowest
        };

        yield return new ResultFilterViewModel
        {
            Name = "Largest Currency Only",
            Value = DiscoveryResultFilters.CurrencyHighest
        };

        yield return new ResultFilterViewModel
        {
            Name = "Smallest Currency Only",
            Value = DiscoveryResultFilters.CurrencyLowest
        };
    }
}
