/*
 * Base for parsed AND/OR groupings. It holds the child elements in the order given and exposes
 * them by enumeration, which the converter uses to visit each child.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Search.Parsing
{
  public abstract class SearchGrouping : ISearchElement, IEnumerable<ISearchElement>
  {
    protected readonly ISearchElement[] _childSearchElements;

    public SearchGrouping(ISearchElement[] child_search_elements)
    {
      _childSearchElements = child_search_elements;
    }
    
    public IEnumerator<ISearchElement> GetEnumerator()
    {
      // The cast selects the array's generic enumerator, because the array's own GetEnumerator is
      // the non-generic one.
      return ((IEnumerable<ISearchElement>)_childSearchElements).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _childSearchElements.GetEnumerator();
    }
  }
}
