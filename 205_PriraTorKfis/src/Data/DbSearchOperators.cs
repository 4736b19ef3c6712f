/*
 * Defines the operator strings used in search conditions and the three operator lists that
 * DbDataType offers for each column type. Begins With and Contains are not emitted as written:
 * DbSearchConditionBuilder rewrites both to Like, while Like and Between go into the condition
 * unchanged.
 */
namespace PriraTor.Kfis.Data;

public static class DbSearchOperators
{
	public const string OPERATOR_EQUAL = "=";
	public const string OPERATOR_NOT_EQUAL = "<>";
	public const string OPERATOR_LESS_THAN = "<";
	public const string OPERATOR_GREATER_THAN = ">";
	public const string OPERATOR_LESS_THAN_OR_EQUAL = "<=";
	public const string OPERATOR_GREATER_THAN_OR_EQUAL = ">=";
	public const string OPERATOR_BEGINS_WITH = "Begins With";
	public const string OPERATOR_LIKE = "Like";
	public const string OPERATOR_CONTAINS = "Contains";
	public const string OPERATOR_BETWEEN = "Between";

	/// <summary>
	/// All three lists share these six comparisons. STRING_OPERATORS puts the three pattern
	/// operators before them, and NUMERIC_OPERATORS adds Between after them.
	/// </summary>
	public static readonly string[] COMMON_OPERATORS = new [] {
		OPERATOR_EQUAL,
		OPERATOR_LESS_THAN,
		OPERATOR_LESS_THAN_OR_EQUAL,
		OPERATOR_GREATER_THAN,
		OPERATOR_GREATER_THAN_OR_EQUAL,
		OPERATOR_NOT_EQUAL,
	};

	public static readonly string[] STRING_OPERATORS = new[] {
		OPERATOR_BEGINS_WITH,
		OPERATOR_LIKE,
		OPERATOR_CONTAINS,
		OPERATOR_EQUAL,
		OPERATOR_LESS_THAN,
		OPERATOR_LESS_THAN_OR_EQUAL,
		OPERATOR_GREATER_THAN,
		OPERATOR_GREATER_THAN_OR_EQUAL,
		OPERATOR_NOT_EQUAL,
	};
	
	
	public static readonly string[] NUMERIC_OPERATORS = new[] {
		OPERATOR_EQUAL,
		OPERATOR_LESS_THAN,
		OPERATOR_LESS_THAN_OR_EQUAL,
		OPERATOR_GREATER_THAN,
		OPERATOR_GREATER_THAN_OR_EQUAL,
		OPERATOR_NOT_EQUAL,
		OPERATOR_BETWEEN,
	};
}
