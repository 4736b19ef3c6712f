/*
 * Shared base for the AND and OR expressions, holding the child expressions that their Evaluate
 * overrides walk.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public abstract class GroupingExpression<TEntity> : ISearchExpression<TEntity>
  {
    public abstract bool Evaluate(TEntity entity);

    protected GroupingExpression(IReadOnlyList<ISearchExpression<TEntity>> elements)
    {
      // The list reference is stored as passed, without null checks.
      Elements = elements;
    }

    public IReadOnlyList<ISearchExpression<TEntity>> Elements { get; }
  }
}
