/*
 * Maps the connector SDK's filter operators onto the financials API's search operators, one to one
 * for Contains, NotEquals, Equals and StartsWith.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using InputOperators = PriraTor.WebApps.Connectors.Sdk.Actions.Search.FilterOperators;

namespace PriraTor.Connectors.VelviNix.Financials.Actions;

internal static class FilterOperatorConverter
{
    /// <summary>
    /// Any other operator throws ArgumentException rather than falling back to a default, so an
    /// unsupported filter fails instead of running a different search.
    /// </summary>
    public static global::VelviNix.FinancialsApis.Search.SearchOperators ToSearchOperator(InputOperators input)
        => input switch
        {
            InputOperators.Contains => global::VelviNix.FinancialsApis.Search.SearchOperators.Contains,
            InputOperators.NotEquals => global::VelviNix.FinancialsApis.Search.SearchOperators.NotEqual,
            InputOperators.Equals => global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
            InputOperators.StartsWith => global::VelviNix.FinancialsApis.Search.SearchOperators.StartsWith,
            _ => throw new ArgumentException($"Filter operator {input} is not supported", nameof(input))
        };
    
}
