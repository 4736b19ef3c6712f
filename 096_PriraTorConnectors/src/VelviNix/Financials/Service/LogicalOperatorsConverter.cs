/*
 * Converts the SDK's search logical operator into the financials common LogicalOperators, as an
 * extension method.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service
{
    using PriraTor.Connectors.VelviNix.Financials.Common;

    internal static class LogicalOperatorsConverter
    {
        public static LogicalOperators ToLogicalOperator(this Connectors.Sdk.Service.Actions.Search.LogicalOperators input)
        {
            switch (input)
            {
                case Connectors.Sdk.Service.Actions.Search.LogicalOperators.And:
                    return LogicalOperators.And;
                // Every value other than And, including Or, maps to Or.
                default:
                    return LogicalOperators.Or;
            }
        }
    }
}
