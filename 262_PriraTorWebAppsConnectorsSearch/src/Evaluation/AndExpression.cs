/*
 * Combines child expressions so that an entity matches only when every child matches.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public class AndExpression<TEntity> : GroupingExpression<TEntity>
  {
    public AndExpression(IReadOnlyList<ISearchExpression<TEntity>> elements)
      :
      base(elements)
    {
    }

    public override bool Evaluate(TEntity entity)
    {
      // All stops at the first false child, and an empty list yields true.
      return Elements.All(e => e.Evaluate(entity));
    }
  }
}
