/*
 * Enumerations for search options and query terms. Members of the internal option enums carry
 * Description attributes with readable labels, such as "Show Search Form", which are kept apart
 * from the member names.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

internal enum ExistingValueActions
{
    [Description("Keep Existing")]
    KeepExisting,

    [Description("Replace Existing")]
    ReplaceExisting,

    [Description("Show Available Items")]
    ShowAvailableItems,

    [Description("Show Search Form")]
    ShowSearchForm
}

/// <summary>
/// FieldDataTypes and SearchOperatorTypes are public, so unlike the three option enums they can be
/// used from other assemblies.
/// </summary>
public enum FieldDataTypes
{
    String,
    Boolean,
    Number
}

internal enum SearchFallbackActions
{
    [Description("Ignore")]
    Ignore,

    [Description("Use Fallback Search")]
    UseFallbackSearch,

    [Description("Show Available Items")]
    ShowAvailableItems,

    [Description("Show Search Form")]
    ShowSearchForm
}

public enum SearchOperatorTypes
{
    Equals,
    NotEquals,
    LessThan,
    LessThanOrEquals,
    GreatherThan,
    GreatherThanOrEquals,
    Contains,
    StartsWith,
    EndsWith
}

internal enum SearchResultTypes
{
    [Description("First Item")]
    FirstItem,

    [Description("Single Item")]
    SingleItem,

    [Description("All Items")]
    AllItems
}
