using System.Collections;

namespace PriraTor.Connectors.Shared.Search.Parsing;

/// <summary>
/// The base search element for a grouping of other elements.
/// </summary>
internal abstract class SearchGrouping(ISearchElement[] child_search_elements) : ISearchElement, IEnumerable<ISearchElement>
{
    /// <summary>
    /// The array is held as given rather than copied, so the caller must not change it after
    /// constructing the grouping.
    /// </summary>
    protected readonly ISearchElement[] _childSearchElements = child_search_elements;

    public IEnumerator<ISearchElement> GetEnumerator()
    {
        // The cast picks the generic enumerator; an array's own GetEnumerator is the non-generic
        // one.
        return ((IEnumerable<ISearchElement>)_childSearchElements).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _childSearchElements.GetEnumerator();
    }
}
