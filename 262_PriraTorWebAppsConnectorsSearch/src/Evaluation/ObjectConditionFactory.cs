/*
 * Default condition factory: each parsed condition becomes an ObjectSearchCondition that reads the
 * condition's field from the entity.
 */
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public class ObjectConditionFactory<TEntity> : ISearchExpressionConditionFactory<TEntity>
  {
    public ISearchExpression<TEntity> Create(SearchCondition search_condition)
    {
      return new ObjectSearchCondition<TEntity>(search_condition);
    }
  }
}
