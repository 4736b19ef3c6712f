/*
 * Holds a results limit and display field names, both set only at initialisation.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

internal record SearchSettings
{
    public int ResultsLimit { get; init; }
    public List<string> DisplayFields { get; init; }
}
