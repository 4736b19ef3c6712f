/*
 * Quotes table and column names for the connection's SQL dialect. A supplied
 * ISqlIdentifierFormatter decides when present. Otherwise the dialect comes from SqlDate's probe:
 * SYSDATE selects double quotes, any other non-empty function selects square brackets, and an
 * empty result leaves names unchanged. The chosen formatter is cached per connection string.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data
{
	public class SqlNameFormatter
	{
		private readonly ILogger _logger;
		/// <summary>
		/// The dialect is cached per connection string, shared and locked like the date cache.
		/// </summary>
		private static readonly Dictionary<string, Func<string, string>> _nameFormatterPerConnection =
			new Dictionary<string, Func<string, string>>(StringComparer.CurrentCultureIgnoreCase);

		/// <summary>
		/// A bracket anywhere in a name means it is already quoted, at least in part.
		/// </summary>
		private static readonly char[] _brackets = { '[', ']' };

		public SqlNameFormatter(ILogger logger)
		{
			_logger = logger;
		}

		public SqlNameFormatter()
			: this(NullLogger.Instance)
		{ }

		public string FormatUserSqlObjectName(ISqlIdentifierFormatter identifier_formatter, DbConnection connection, string name)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			char first = name[0];
			char last = name.Last();

			// Names already wrapped in brackets, double quotes or backticks are returned
			// unchanged; a name must be longer than two characters, so "[]" does not count.
			if (name.Length > 2 &&
				((first == '[' && last == ']') ||
					(first == '"' && last == '"') ||
					(first == '`' && last == '`')))
				return name;

			var object_name = FormatSqlObjectName(identifier_formatter, connection,  name);

			// If the supplied formatter kept the input's outer characters, the input is treated as
			// already acceptable and returned as given.
			if (identifier_formatter != null &&
				name.Length > 2 &&
				first == object_name[0] &&
				last == object_name.Last()) {
				return name;
			}

			// For Oracle, a name that quoting changed is uppercased, since Oracle stores unquoted
			// names in upper case, e.g. orders becomes "orders" and then "ORDERS".
			if (string.Equals(new SqlDate(_logger).CurrentDateKeywordForConnection( connection ), "SYSDATE", StringComparison.CurrentCultureIgnoreCase)) {
				if (object_name != name)
					return object_name.ToUpper();                    
			}

			return object_name;
		}

		public string FormatSqlObjectName(ISqlIdentifierFormatter identifier_formatter, DbConnection connection, string name)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			if (identifier_formatter != null) {
				return identifier_formatter.Quote(name);
			}

			string connection_string = connection.ConnectionString;
			Func<string, string> remote_name_formatter;
			bool found;
			// The lookup and the store are locked separately, so two threads may both probe one
			// new connection; both store the same kind of formatter.
			lock (_nameFormatterPerConnection)
				found = _nameFormatterPerConnection.TryGetValue(connection_string, out remote_name_formatter);
			if (!found) {
				string date_function = new SqlDate(_logger).CurrentDateKeywordForConnection(connection);

				if (string.IsNullOrEmpty(date_function))
					remote_name_formatter = FormatUnknownSqlObjectName;
				else if (string.Equals(date_function, "SYSDATE", StringComparison.CurrentCultureIgnoreCase))
					remote_name_formatter = FormatOracleSqlObjectName;
				else
					remote_name_formatter = FormatSqlServerObjectName;

				lock (_nameFormatterPerConnection)
					_nameFormatterPerConnection[connection_string] = remote_name_formatter;
			}
			return remote_name_formatter(name);
		}

		/// <summary>
		/// For example, dbo.Orders gives [dbo].[Orders]; empty parts stay empty, so a..b gives
		/// [a]..[b].
		/// </summary>
		public static string FormatSqlServerObjectName(string object_name)
		{
			if (string.IsNullOrEmpty(object_name))
				return object_name;

			if (object_name.IndexOfAny(_brackets) > -1)
				return object_name;

			if (object_name.Contains('.')) {
				var parts = object_name.Split( '.' );
				return string.Join(".", parts.Select( on => !string.IsNullOrEmpty( on ) ? "[" + on + "]" : string.Empty ).ToArray());
			}

			return "[" + object_name + "]";
		}

		/// <summary>
		/// For example, hr.emp gives "hr"."emp"; a name that already contains any double quote is
		/// returned unchanged.
		/// </summary>
		public static string FormatOracleSqlObjectName(string object_name)
		{
			if (string.IsNullOrEmpty(object_name))
				return object_name;

			if (object_name.IndexOf('"') > -1)
				return object_name;

			if (object_name.Contains('.')) {
				var parts = object_name.Split( '.' );
				return string.Join(".", parts.Select( on => !string.IsNullOrEmpty( on ) ? "\"" + on + "\"" : string.Empty ).ToArray());
			}

			return "\"" + object_name + "\"";
		}

		public static string FormatUnknownSqlObjectName(string object_name)
		{
			return object_name;
		}
	}
}
