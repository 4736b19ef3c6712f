/*
 * Defines the database that holds the loaded tables; each public method checks its arguments and
 * then hands off to a protected abstract method that a subclass implements. Subclasses also supply
 * column-name and cell formatting, which the two helpers apply to each column by index, along with
 * query execution over their connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using FluentResults;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Data.CsvDb
{
    public abstract class CsvDatabaseBacking
    {
        protected readonly ILogger _logger;

        protected CsvDatabaseBacking(ILogger logger)
        {
            _logger = logger;
        }

        public abstract DbConnection Connection { get; }
        public abstract void Clear();
        
        public Result AddTable(DataTable table, string table_name)
        {
            // A null table is reported as a failed Result rather than as an exception.
            if (table == null)
            {
                return new FluentResults.Error("Table is null");
            } 
            
            // A blank name falls back to the DataTable's own TableName, so callers may pass null
            // when the table is already named.
            if (string.IsNullOrWhiteSpace(table_name))
            {
                table_name = table.TableName; 
            }
            
            return AddDataTable(table, table_name);
        }
        
        public DataTable LoadTable(string table_name)
        {
            // Unlike AddTable and RemoveTable, an empty name throws; a whitespace-only name passes
            // this check.
            if (string.IsNullOrEmpty(table_name))
            {
                throw new ArgumentException("Load table requires a valid table name. An empty name is not valid.");
            }
            
            return LoadDataTable(table_name);
        }
        
        public bool RemoveTable(string table_name)
        {
            if (string.IsNullOrEmpty(table_name))
            {
                // An empty name just reports false, so callers removing by name need no guard.
                return false;
            }
            
            return DropTable(table_name);
        }
        
        protected abstract Result AddDataTable(DataTable table, string table_name);
        protected abstract DataTable LoadDataTable(string table_name);
        protected abstract bool DropTable(string table_name);

        protected IEnumerable<string> FormattedColumnNames(DataColumnCollection columns)
        {
            // Yields one formatted name per column, in column order.
            return Enumerable.Range(0, columns.Count)
                .Select(i => FormatColumnName(columns[i]));
        }

        protected abstract string FormatColumnName(DataColumn column);

        protected IEnumerable<string> RowTextValues(DataRow data_row, DataColumnCollection columns)
        {
            // Cell i is formatted with column i, so the row must belong to a table with these
            // columns.
            return Enumerable.Range(0, columns.Count)
                .Select(i => FormatCellTextValue(data_row[i], columns[i]));
        }
        
        protected abstract string FormatCellTextValue(object value, DataColumn column);

        /// <summary>
        /// Treats both DBNull and a plain null as a database null.
        /// </summary>
        protected static bool DbValueIsNull(object value) => value is DBNull || value == null;

        public abstract DbQueryResult ExecuteQuery(string query);
        public abstract DbResult ExecuteNonQuery(string query);
        public abstract ISqlIdentifierFormatter SqlIdentifierFormatter { get; }
    }
}
