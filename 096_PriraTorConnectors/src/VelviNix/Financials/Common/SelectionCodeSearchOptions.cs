/*
 * Carries the inputs for a selection code search: an optional filter expression and five fields,
 * each matched by equality when non-empty and joined by LogicalOperator.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record SelectionCodeSearchOptions
{
	public string FilterExpression { get; init; }
	public bool UseFilterExpressionInSearchWindow { get; init; }

	public string Description { get; init; }

	public string SelectionType { get; init; }

	public string ShortDescription { get; init; }

	public string StatusCode { get; init; }

	public string SelectionCode { get; init; }

	public LogicalOperators LogicalOperator { get; init; }
}
