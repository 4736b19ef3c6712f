/*
 * Init-only search parameters: the query and sort expressions, the fields to display, and a result
 * limit.
 */
namespace PriraTor.Connectors.TalnoRel.Service.Actions;

internal record SearchOptions
{
    public IReadOnlyList<string> DisplayFields { get; init; }

    public string QueryExpression { get; init; }

    public string SortExpression { get; init; }

    public int ResultsLimit { get; init; }
}
