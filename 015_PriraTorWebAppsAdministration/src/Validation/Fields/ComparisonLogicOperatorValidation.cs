/*
 * How validation comparisons are combined: AND, which is 0 and so the default, or OR.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
	public enum ComparisonLogicOperatorValidation : int
	{ 
		AND = 0, 
		OR = 1
	}
}
