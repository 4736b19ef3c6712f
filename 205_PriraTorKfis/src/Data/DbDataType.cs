namespace PriraTor.Kfis.Data;

using Configuration.Models;

/// <summary>
/// Groups database types into families that drive operator choice and literal formatting.
/// </summary>
public static class DbDataType
{
	public static bool IsIntegerDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.DbSmallInt:
			case DbDataTypes.DbInteger:
			case DbDataTypes.DbUnsignedTinyInt:
			// Byte is both here and in the positive-integer group; either match picks numeric
			// operators.
			case DbDataTypes.DbBigInt:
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
			case DbDataTypes.DbUnsignedTinyInt:
			case DbDataTypes.DbUnsignedSmallInt:
			case DbDataTypes.DbUnsignedInt:
			case DbDataTypes.DbUnsignedBigInt:
				result = true;
				break;
		}

		return result;
	}

	public static bool IsNumericDBType(DbDataTypes db_type_index)
	{
		var result = false;

		switch (db_type_index)
		{
			case DbDataTypes.DbSingle:
			case DbDataTypes.DbDouble:
			case DbDataTypes.DbCurrency:
			case DbDataTypes.DbDecimal:
			case DbDataTypes.DbNumeric:
			case DbDataTypes.DbVarNumeric:
				result = true;
				break;
		}

		return result;
	}


	public static bool IsDateDBType(DbDataTypes db_type_index)
	{
		var result = false;
		switch (db_type_index)
		{
			case DbDataTypes.DbDBDate:
			case DbDataTypes.DbDate:
			case DbDataTypes.DbDBTime:
			case DbDataTypes.DbDBTimeStamp:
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
			case DbDataTypes.DbBSTR:
			case DbDataTypes.DbVariant:
			case DbDataTypes.DbChar:
			case DbDataTypes.DbWChar:
			case DbDataTypes.DbVarChar:
			case DbDataTypes.DbLongVarChar:
			case DbDataTypes.DbVarWChar:
			case DbDataTypes.DbLongVarWChar:
				result = true;
				break;
		}

		return result;
	}

	/// <summary>
	/// Strings get pattern operators, number families add Between, and all other types get
	/// comparisons only.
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
	/// Strings default to prefix matching, every other type to equality.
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
