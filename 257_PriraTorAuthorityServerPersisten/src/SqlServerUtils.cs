// Written for the build: the SQL Server module's counterpart of the SQLite module's SqliteUtils, with
// the conversions and checks that its repositories and mappers call, for SQL Server column types.
using System;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Microsoft.Data.SqlClient;
using System.Data;

namespace PriraTor.AuthorityServer.Persistence.SqlServer;

internal static class SqlServerUtils
{
    private static ILogger _logger = LogManager.CreateLogger(typeof(SqlServerUtils));

    // SQL Server data types
    internal const string SQL_TEXT_TYPE = "NVARCHAR(MAX)";
    internal const string SQL_DATETIME_TYPE = "DATETIME";
    internal const string SQL_INT_TYPE = "INT";
    internal const string SQL_DECIMAL_TYPE = "DECIMAL";
    internal const string SQL_NUMERIC_TYPE = "NUMERIC";
    internal const string SQL_DOUBLE_TYPE = "DOUBLE";
    internal const string SQL_REAL_TYPE = "REAL";

    // PriraTor/SQLServerExpress data types
    internal const string DEFAULT_DATETIME_VALUE = "1900-01-01 00:00:00";

    /// <summary>
    /// Allows a letter or underscore first, then letters, digits or underscores, in any case; e.g.
    /// "Resp_2" passes and "2Resp" or "Resp-2" fails.
    /// </summary>
    private static readonly Regex TABLE_NAME_PATTERN =
        new Regex(@"^[A-Z_][A-Z0-9_]*$", RegexOptions.IgnoreCase);

#region Methods


    /// <summary>
    /// Table names are spliced straight into SQL text further down, so this check must run before
    /// any such use.
    /// </summary>
    internal static bool TableNameIsValid(string table_name)
    {
        return (!string.IsNullOrEmpty(table_name) && 
                TABLE_NAME_PATTERN.IsMatch(table_name));
    }

    internal static bool TableExists(IDbConnection connection, string table_name) => TableExists(connection, null, table_name);

    internal static bool TableExists(this IDbConnection connection, IDbTransaction transaction, string table_name)
    {
        if (TableNameIsValid(table_name))
        {
            try {
                using (var cmd = connection.CreateCommand()) {
                    // Commands on a connection with an open transaction must be enlisted in it.
                    cmd.Transaction = transaction;
                    cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @table_name";
                    var parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@table_name";
                    parameter.Value = table_name;
                    cmd.Parameters.Add(parameter);
                    return (cmd.ExecuteScalar() is object);
                }

            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "TableExists: SQL error");
            }
        } else {
            _logger.LogError("TableExists: Invalid table name '{0}'", table_name);
        }
        return false;
    }

    internal static int BooleanToSqlValue(bool value)
    {
        return (value ? 1 : 0);
    }

    internal static bool SqlValueToBoolean(object value, bool default_value = false)
    {
        // Null and DBNull both fall back to the default.
        if (value is DBNull || value == null) {
            return default_value;
        }
        try {
            // Only exactly 1 counts as true; 2 or -1 give false.
            return (Convert.ToInt32(value) == 1);
        } catch(Exception ex) {
            _logger.LogError(ex, "SqlValueToBoolean: Error converting to Boolean '{0}'", value);
        }
        return default_value;
    }

    internal static int SqlValueToInt32(object value, int default_value = 0)
    {
        if (value is DBNull || value == null) {
            return default_value;
        }
        try {
            return Convert.ToInt32(value);
        } catch(Exception ex) {
            _logger.LogError(ex, "SqlValueToInt32: Error converting to Int32 '{0}'", value);
        }
        return default_value;
    }

    internal static string SqlValueToString(object value, string default_value = "")
    {
        if (value is DBNull || value == null) {
            return default_value;
        }
        string result;
        if (value is DateTime)
        {
            try {
                // make sure to write datetime in a consistent format
                var dt = (DateTime)value;
                // The "s" format gives a sortable ISO form, e.g. 2020-03-04T05:06:07, with no
                // fraction or zone.
                result = dt.ToString("s");
                return result;
            } catch(Exception ex) {
                _logger.LogError(ex, "SqlValueToString: Unexpected value for a DateTime '{0}'", value);
                result = default_value;
            }
        } else {
            try {
                result = value.ToString();
            } catch(Exception ex) {
                _logger.LogError(ex, "SqlValueToString: Error converting to String '{0}'", value);
                result = default_value;
            }
        }
        return result;
    }

    internal static DateTime SqlValueToDateTime(object value, DateTime? default_value = null)
    {
        // A null default becomes DateTime.MinValue.
        if (default_value == null) {
            default_value = DateTime.MinValue;
        }
        if (value is DBNull || value == null) {
            return (DateTime)default_value;
        }
        try {
            return Convert.ToDateTime(value);
        } catch(Exception ex) {
            _logger.LogError(ex, "SqlValueToDateTime: Error converting to DateTime '{0}'", value);
        }
        return (DateTime)default_value;
    }

    internal static string SqlValueToPriraTorType(object value, string default_value = "string")
    {
        if (value is DBNull || value == null) {
            return default_value;
        }
        try {
            // A non-string value makes the cast throw, which is logged and returns the default.
            var typename = ((string)value).ToUpperInvariant();
            if (typename == SqlServerUtils.SQL_TEXT_TYPE ||
                typename.StartsWith("VARCHAR", StringComparison.InvariantCulture) || typename.StartsWith("NVARCHAR", StringComparison.InvariantCulture)) {
                return "string";
            } else if (typename == SqlServerUtils.SQL_DATETIME_TYPE) {
                return "datetime";
            } else if (typename == SqlServerUtils.SQL_INT_TYPE) {
                return "int";
            } else if (typename == SqlServerUtils.SQL_DOUBLE_TYPE ||
                       typename == SqlServerUtils.SQL_REAL_TYPE) {
                return "double";
            } else if (typename == SqlServerUtils.SQL_DECIMAL_TYPE ||
                       typename == SqlServerUtils.SQL_NUMERIC_TYPE) {
                return "decimal";
            }
            // Unknown SQL Server types also map to "string".
            return "string";
        } catch(Exception ex) {
            _logger.LogError(ex, "SqlValueToPriraTorType: Error converting to String '{0}'", value);
        }
        return default_value;
    }

    internal static string PriraTorTypeToSqlType(string prirator_type)
    {
        switch (prirator_type) {
            case "string":  return SQL_TEXT_TYPE;
            case "datetime":return SQL_DATETIME_TYPE;
            case "int":     return SQL_INT_TYPE;
            case "double":  return SQL_DOUBLE_TYPE;
            case "decimal": return SQL_DECIMAL_TYPE;
            // Unknown types become TEXT, so the two mappings round-trip only for the five listed
            // types.
            default:        return SQL_TEXT_TYPE;
        }
    }

    internal static string DefaultValueForColumnType(string sql_type)
    {
        switch (sql_type) {
            // Datetime defaults are quoted SQL literals; numeric ones are bare zeros; others are
            // an empty quoted string.
            case SQL_DATETIME_TYPE:  return $"'{DEFAULT_DATETIME_VALUE}'";
            case SQL_INT_TYPE: return "0";
            case SQL_DOUBLE_TYPE: return "0";
            case SQL_DECIMAL_TYPE: return "0";
            default:        return "''";
        }
    }

#endregion
}
