/*
 * Converts the SDK's search filter operators into the VelviNix financials search operators, as an
 * extension method on FilterOperators.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    using System;
    using Connectors.Sdk.Service.Actions.Search;
    using global::VelviNix.FinancialsApis.Search;

    internal static class FilterOperatorConverter
    {
        public static SearchOperators ToSearchOperator(this FilterOperators input)
        {
            switch (input)
            {
                case FilterOperators.Contains:
                    return SearchOperators.Contains;

                case FilterOperators.Like:
                    return SearchOperators.Like;
                case FilterOperators.EqualTo:
                    return SearchOperators.EqualTo;

                case FilterOperators.NotEqualTo:
                    return SearchOperators.NotEqualTo;

                // Only Contains, Like, EqualTo and NotEqualTo have a counterpart. Any other value
                // throws an ArgumentException that names the input parameter.
                default:
                    throw new ArgumentException($"Filter operator {input} is not supported", nameof(input));
            }
        }
    }
}
