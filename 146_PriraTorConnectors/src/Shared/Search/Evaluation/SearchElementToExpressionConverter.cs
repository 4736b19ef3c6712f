using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.Shared.Search.Evaluation;

/// <summary>
/// A utility that converts search elements into query expressions.
/// Using a factory allows flexibility of shallow local object queries or queries against a connected database.
/// </summary>
internal class SearchElementToExpressionConverter<TEntity>(ISearchExpressionConditionFactory<TEntity> condition_factory)
{
    private readonly ISearchExpressionConditionFactory<TEntity> _conditionFactory = condition_factory;

    /// <summary>
    /// Convert a search element tree into an expression chain.
    /// This expression tree can then be evaluated against multiple instances.
    /// </summary>
    public ISearchExpression<TEntity> Convert(ISearchElement search_element)
    {
        // Recurses through the tree; the result has the same shape, with each condition replaced
        // by an expression from the factory.
        switch (search_element)
        {
            case AndSearchGrouping and_grouping:
                return new AndExpression<TEntity>(and_grouping.Select(e => Convert(e)).ToArray());
            case OrSearchGrouping or_grouping:
                return new OrExpression<TEntity>(or_grouping.Select(e => Convert(e)).ToArray());
            case SearchCondition search_condition:
                return _conditionFactory.Create(search_condition);
            default:
                // The message reads GetType, so a null element throws NullReferenceException
                // rather than ArgumentException.
                throw new ArgumentException($"No handler for search_element type '{search_element.GetType().Name}'", nameof(search_element));
        }
    }
}
