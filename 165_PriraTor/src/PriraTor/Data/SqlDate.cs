/*
 * Finds which current-date expression a connection's database accepts by running SELECT with each
 * candidate in turn, caching the answer per connection string across all instances. The static
 * helpers then choose date-literal quoting and Oracle date conversion from that expression.
 * SqlNameFormatter uses the same answer to choose identifier quoting.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data
{
	public class SqlDate
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Shared across instances and threads under a lock, keyed by the full connection
		/// string, so every probe result is kept for the life of the process.
		/// </summary>
		private static Dictionary<string, string> _dateConnectionCache = new Dictionary<string, string>(
			StringComparer.CurrentCultureIgnoreCase);

		public SqlDate(ILogger logger)
		{
			_logger = logger;
		}

		public SqlDate()
			: this(NullLogger.Instance)
		{ }

		/// <summary>
		/// Candidates are tried in order NOW(), GETDATE(), DATETIME('now', 'localtime'), then
		/// SYSDATE, and the first whose SELECT runs wins. If all fail, it throws and caches
		/// nothing, so the next call probes again. Any other exception, such as a null connection,
		/// returns GETDATE() without caching.
		/// </summary>
		public string CurrentDateKeywordForConnection( DbConnection connection )
		{
			try {
				string date_function;
				lock (_dateConnectionCache)
					if (_dateConnectionCache.TryGetValue(connection.ConnectionString, out date_function))
						return date_function;

				date_function = "NOW()";
				if (!SupportsScalar(connection, date_function, out var error_message)) {
					date_function = "GETDATE()";
					if (!SupportsScalar(connection, date_function, out error_message)) {
						date_function = "DATETIME('now', 'localtime')";
						if (!SupportsScalar(connection, date_function, out error_message)) {
							date_function = "SYSDATE";
							// The SYSDATE probe needs FROM DUAL to form a valid SELECT, but only
							// SYSDATE is kept so callers can embed it in expressions.
							if (!SupportsScalar(connection, date_function + " FROM DUAL", out error_message)) {
								throw new SqlDateKeywordException(
									"Could not determine the supported date function for the database connection '" + connection.DataSource +
									"' - Last error " + error_message);
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(date_function))
					_logger.LogInformation(
						"Supported date function is '" + date_function +
						"' for the database connection '" + connection.DataSource + "'");
				else
					_logger.LogError(
						"Supported date function was not determined for the database connection '" + connection.DataSource + "'");
	                            
				// Locked and set by key, so two threads probing the same new connection at once
				// both keep the probed function.
				lock (_dateConnectionCache)
					_dateConnectionCache[connection.ConnectionString] = date_function;
	                            
				return date_function;
			}
			catch (SqlDateKeywordException)
			{
				throw;
			}
			catch (Exception ex)
			{
				_logger.LogError( ex, ex.Message );
				return "GETDATE()";               
			}
		}

		/// <summary>
		/// Any exception means the expression is unsupported, and its message is kept for the final
		/// error text.
		/// </summary>
		private static bool SupportsScalar(DbConnection database_connection, string scalar_name, out string error_message)
		{
			if (database_connection == null) {
				error_message = "Connection parameter is null";
				return false;
			}

			try {
				var query_sql = database_connection.CreateCommand();
				query_sql.CommandText = "SELECT " + scalar_name;
				query_sql.ExecuteScalar();
				error_message = null;
				return true;
			} catch (Exception e) {
				error_message = e.Message;
				return false;
			}
		}

		/// <summary>
		/// For example, "NOW()" gives "#" and "GETDATE()" gives "'".
		/// </summary>
		public static string DetermineSupportedDateQuotes(string date_function)
		{
			if (date_function.StartsWith("NOW", StringComparison.InvariantCultureIgnoreCase))
				return "#";

			return "'";
		}

		/// <summary>
		/// With SYSDATE, the quoted string is wrapped in TO_DATE with a year/month/day 24-hour
		/// format, so the input must follow that layout. For any other function the string is only
		/// quoted.
		/// </summary>
		public static string PrepareDateForOracle(string unquoted_date_string, string date_function)
		{
			if (date_function.Equals( "SYSDATE", StringComparison.InvariantCultureIgnoreCase ))
				return "TO_DATE(" + SqlValue.Quote(unquoted_date_string) + ",'YYYY/MM/DD HH24:MI:SS')";

			return SqlValue.Quote(unquoted_date_string);
		}
    }
}
