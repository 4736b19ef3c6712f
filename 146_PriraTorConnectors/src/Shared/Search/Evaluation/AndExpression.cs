namespace PriraTor.Connectors.Shared.Search.Evaluation;

/// <summary>
/// A And switch that evaluates to true if all it's child elements evaluate to true.
/// </summary>
internal class AndExpression<TEntity>(IReadOnlyList<ISearchExpression<TEntity>> elements) : GroupingExpression<TEntity>(elements)
{
    /// <summary>
    /// Stops at the first child that returns false, and is true for an empty list.
    /// </summary>
    public override bool Evaluate(TEntity entity) => Elements.All(e => e.Evaluate(entity));
}
