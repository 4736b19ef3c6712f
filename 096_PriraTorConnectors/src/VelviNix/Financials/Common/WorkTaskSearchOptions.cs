using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.VelviNix.Financials.Common
{
    /// <summary>
    /// Filter parameters for Work Tasks based on Work System
    /// </summary>
    public record WorkTaskSearchOptions
    {
        /// <summary>
        /// Filter expression to be applied
        /// </summary>
        public required string FilterExpression { get; init; }
        /// <summary>
        /// Disabled when expression is applied in the API directly
        /// </summary>
        public required bool UseFilterExpressionInSearchWindow { get; init; }
        /// <summary>
        /// Work system to which tasks belongs
        /// </summary>
        public required string WorkSystem { get; init; }
        /// <summary>
        /// Task Number
        /// </summary>
        public required string TaskNumber { get; init; }
        /// <summary>
        /// Task state
        /// </summary>
        public required string TaskStatus { get; init; }
        /// <summary>
        /// Logical operator combining the filters, always And
        /// </summary>
        public LogicalOperators LogicalOperator => LogicalOperators.And;
    }
}
