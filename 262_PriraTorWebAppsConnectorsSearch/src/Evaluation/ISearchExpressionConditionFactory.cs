/*
 * Builds the evaluable expression for one parsed leaf condition, used by the converter.
 */
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public interface ISearchExpressionConditionFactory<in TEntity>
  {
    ISearchExpression<TEntity> Create(SearchCondition search_condition);
  }
}
