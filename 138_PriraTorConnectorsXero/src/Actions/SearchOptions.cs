/*
 * Bundles a query expression, result cap and unit decimal places, settable only at initialization.
 */
namespace PriraTor.Connectors.Xero.Actions;

record SearchOptions
{
    public string QueryExpression { get; init; }
    
    public int ResultsLimit { get; init; }
    
    public int UnitDecimalPlaces { get; init; }
}
