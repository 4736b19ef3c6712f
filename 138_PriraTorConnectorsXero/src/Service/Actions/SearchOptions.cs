/*
 * Search input: query expression and result limit are marked Required; unit decimal places is
 * optional and is zero when not set.
 */
using PriraTor.Connectors.Sdk.Validation;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal record SearchOptions {
    [Required]
    public string QueryExpression { get; init; }
    [Required]
    public int ResultsLimit { get; init; }
    public int UnitDecimalPlaces { get; init; }
}
