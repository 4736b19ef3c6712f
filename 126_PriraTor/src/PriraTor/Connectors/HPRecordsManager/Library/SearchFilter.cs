/*
 * Holds one search condition as a field, an operator string and a value, plus a logical operator.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library
{
	public class SearchFilter
	{
		public LogicalOperators LogicalOperator { get; set; }
		public string Field { get; set; }
		public string Operator { get; set; }
		public string Value { get; set; }
	}

}
