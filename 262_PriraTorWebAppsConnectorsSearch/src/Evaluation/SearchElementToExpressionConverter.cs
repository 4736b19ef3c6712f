/*
 * Walks a parsed search tree recursively and builds the matching evaluation tree. AND and OR
 * groupings become AndExpression and OrExpression over their converted children, and each leaf
 * condition is handed to the injected factory.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public class SearchElementToExpressionConverter<TEntity>
  {
    private readonly ISearchExpressionConditionFactory<TEntity> _conditionFactory;

    public SearchElementToExpressionConverter(ISearchExpressionConditionFactory<TEntity> condition_factory)
    {
      _conditionFactory = condition_factory;
    }

    public ISearchExpression<TEntity> Convert(ISearchElement search_element)
    {
      switch (search_element)
      {
        case AndSearchGrouping and_grouping:
          // ToArray converts every child now, so the whole tree is built once rather than on each
          // evaluation.
          return new AndExpression<TEntity>(and_grouping.Select(e => Convert(e)).ToArray());
        case OrSearchGrouping or_grouping:
          return new OrExpression<TEntity>(or_grouping.Select(e => Convert(e)).ToArray());
        case SearchCondition condition:
          return _conditionFactory.Create(condition);
        default:
          // Any ISearchElement type other than the two groupings and SearchCondition is rejected
          // here.
          throw new ArgumentException($"No handler for search_element type '{search_element.GetType().Name}'", nameof(search_element));
      }
    }
  }
}
