/*
 * Finds which current-date expression a database connection accepts by running trial SELECTs, then
 * caches the answer per connection string in a static dictionary that every instance shares. Cache
 * keys ignore case, so connection strings that differ only in case share one entry. Two static
 * helpers build on the chosen expression: one picks the delimiter for date literals and the other
 * wraps a date in TO_DATE when the expression is SYSDATE. SqlNameFormatter calls this class to
 * choose its quoting style.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace PriraTor.Connectors.Odbc.Data
{
    class SqlDate
    {
        public SqlDate(ILogger logger)
        {
            _logger = logger;
        }

        public SqlDate() : this(NullLogger.Instance)
        {
        }

        /// <summary>
        /// Returns the cached expression if there is one. Otherwise it probes NOW(), GETDATE(),
        /// DATETIME('now', 'localtime') and SYSDATE FROM DUAL in that order and keeps the first
        /// that runs. Each probe executes a real command, so with a closed connection every probe
        /// fails and the method throws. SqlDateKeywordException is rethrown unchanged. Any other
        /// exception, such as a null connection failing on ConnectionString, is logged and answered
        /// with GETDATE(), which is not cached.
        /// </summary>
        public string CurrentDateKeywordForConnection(DbConnection connection)
        {
            try
            {
                string cached_date_function;
                // The lock is released before probing, so concurrent callers with the same
                // uncached string may each run the full probe sequence.
                lock (_dateConnectionCache)
                {
                    if (_dateConnectionCache.TryGetValue(connection.ConnectionString, out cached_date_function))
                    {
                        return cached_date_function;
                    }
                }
                string date_function = "NOW()";

                string error_message;
                if (!SupportsScalar(connection, date_function, out error_message))
                {
                    /*
                     * Attempt to determine date function.
                     * 
                     * Trial and error.
                     */
                    date_function = "GETDATE()";
                    if (!SupportsScalar(connection, date_function, out error_message))
                    {
                        date_function = "DATETIME('now', 'localtime')";
                        if (!SupportsScalar(connection, date_function, out error_message))
                        {
                            date_function = "SYSDATE";
                            // Only this probe appends FROM DUAL; the value stored and returned is
                            // the bare SYSDATE.
                            if (!SupportsScalar(connection, date_function + " FROM DUAL", out error_message))
                            {
                                // The message carries the last probe's error, so it describes only
                                // the SYSDATE attempt.
                                throw new SqlDateKeywordException("Could not determine the supported date function for the database connection '" + connection.Database + "' - Last error " + error_message);
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(date_function))
                {
                    _logger.LogInformation($"Supported date function is '{date_function}' for the database connection '{connection.Database}'");
                }
                else
                {
                    _logger.LogError("Supported date function was not determined for the database connection '" + connection.Database + "'");
                }

                // Locked and set by key, so two calls probing the same connection string at once
                // both keep the probed function.
                lock (_dateConnectionCache)
                {
                    _dateConnectionCache[connection.ConnectionString] = date_function;
                }

                return date_function;
            }
            catch (SqlDateKeywordException)
            {
                throw;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
                return "GETDATE()";
            }
        }

        /// <summary>
        /// Runs SELECT followed by the expression and discards the value. Any exception counts as
        /// unsupported and its message is passed out. A null connection returns false without
        /// running anything.
        /// </summary>
        static bool SupportsScalar(DbConnection database_connection, string scalar_name, out string error_message)
        {
            if (database_connection is null)
            {
                error_message = "Connection parameter is null";
                return false;
            }

            try
            {
                var command = database_connection.CreateCommand();
                command.CommandText = "SELECT " + scalar_name;
                command.ExecuteScalar();
                error_message = null;
                return true;
            }
            catch (Exception exception)
            {
                error_message = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Expressions starting with NOW in any case get # delimiters and all others get a single
        /// quote. For example NOW() gives # and GETDATE() gives '. A null argument throws.
        /// </summary>
        public static string DetermineSupportedDateQuotes(string date_function) => date_function.StartsWith("NOW", StringComparison.InvariantCultureIgnoreCase) ? "#" : "'";

        /// <summary>
        /// For SYSDATE, matched case-insensitively, the quoted text goes inside TO_DATE with the
        /// YYYY/MM/DD HH24:MI:SS format, so the input must already use that layout. Any other
        /// expression only gets quoting.
        /// </summary>
        public static string PrepareDateForOracle(string unquoted_date_string, string date_function)
        {
            if (date_function.Equals("SYSDATE", StringComparison.InvariantCultureIgnoreCase))
            {
                return "TO_DATE(" + SqlValue.Quote(unquoted_date_string) + ",'YYYY/MM/DD HH24:MI:SS')";
            }
            return SqlValue.Quote(unquoted_date_string);
        }

        readonly ILogger _logger;
        /// <summary>
        /// Shared by all instances and locked on itself for every read and write; keys use
        /// current-culture case-insensitive comparison.
        /// </summary>
        static Dictionary<string, string> _dateConnectionCache = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
    }
}
