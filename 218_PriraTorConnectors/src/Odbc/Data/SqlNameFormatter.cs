/*
 * Wraps SQL object names in identifier quotes that suit a connection. If an
 * ISqlIdentifierFormatter is supplied, it does the quoting. Otherwise the style comes from the
 * date expression SqlDate probes: square brackets in general, double quotes for SYSDATE, and names
 * unchanged when the expression is empty. The chosen function is cached per connection string in a
 * static dictionary. FormatUserSqlObjectName adds extra rules for user-typed names: already-quoted
 * input is kept as given, and changed results are upper-cased on SYSDATE connections.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace PriraTor.Connectors.Odbc.Data
{
    class SqlNameFormatter
    {

        public SqlNameFormatter(ILogger logger)
        {
            _logger = logger;
        }

        public SqlNameFormatter() : this(NullLogger.Instance)
        {
        }

        /// <summary>
        /// A name longer than two characters that already starts and ends with a matching [],
        /// double-quote or backtick pair is returned as given. When a formatter is supplied and the
        /// result keeps the input's first and last characters, the original input is returned
        /// instead of the result.
        /// </summary>
        public string FormatUserSqlObjectName(ISqlIdentifierFormatter identifier_formatter, DbConnection connection, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            var first_char = name[0];
            var last_char = name.Last();

            if (name.Length > 2)
            {
                /*
                 * Do not modify pre-quoted names
                 */
                if ((first_char == '[' && last_char == ']') || (first_char == '"' && last_char == '"') || (first_char == '`' && last_char == '`'))
                {
                    return name;
                }
            }
            var result = FormatSqlObjectName(identifier_formatter, connection, name);

            if (identifier_formatter != null && name.Length > 2 && first_char == result[0] && last_char == result.Last())
            {
                /*
                 * If the result was not modified don't modify the user input
                 */
                return name;
            }

            // This calls SqlDate again, whose cache makes the call cheap after the first probe,
            // and it throws if no expression can be determined. Example: on a SYSDATE connection
            // with no formatter, my.table becomes "my"."table" and then "MY"."TABLE".
            if (string.Equals(new SqlDate(_logger).CurrentDateKeywordForConnection(connection), "SYSDATE", StringComparison.CurrentCultureIgnoreCase) && result != name)
            {
                /*
                 * Oracle does not like these used in a select - double quotes should mean CaSe SeNsItIvE but SqlServer and others do ok so convert to uppercase first then wrap
                 */
                return result?.ToUpper();
            }

            return result;
        }

        /// <summary>
        /// A supplied formatter always wins and nothing is cached. Otherwise the per-connection
        /// choice is read under the lock. On a miss, the date expression is probed and the choice
        /// stored. Two callers that miss together both probe, and the later write replaces the
        /// earlier.
        /// </summary>
        public string FormatSqlObjectName(ISqlIdentifierFormatter identifier_formatter, DbConnection connection, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            if (identifier_formatter != null)
            {
                return identifier_formatter.Quote(name);
            }

            string connection_string = connection.ConnectionString;

            Func<string, string> formatter;
            bool found;
            lock (_nameFormatterPerConnection)
            {
                found = _nameFormatterPerConnection.TryGetValue(connection_string, out formatter);
            }
            if (!found)
            {
                string date_function = new SqlDate(_logger).CurrentDateKeywordForConnection(connection);

                if (string.IsNullOrEmpty(date_function))
                {
                    formatter = FormatUnknownSqlObjectName;
                }
                else if (string.Equals(date_function, "SYSDATE", StringComparison.CurrentCultureIgnoreCase))
                {
                    formatter = FormatOracleSqlObjectName;
                }
                else
                {
                    formatter = FormatSqlServerObjectName;
                }
                lock (_nameFormatterPerConnection)
                {
                    _nameFormatterPerConnection[connection_string] = formatter;
                }
            }

            return formatter(name);
        }

        /// <summary>
        /// Names that already contain [ or ] are returned as they are. Dotted names are bracketed
        /// part by part and empty parts stay empty. For example, dbo.orders gives [dbo].[orders]
        /// and a..b gives [a]..[b].
        /// </summary>
        public static string FormatSqlServerObjectName(string object_name)
        {
            if (!string.IsNullOrEmpty(object_name) && object_name.IndexOfAny(_brackets) == -1)
            {
                if (object_name.Contains('.'))
                {
                    return string.Join(".", object_name.Split('.').Select(on => (!string.IsNullOrEmpty(on)) ? "[" + on + "]" : string.Empty));
                }
                else
                {
                    return "[" + object_name + "]";
                }
            }
            return object_name;
        }

        /// <summary>
        /// Same scheme with double quotes, skipping any name that already contains one; schema.t
        /// gives "schema"."t".
        /// </summary>
        public static string FormatOracleSqlObjectName(string object_name)
        {
            if (!string.IsNullOrEmpty(object_name) && object_name.IndexOf('"') == -1)
            {
                if (object_name.Contains('.'))
                {
                    return string.Join(".", object_name.Split('.').Select(on => (!string.IsNullOrEmpty(on)) ? "\"" + on + "\"" : string.Empty));
                }
                else
                {
                    return "\"" + object_name + "\"";
                }
            }
            return object_name;
        }

        /// <summary>
        /// Chosen when the probed date expression is empty; names pass through unchanged.
        /// </summary>
        public static string FormatUnknownSqlObjectName(string object_name)
        {
            return object_name;
        }

        readonly ILogger _logger;

        /// <summary>
        /// Static and shared across instances; every read and write locks on the dictionary itself.
        /// </summary>
        static Dictionary<string, Func<string, string>> _nameFormatterPerConnection = new Dictionary<string, Func<string, string>>(StringComparer.CurrentCultureIgnoreCase);

        static char[] _brackets = new char[] { '[', ']' };
    }
}
