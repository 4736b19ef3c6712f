/*
 * Holds the init-only inputs of a job search: display fields, query and sort text, and the window
 * query flag.
 */
namespace PriraTor.Connectors.TalnoRel.Client.Actions;

internal record SearchOptions
{
    public required IReadOnlyList<string> DisplayFields { get; init; }
    public required string QueryExpression { get; init; }
    public required string SortExpression { get; init; }
    public required bool UseQueryExpressionInSearchWindow { get; init; }
}
