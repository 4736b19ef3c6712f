using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.Shared.Search.Evaluation
{
	/// <summary>
	/// A factory to convert a search condition into a searchable exprssion.
	/// </summary>
	internal interface ISearchExpressionConditionFactory<in TEntity>
	{
		#region Methods

		/// <summary>
		/// Creates the specified search condition.
		/// </summary>
		/// <param name="search_condition">The search condition.</param>
		/// <returns></returns>
		ISearchExpression<TEntity> Create(SearchCondition search_condition);

		#endregion
	}

	/// <summary>
	/// A search expression.
	/// </summary>
	internal interface ISearchExpression<in TEntity>
	{
		#region Methods

		/// <summary>
		/// Evaluates the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns></returns>
		bool Evaluate(TEntity entity);

		#endregion
	}
}
