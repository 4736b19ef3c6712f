/*
 * Stores CSV-loaded tables in a SQLite file and runs queries against it over one shared
 * connection. Query text passes through an ISqlQueryTranslator first, and the plain backing uses
 * one that returns the text unchanged. Loading a table drops any existing table of that name, then
 * creates and fills it in one transaction, writing each row as literal SQL text. Clear releases
 * the pooled SQLite connection, disposes it and deletes the database file.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using PriraTor.Data.Sqlite;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data.CsvDb.Sqlite
{
    public class CsvDatabaseSqliteBacking : CsvDatabaseTranslatedSqliteBacking
    {
        /// <summary>
        /// Queries run exactly as given, since the null translator returns its input.
        /// </summary>
        public CsvDatabaseSqliteBacking(string database_path, ILogger logger) : base(database_path, new NullSqlQueryTranslator(), logger) {}
    }

    public class NullSqlQueryTranslator : ISqlQueryTranslator
    {
        public string Translate(string query)
        {
            return query;
        }
    }

    public interface ISqlQueryTranslator
    {
        string Translate(string query);
    }

    public class CsvDatabaseTranslatedSqliteBacking : CsvSharedDatabaseBacking
    {
        readonly string _databasePath;
        private readonly ISqlQueryTranslator _sqlQueryTranslator;

        /// <summary>
        /// A new formatter instance is returned on every read.
        /// </summary>
        public override ISqlIdentifierFormatter SqlIdentifierFormatter => new SqliteIdentifierFormatter();

        public CsvDatabaseTranslatedSqliteBacking(string database_path, ISqlQueryTranslator sql_query_translator, ILogger logger) : base(logger)
        {
            _databasePath = database_path;
            _sqlQueryTranslator = sql_query_translator;
        }

        public override void Clear()
        {
            // Pooled SQLite connections can keep the database file open. Clearing this
            // connection's pool before base.Clear disposes it and OnClear deletes the file
            // releases them.
            if (SharedConnection is SqliteConnection sqlite_connection)
            {
                SqliteConnection.ClearPool(sqlite_connection);
            }

            base.Clear();
        }

        protected override void OnClear()
        {
            // A missing file is simply skipped.
            if (File.Exists(_databasePath))
            {
                File.Delete(_databasePath);
            }
        }

        protected override FluentResults.Result AddDataTable(DataTable table, string table_name)
        {
            // The trimmed and formatted name is the one the blank check, the drop, the create and
            // the inserts below all use.
            table_name = SqlNameFormatter.FormatSqlServerObjectName(table_name.Trim());
            
            if (string.IsNullOrWhiteSpace(table_name))
            {
                return new FluentResults.Error("Table name cannot be null or white space");
            }

            var connection = SharedConnection;
            if (connection == null)
            {
                return new FluentResults.Error("Connection unavailable");
            }

            var sql_query = new SqlQuery(_logger);

            // The drop runs before and outside the transaction below, so a later rollback does not
            // bring the dropped table back.
            if (new SqlTable(_logger).Exists(connection, table_name, log_errors: true))
            {
                var drop_result = sql_query.ExecuteNonQueryNoThrow(connection, $"DROP TABLE {table_name}");
                if (!drop_result.Succeeded)
                {
                    return new FluentResults.Error(drop_result.ErrorMessage);
                }
            }

            // The create and every insert share this transaction, so either the whole table is
            // stored or none of it is. The using statement disposes the transaction on every
            // return path.
            using var transaction = connection.BeginTransaction();
            var create_result = sql_query.ExecuteNonQueryNoThrow(connection, CreateTableScript(data_table: table, table_name: table_name), transaction: transaction);
            if (create_result.Succeeded == false)
            {
                transaction.Rollback();
                return new FluentResults.Error(create_result.ErrorMessage);
            }

            // The doubled braces leave a literal {0} placeholder, as in insert into T (a, b)
            // values ({0}); each row's joined cell values are then put into it through
            // string.Format.
            string insert_script = $"insert into {table_name} ({string.Join(", ", FormattedColumnNames(table.Columns))}) values ({{0}})";
            foreach (DataRow row in table.Rows)
            {
                // A failing row rolls back the create and every insert before it.
                var insert_result = sql_query.ExecuteNonQueryNoThrow(connection, string.Format(insert_script, string.Join(", ", RowTextValues(row, table.Columns))), timeout_seconds: -1, transaction: transaction);
                if (insert_result.Succeeded == false)
                {
                    transaction.Rollback();
                    return new FluentResults.Error(insert_result.ErrorMessage);
                }
            }

            transaction.Commit();
            return FluentResults.Result.Ok();
        }

        /// <summary>
        /// Produces text of the form create table T ( c1 TEXT NULL, c2 INT ), with one definition
        /// per column in column order, joined by commas.
        /// </summary>
        static string CreateTableScript(DataTable data_table, string table_name)
        {
            var column_definitions = Enumerable.Range(start: 0, data_table.Columns.Count).Select(i =>
            {
                return CreateColumnDefinition(data_table.Columns[i]);
            });

            return $"create table {table_name} ( {string.Join(", ", column_definitions)} )";
        }

        static string CreateColumnDefinition(DataColumn column)
        {
            string column_definition = SqlNameFormatter.FormatSqlServerObjectName(column.ColumnName) + " " + ColumnTypeName(column.DataType);
            // Nullable columns get an explicit NULL. Others get no constraint, so NOT NULL is
            // never written.
            if (column.AllowDBNull)
            {
                column_definition += " NULL";
            }
            return column_definition;
        }

        /// <summary>
        /// Returns true when the table does not exist, so dropping a missing table counts as
        /// success.
        /// </summary>
        protected override bool DropTable(string table_name)
        {
            var connection = SharedConnection;
            if (connection == null)
            {
                return false;
            }

            var sql_query = new SqlQuery(_logger);
            if (new SqlTable(_logger).Exists(connection, table_name, log_errors: true))
            {
                return sql_query.ExecuteNonQueryNoThrow(connection, $"DROP TABLE {table_name}").Succeeded;
            }

            return true;
        }

        /// <summary>
        /// Turns one cell into SQL literal text. Database nulls become null, DateTime values a
        /// quoted date-time string, and strings a quoted string. Everything else goes through
        /// invariant culture, so 1.5 stays 1.5 rather than 1,5.
        /// </summary>
        protected override string FormatCellTextValue(object value, DataColumn column)
        {
            if (DbValueIsNull(value))
            {
                return "null";
            }

            if (column.DataType == typeof(DateTime))
            {
                // The quoted separators in the format string force '-' and ':' whatever the
                // current culture is.
                return $"{ SqlValue.Quote(Convert.ToDateTime(value).ToString("yyyy'-'MM'-'dd HH':'mm':'ss")) }";
            }

            // DateTime is already handled above, so in practice this branch quotes string columns.
            if (DbDataTypeRequiresQuotes(column.DataType))
            {
                return $"{SqlValue.Quote(value.ToString())}";
            }

            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        static bool DbDataTypeRequiresQuotes(Type data_type)
        {
            return (data_type == typeof(string) || data_type == typeof(DateTime));
        }

        /// <summary>
        /// Maps CLR types to SQLite type names: long, int and short give INT, double and float give
        /// REAL, decimal gives NUMERIC, and string, DateTime and every other type give TEXT.
        /// </summary>
        static string ColumnTypeName(Type column_type)
        {
            if (column_type == typeof(string))
            {
                return "TEXT";
            }
            else if (column_type == typeof(long) || column_type == typeof(int) || column_type == typeof(short))
            {
                return "INT";
            }
            else if (column_type == typeof(double) || column_type == typeof(float))
            {
                return "REAL";
            }
            else if (column_type == typeof(DateTime))
            {
                return "TEXT";
            }
            else if (column_type == typeof(decimal))
            {
                return "NUMERIC";
            }

            return "TEXT";
        }

        protected override string FormatColumnName(DataColumn column)
        {
            return SqlNameFormatter.FormatSqlServerObjectName(column.ColumnName);
        }
        protected override DataTable LoadDataTable(string table_name)
        {
            // The name is wrapped in square brackets here rather than passed through the name
            // formatter.
            return SqlQuery.ExecuteWithoutAdapter(SharedConnection, query_text: $"SELECT * FROM [{table_name}]").DataTable;
        }

        /// <summary>
        /// The connection is opened before it is returned, so SharedConnection hands out an
        /// already-open connection. By default SQLite creates the file at the path if it does not
        /// exist.
        /// </summary>
        protected override DbConnection NewDatabaseConnection()
        {
            var connection_string = $"Data Source={_databasePath}";
            DbConnection connection = new SqliteConnection(connection_string);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Only ExecuteQuery and ExecuteNonQuery pass their text through the translator; table
        /// loads and drops are sent as written.
        /// </summary>
        public override DbQueryResult ExecuteQuery(string query)
        {
            return SqlQuery.ExecuteWithoutAdapter(SharedConnection, _sqlQueryTranslator.Translate(query));
        }

        public override DbResult ExecuteNonQuery(string query)
        {
            return new SqlQuery(_logger).ExecuteNonQuery(SharedConnection, _sqlQueryTranslator.Translate(query));
        }
    }
}
