/*
 * Sorts DbDataTypes values into integer, positive-integer, numeric, date and string groups, and
 * uses those groups to choose the operator list and default operator a search column offers. The
 * groups overlap: Byte is in both the integer and positive-integer groups.
 */
namespace PriraTor.Kfis.Data;

using Configuration.Models;

public static class DbDataType
{
	/// <summary>
	/// Byte also appears in IsPositiveIntegerDBType, so both checks return true for it.
	/// </summary>
	public static bool IsIntegerDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.ShortInt:
			case DbDataTypes.Integer:
			case DbDataTypes.Byte:
			case DbDataTypes.UpperLongInt:
				result = true;
				break;
		}

		return result;
	}

	public static bool IsPositiveIntegerDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.Byte:
			case DbDataTypes.PositiveShortInt:
			case DbDataTypes.PositiveInteger:
			case DbDataTypes.PositiveUpperLongInt:
				result = true;
				break;
		}

		return result;
	}

	/// <summary>
	/// Covers only the non-integer kinds; integer kinds are tested by the two methods above.
	/// </summary>
	public static bool IsNumericDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.Float:
			case DbDataTypes.Double:
			case DbDataTypes.Money:
			case DbDataTypes.Decimal:
			case DbDataTypes.Numeric:
			case DbDataTypes.NonPointDecimal:
				result = true;
				break;
		}

		return result;
	}


	/// <summary>
	/// Time counts as a date type here, so DbSearchConditionBuilder formats its values as date
	/// literals.
	/// </summary>
	public static bool IsDateDBType(DbDataTypes db_type_index)
	{
		var result = false;
		switch (db_type_index)
		{
			case DbDataTypes.Date:
			case DbDataTypes.DbDate:
			case DbDataTypes.Time:
			case DbDataTypes.DateTime:
				result = true;
				break;
		}

		return result;
	}

	public static bool IsStringDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.String:
			case DbDataTypes.Variant:
			case DbDataTypes.Char:
			case DbDataTypes.FixedChar:
			case DbDataTypes.VarChar:
			case DbDataTypes.Text:
			case DbDataTypes.OdbcChar:
			case DbDataTypes.OdbcText:
				result = true;
				break;
		}

		return result;
	}

	/// <summary>
	/// Checks strings first, then any of the three number groups. Every other type, dates included,
	/// falls back to COMMON_OPERATORS, which has no Between.
	/// </summary>
	public static string[] ValidOperatorsForDbDataType(DbDataTypes type)
	{
		if (IsStringDBType (type))
		{
			return DbSearchOperators.STRING_OPERATORS;
		}

		if (IsIntegerDBType (type) ||
			IsNumericDBType (type) ||
			IsPositiveIntegerDBType (type))
		{
			return DbSearchOperators.NUMERIC_OPERATORS;
		}

		return DbSearchOperators.COMMON_OPERATORS;
	}

	/// <summary>
	/// Only string types get Begins With; every other type defaults to "=".
	/// </summary>
	public static string DefaultOperatorForDbDataType(DbDataTypes type)
	{
		if (IsStringDBType (type))
		{
			return DbSearchOperators.OPERATOR_BEGINS_WITH;
		}

		return DbSearchOperators.OPERATOR_EQUAL;
	}
}
