/*
 * Parsed AND grouping; ToString joins children with " and " inside parentheses, for example (a and
 * b).
 */
using System.Linq;

namespace PriraTor.WebApps.Connectors.Search.Parsing
{
  public class AndSearchGrouping : SearchGrouping
  {
    public AndSearchGrouping(params ISearchElement[] child_search_elements)
      :
      base(child_search_elements)
    {
    }

    public override string ToString()
    {
      // Nested groupings render their own parentheses, so the output keeps the tree's structure.
      return $"({string.Join(" and ", _childSearchElements.Select(c => c.ToString()))})";
    }
  }
}
