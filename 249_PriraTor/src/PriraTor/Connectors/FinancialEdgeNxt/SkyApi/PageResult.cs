/*
 * Holds one fetched page of values with a count, and uses the page's own size when no count is
 * given.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

internal class PageResult<T>
{
  public PageResult(int? count, IEnumerable<T> values)
  {
    Count = count ?? values.Count();
    Values = values;
  }

  public int Count { get; }
  public IEnumerable<T> Values { get; }
}
