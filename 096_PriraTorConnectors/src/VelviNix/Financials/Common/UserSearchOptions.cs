/*
 * Immutable user search criteria; UserSearchMapper adds a condition for each non-empty string and
 * for a set AccountDisabled, joined by LogicalOperator.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record UserSearchOptions
{
    public string? Portal { get; init; }
    public string? UserId { get; init; }
    public string? GivenName { get; init; }
    public string? FamilyName { get; init; }
    public string? Email { get; init; }
    public bool? AccountDisabled { get; init; }
    public LogicalOperators LogicalOperator { get; init; }
}
