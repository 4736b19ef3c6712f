/*
 * Checks whether a table exists by running a select that returns no rows, and extracts table names
 * from SQL text with a regular expression.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data
{
	public class SqlTable
	{
		private readonly ILogger _logger;

		public SqlTable()
			: this(NullLogger.Instance)
		{ }

		public SqlTable( ILogger logger)
		{
			_logger = logger;
		}

		public bool Exists(DbConnection database_connection, string table_name, bool log_errors)
		{
			try {
				// Select no rows from the table to check if it exists
				using (var command = database_connection.CreateCommand()) {
					// Any failure, including permission or syntax errors, counts as the table
					// being absent.
					command.CommandText = "select * from " + table_name + " where 0 = 1";
					using (command.ExecuteReader()) { }
				}
				return true;
			} catch (Exception ex) {
				if (log_errors) {
					_logger.LogDebug("Table does not exist: " + ex.Message);
				}
			}
			return false;
		}

		public IEnumerable<string> GetTableNamesFromQuery(string sql_query)
		{
			try {
				// Takes the word after FROM, INTO or UPDATE plus a single space. For example,
				// "SELECT * FROM [Order Lines] JOIN items" gives only "Order Lines", and dbo.x
				// gives "dbo", because the dot is not matched.
				var table_names =
					Regex.Matches(sql_query, @"(?<=\b(FROM|INTO|UPDATE) )(\[[^\]]+\]|[A-Z0-9_]+)", RegexOptions.IgnoreCase)
					     .OfType<Match>()
					     .Select(match => match.Value.TrimStart('[').TrimEnd(']'))
					     .Distinct();

				return table_names;
			} catch (Exception e) {
				_logger.LogError(e, e.Message);
				return null;
			}
		}
	}
}
