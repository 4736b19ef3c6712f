/*
 * Combines child expressions so that an entity matches when at least one child matches.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public class OrExpression<TEntity> : GroupingExpression<TEntity>
  {
    public OrExpression(IReadOnlyList<ISearchExpression<TEntity>> elements)
      :
      base(elements)
    {
    }

    public override bool Evaluate(TEntity entity)
    {
      // Any stops at the first true child, and an empty list yields false.
      return Elements.Any(e => e.Evaluate(entity));
    }
  }
}
