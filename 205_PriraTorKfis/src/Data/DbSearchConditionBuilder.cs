/*
 * Turns one column's search settings into condition text of the form "column operator value". It
 * first rewrites Begins With and Contains into Like with % wildcards, quotes the column name
 * through the supplied ISearchQueryBuilder and applies case folding. It then formats the value by
 * column type: string values are always quoted, date values get the date delimiter when they parse
 * as dates, and other values stay bare when they parse as decimals. Between values are split on "
 * and " and joined back with " And ".
 */
namespace PriraTor.Kfis.Data;

using Configuration.Models;
using Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Data;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

public class DbSearchConditionBuilder
{
	private readonly ILogger _logger;

	public DbSearchConditionBuilder(ILogger logger)
		{ _logger = logger; }

	public DbSearchConditionBuilder ()
		: this (NullLogger.Instance) { }

	/// <summary>
	/// For example, Contains with "ab*c" becomes "ab%c", then "%ab%c", then "%ab%c%", and the
	/// operator becomes Like. A string column then yields the quoted column name, Like, and the
	/// quoted pattern.
	/// </summary>
	public string CreateCondition (ISearchQueryBuilder search_query_builder, string column_name, DbDataTypes column_type, string operator_value, string conditional_value, DbCaseTypes column_case, string date_delimiter)
	{
		switch (operator_value)
		{
			case DbSearchOperators.OPERATOR_LIKE:
				// A * typed by the user is mapped to the SQL wildcard %.
				conditional_value = conditional_value.Replace ('*', '%');
				break;
			case DbSearchOperators.OPERATOR_BEGINS_WITH:
				conditional_value = conditional_value.Replace ('*', '%');
				if (!conditional_value.EndsWith ("%"))
					conditional_value += "%";
				operator_value = DbSearchOperators.OPERATOR_LIKE;
				break;
			case DbSearchOperators.OPERATOR_CONTAINS:
				conditional_value = conditional_value.Replace ('*', '%');
				if (!conditional_value.StartsWith ("%"))
					conditional_value = "%" + conditional_value;
				if (!conditional_value.EndsWith ("%"))
					conditional_value += "%";
				operator_value = DbSearchOperators.OPERATOR_LIKE;
				break;

		}
		// Quoting happens before case folding, so UPPER and lower also fold the quotes and name
		// that QuoteColumnName returns.
		column_name = search_query_builder.QuoteColumnName(column_name);

		// UPPER and lower fold both the column name and the value, while ALLUPPER and alllower
		// fold only the value. Any other case type leaves both unchanged.
		switch (column_case) 
		{
			case DbCaseTypes.UPPER:
				column_name = column_name.ToUpper ();
				conditional_value = conditional_value.ToUpper();
				break;
			case DbCaseTypes.ALLUPPER:
				conditional_value = conditional_value.ToUpper();
				break;
			case DbCaseTypes.lower:
				column_name = column_name.ToLower ();
				conditional_value = conditional_value.ToLower();
				break;
			case DbCaseTypes.alllower:
				conditional_value = conditional_value.ToLower();
				break;
		}

		// String columns always get one quoted value, even for Between, so the " and " split is
		// never applied to them.
		if (DbDataType.IsStringDBType (column_type))
		{
			return $"{column_name} {operator_value} {SqlValue.Quote (conditional_value)}";
		}

		if (DbDataType.IsDateDBType (column_type))
		{
			if (operator_value == DbSearchOperators.OPERATOR_BETWEEN)
			{
				// For example, "2020-01-02 and 2020-03-04" splits into two parts, and each part
				// goes through DateLiteral before being joined with " And ".
				var date_values = SplitBetweenValues (conditional_value).Select (v => DateLiteral (v, date_delimiter));
				return $"{column_name} {operator_value} {string.Join (" And ", date_values)}";
			}

			return $"{column_name} {operator_value} {DateLiteral (conditional_value, date_delimiter)}";
		}

		if (operator_value == DbSearchOperators.OPERATOR_BETWEEN)
		{
			var numeric_values = SplitBetweenValues (conditional_value).Select (NumericLiteral);
			return $"{column_name} {operator_value} {string.Join (" And ", numeric_values)}";
		}

		return $"{column_name} {operator_value} {NumericLiteral (conditional_value)}";
	}

	/// <summary>
	/// Splits without regard to case on " and " with spaces around it, so "AND" splits but "1and2"
	/// does not. A value without the separator yields a single part.
	/// </summary>
	private static string[] SplitBetweenValues (string value) =>
		Regex.Split (value, " and ", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

	/// <summary>
	/// Uses invariant culture with NumberStyles.Float, so "1.5" and "-2e3" stay bare, while "1,5"
	/// fails to parse and is quoted.
	/// </summary>
	private static string NumericLiteral (string value)
	{
		if (decimal.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
			return value;
		return SqlValue.Quote (value);
	}

	/// <summary>
	/// Wraps the value in the delimiter only when it parses as a date under the current or
	/// invariant culture, contains no single quote, and the delimiter is non-empty and not already
	/// in the value. Otherwise the value is quoted like text.
	/// </summary>
	private static string DateLiteral (string value, string date_delimiter)
	{
		var is_date =
			DateTime.TryParse (value, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out _) ||
			DateTime.TryParse (value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out _);
		if (is_date &&
			!value.Contains ('\'') &&
			!string.IsNullOrEmpty (date_delimiter) && !value.Contains (date_delimiter))
		{
			return $"{date_delimiter}{value}{date_delimiter}";
		}
		return SqlValue.Quote (value);
	}
}
