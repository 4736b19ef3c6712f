/*
 * Stores CSV-backed tables in a Microsoft Access file through OLE DB, using the connection that
 * the shared base class obtains from NewDatabaseConnection, which first creates an empty Access
 * file if none exists at the path. Writing a table replaces it: any existing table of that name is
 * dropped, then it is recreated from the DataTable's columns with mapped Access types, and each
 * row is inserted as a literal SQL insert statement. Reading returns the whole table with SELECT
 * *, and clearing releases pooled OLE DB connections before deleting the database file.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using PriraTor.Data;
using PriraTor.Data.Windows;
using PriraTor.Data.Windows.OleDb;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data.CsvDb.Access
{
    public class CsvDatabaseAccessBacking : CsvSharedDatabaseBacking
    {
        private readonly string _databasePath;
        /// <summary>
        /// Built on first use of SqlIdentifierFormatter and cached for later calls.
        /// </summary>
        private ISqlIdentifierFormatter _sqlIdentifierFormatter;

        /// <summary>
        /// The "as" cast yields null when the shared connection is not an OleDbConnection, and that
        /// null is passed to the formatter.
        /// </summary>
        public override ISqlIdentifierFormatter SqlIdentifierFormatter => 
            _sqlIdentifierFormatter ?? (_sqlIdentifierFormatter = new OleDbSqlIdentifierFormatter(SharedConnection as OleDbConnection));

        public CsvDatabaseAccessBacking(string database_path, ILogger logger) : base(logger)
        {
            _databasePath = database_path;
        }

        protected override void OnClear()
        {
            try
            {
                // Pooled connections can keep the Access file open, so the pool is released before
                // the delete.
                OleDbConnection.ReleaseObjectPool();
                if (File.Exists(_databasePath))
                {
                    File.Delete(_databasePath);
                }

                return;
            }
            catch
            {
                // Any exception from releasing or deleting is swallowed, so clearing never throws.
                return;
            }
        }

        protected override DataTable LoadDataTable(string table_name)
        {
            var shared_connection = this.SharedConnection;
            
            // Uses the non-throwing query variant; whatever DataTable it reports is returned as
            // is.
            var result_query = new SqlQuery(_logger)                           
                               .ExecuteNoThrow(shared_connection, new DbProviderFactoriesExtensions(_logger).SaferGetFactory(shared_connection),
                                               "SELECT * FROM " + QuoteTableName(table_name));
            
            return result_query.DataTable;
        }

        private static string QuoteTableName(string table_name)
        {
            // Brackets quote the name and a closing bracket is doubled, so a]b becomes [a]]b] and
            // null becomes [].
            return "[" + (table_name ?? String.Empty).Replace("]", "]]") + "]";
        }

        protected override Result AddDataTable(DataTable table, string table_name)
        {
            // The blank-name check runs on the trimmed, formatted name.
            table_name = SqlNameFormatter.FormatSqlServerObjectName(table_name.Trim());
        
            if (string.IsNullOrWhiteSpace(table_name))
            {
                return Result.Fail(new Error("Table name cannot be null or white space"));
            }

            var shared_connection = SharedConnection;
            if (shared_connection == null)
            {
                return Result.Fail(new Error("Connection unavailable"));
            }

            var query = new SqlQuery(_logger);       
            
            // An existing table is dropped so that the create below always starts from the new
            // schema.
            if (new SqlTable(_logger).Exists(shared_connection, table_name, log_errors: true))
            {
                var drop_result = query.ExecuteNonQueryNoThrow(shared_connection, "DROP TABLE " + table_name);
                
                if (!drop_result.Succeeded)
                {
                    return Result.Fail(new Error(drop_result.ErrorMessage));
                }
            }

            var create_result = query.ExecuteNonQueryNoThrow(shared_connection, CreateTableScript(table, table_name));

            if (!create_result.Succeeded)
            {
                return Result.Fail(new Error(create_result.ErrorMessage));
            }

            // The doubled braces leave a {0} placeholder that each row fills with String.Format;
            // columns A and B in table T give "insert into T (A, B) values ({0})".
            var insert_values_base = $"insert into {table_name} ({String.Join(", ", FormattedColumnNames(table.Columns))}) values ({{0}})";

            // Rows are inserted one statement at a time; the first failing insert returns its
            // error, and rows already inserted stay in the table.
            foreach (DataRow data_row in table.Rows)
            {
                var insert_result = query.ExecuteNonQueryNoThrow(shared_connection, 
                                             String.Format(insert_values_base, $"{String.Join(", ", RowTextValues(data_row, table.Columns))}"));

                if (!insert_result.Succeeded)
                {
                    return Result.Fail(new Error(insert_result.ErrorMessage));
                }
            }

            return Result.Ok();
        }

        protected override bool DropTable(string table_name)
        {
            var shared_connection = this.SharedConnection;

            if (shared_connection == null)
            {
                return false;
            }

            table_name = SqlNameFormatter.FormatSqlServerObjectName(table_name.Trim());

            if (string.IsNullOrWhiteSpace(table_name))
            {
                return false;
            }
            
            // A table that does not exist counts as dropped, so repeated drops succeed.
            if (new SqlTable(_logger).Exists(shared_connection, table_name, log_errors: true) == false)
            {
                return true;
            }

            var drop_result = new SqlQuery(_logger).ExecuteNonQueryNoThrow(shared_connection, "DROP TABLE " + table_name);

            return drop_result.Succeeded;
        }

        protected override DbConnection NewDatabaseConnection()
        {
            try
            {
                if (File.Exists(_databasePath) == false)
                {
                    // An empty database file is created on first use so the connection has a file
                    // to open.
                    EmptyAccessDatabase.Create(_databasePath);
                }
                
                return new AccessDbConnectionFactory(_logger).OpenNoThrow(_databasePath);
            }
            catch (Exception e)
            {
                // Failures are logged and reported as a null connection, which AddDataTable and
                // DropTable check for.
                _logger.LogError(e, e.Message);
                return null;
            }
        }

        private static string CreateTableScript(DataTable data_table, string table_name)
        {
            // Column definitions keep the DataTable's column order, matching the insert column
            // list.
            var column_definitions = Enumerable.Range(0, data_table.Columns.Count).Select(i => CreateColumnDefinition(data_table.Columns[i]));
            return $"create table {table_name} ( {String.Join(", ", column_definitions)} )";
        }

        private static string CreateColumnDefinition(DataColumn column)
        {
            var result = SqlNameFormatter.FormatSqlServerObjectName(column.ColumnName) + " " + ColumnTypeName(column.DataType, column.MaxLength);
            
            // Only nullable columns get an explicit NULL; no NOT NULL constraint is ever written.
            if (column.AllowDBNull)
            {
                result += " NULL";
            }

            return result;
        }

        protected override string FormatColumnName(DataColumn column) => SqlNameFormatter.FormatSqlServerObjectName(column.ColumnName);
        
        protected override string FormatCellTextValue(object value, DataColumn column)
        {
            if (CsvDatabaseBacking.DbValueIsNull(value))
            {
                // Values that DbValueIsNull accepts become the unquoted SQL keyword null.
                return "null";
            }
            
            // Text types need to be quoted
            if (DbDataTypeRequiresQuotes(column.DataType))
            {
                return SqlValue.Quote(value.ToString());
            }

            // Invariant culture keeps a '.' decimal separator, so 1.5 is written as 1.5 under any
            // current culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? String.Empty;
        }

        private static bool DbDataTypeRequiresQuotes(Type data_type)
        {
            // DateTime values are written as quoted text literals, like strings.
            return data_type == typeof(string) || data_type == typeof(DateTime);
        }
        
        // Map Type to a suitable Access data type
        private static string ColumnTypeName(Type column_type, int max_length)
        {          
            if (column_type == typeof(string))
            {
                return SelectTextTypeName(max_length);
            }
            if (column_type == typeof(int))
            {
                return "LONG";
            }
            if (column_type == typeof(short))
            {
                return "SHORT";
            }
            if (column_type == typeof(double))
            {
                return "DOUBLE";
            }
            if (column_type == typeof(float))
            {
                return "SINGLE";
            }
            if (column_type == typeof(DateTime))
            {
                return "DATETIME";
            }           
            if (column_type == typeof(decimal))
            {
                return "DECIMAL (24,4)";
            }

            // Any other type, such as long or bool, falls back to a text column of the same max
            // length.
            return ColumnTypeName(typeof(string), max_length);
        }

        // VARCHAR Max length in Access is 255
        // Use Memo (Long Text) field if > 255
        private static string SelectTextTypeName(int max_length)
        {
            // A negative max length, which DataColumn uses for no limit, is treated as 255.
            if (max_length < 0)
            {
                max_length = 255;
            }

            // 100 gives VARCHAR(100), 300 gives MEMO, and -1 becomes 255 and gives VARCHAR(255).
            return max_length > 255 ? "MEMO" : $"VARCHAR({max_length})";
        }      
        
        public override DbQueryResult ExecuteQuery(string query)
        {
            // Unlike LoadDataTable, this calls Execute rather than ExecuteNoThrow.
            return new SqlQuery(_logger).Execute(SharedConnection, new DbProviderFactoriesExtensions(_logger).SaferGetFactory(SharedConnection), query);
        }
        
        public override DbResult ExecuteNonQuery(string query)
        {
            return new SqlQuery(_logger).ExecuteNonQuery(SharedConnection, query);
        }
    }
}
