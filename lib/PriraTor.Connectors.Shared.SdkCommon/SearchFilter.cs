namespace PriraTor.Connectors.Shared.SdkCommon.Models
{
    /// <summary>How a search condition joins the conditions before it.</summary>
    public enum LogicalOperators
    {
        And,
        Or
    }

    /// <summary>A single search condition: a field, an operator and a value, and how it joins the conditions around it.</summary>
    public class SearchFilter
    {
        public LogicalOperators LogicalOperator { get; set; }
        public string Field { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
    }
}
