using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

/// <summary>
/// One choice in the discovery profile's action list: the action and the words shown for it.
/// </summary>
internal sealed class DiscoveryActionTypeViewModel
{
    public DiscoveryActionTypeViewModel(DiscoveryActionTypes action, string display_name)
    {
        Action = action;
        DisplayName = display_name;
    }

    public DiscoveryActionTypes Action { get; }

    public string DisplayName { get; }

    public override string ToString() => DisplayName;
}

/// <summary>
/// One choice in the discovery profile's comparison list.
/// </summary>
internal sealed class DiscoveryComparisonTypeViewModel
{
    public DiscoveryComparisonTypeViewModel(DiscoveryComparisonsTypes comparison, string display_name)
    {
        Comparison = comparison;
        DisplayName = display_name;
    }

    public DiscoveryComparisonsTypes Comparison { get; }

    public string DisplayName { get; }

    /// <summary>The comparisons that test the value against a list of right operands (any of them).</summary>
    public bool CanEditRightOperandList => Comparison is DiscoveryComparisonsTypes.ValueContainsAny or DiscoveryComparisonsTypes.ValueInArray;

    public override string ToString() => DisplayName;
}

internal static class DiscoveryActionTypeViewModelFactory
{
    /// <summary>
    /// Every action, in value order, named from its member name ("SkipProfileWhen" shows as
    /// "Skip Profile When").
    /// </summary>
    public static IEnumerable<DiscoveryActionTypeViewModel> CreateAll()
        => Enum.GetValues<DiscoveryActionTypes>().Distinct()
            .Select(a => new DiscoveryActionTypeViewModel(a, DiscoveryTypeNames.Words(a.ToString())));
}

internal static class DiscoveryComparisonTypeViewModelFactory
{
    public static IEnumerable<DiscoveryComparisonTypeViewModel> CreateAll()
        => Enum.GetValues<DiscoveryComparisonsTypes>().Distinct()
            .Select(c => new DiscoveryComparisonTypeViewModel(c, DiscoveryTypeNames.Words(c.ToString())));
}

internal static class DiscoveryTypeNames
{
    /// <summary>
    /// Splits a member name into words at each capital: "ValueIsNotBlank" gives "Value Is Not Blank".
    /// </summary>
    public static string Words(string member_name) => Regex.Replace(member_name, "(?<=[a-z0-9])(?=[A-Z])", " ");
}
