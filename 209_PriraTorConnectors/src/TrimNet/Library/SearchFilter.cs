/*
 * One filter as field, operator and value strings plus a logical operator; nothing here parses or
 * checks them.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public class SearchFilter
    {
        public LogicalOperators LogicalOperator { get; set; }

        public string Field { get; set; }

        public string Operator { get; set; }

        public string Value { get; set; }
    }
}
