// Missing from the shipped parts: the parsed search's common face, its operators and its and/or groupings, which
// SearchParser builds and SearchElementToExpressionConverter walks. Written as the web-app search (262) holds them
// under its own namespace, with this namespace's SearchGrouping.
namespace PriraTor.Connectors.Shared.Search.Parsing;

/// <summary>A parsed search: a condition or an and/or grouping of elements.</summary>
internal interface ISearchElement
{
}

/// <summary>
/// Comparison kinds a condition may use; Contains, StartsWith and EndsWith apply only to strings.
/// </summary>
internal enum SearchConditionOperator
{
    Equals,
    NotEquals,
    LessThan,
    LessThanOrEquals,
    GreaterThan,
    GreaterThanOrEquals,
    Contains,
    StartsWith,
    EndsWith
}

/// <summary>Elements that must all match.</summary>
internal class AndSearchGrouping(params ISearchElement[] child_search_elements) : SearchGrouping(child_search_elements)
{
    public override string ToString() => $"({string.Join(" and ", _childSearchElements.Select(c => c.ToString()))})";
}

/// <summary>Elements of which one must match.</summary>
internal class OrSearchGrouping(params ISearchElement[] child_search_elements) : SearchGrouping(child_search_elements)
{
    public override string ToString() => $"({string.Join(" or ", _childSearchElements.Select(c => c.ToString()))})";
}
