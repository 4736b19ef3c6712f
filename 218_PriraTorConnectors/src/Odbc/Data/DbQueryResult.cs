using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace PriraTor.Connectors.Odbc.Data
{
    /// <summary>
    /// Encapsulate the results of a query from DbConnectionUtil.ExecuteQuery().
    /// </summary>
    internal class DbQueryResult :
        DbResult,
        IDisposable
    {
        private bool _isDisposed;

        /// <summary>
        /// data_table must not be null, because its row count is read before the base constructor
        /// runs.
        /// </summary>
        public DbQueryResult(DataTable data_table) : base(data_table.Rows.Count)
        {
            DataTable = data_table;
        }

        public DbQueryResult(string error_message) : base(error_message)
        {
        }

        /// <summary>
        /// Stringified set of query results, one sequence of column values per row. Don't dispose of the
        /// DataTable while enumerating the results, as they are read from it as you iterate.
        /// </summary>
        public IEnumerable<IEnumerable<string>> TextResults
        {
            get
            {
                // Lazy: rows are read during enumeration, and null is returned when the query
                // failed.
                var results = this.DataTable?.Rows.Cast<DataRow>().Select(row => row.ItemArray.Select(SqlValue.ToNonNullString));
                return results;
            }
        }

        /// <summary>
        /// Flattened and stringified set of query results, one string per row with the column values joined
        /// by "||". Don't dispose of the DataTable while enumerating the results, as they are read from it
        /// as you iterate.
        /// </summary>
        public IEnumerable<string> FlattenedResults
        {
            get
            {
                var flattenedResults = this.TextResults?.Select(
                    column_values => string.Join("||", column_values)?.Replace(Environment.NewLine, string.Empty) ?? string.Empty);

                return flattenedResults;
            }
        }

        /// <summary>
        /// Returns the column names for the current result set.
        /// </summary>
        public IEnumerable<string> ColumnNames
        {
            get
            {
                var columnNames = this.DataTable?.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
                return columnNames;
            }
        }

        public DataTable DataTable { get; private set; }

        /// <summary>
        /// For a query, the number of rows returned. This needs
        /// overriding as we are using the number of rows as a way of returning information
        /// </summary>
        public override int RowsAffected
        {
            // Zero on failure. Otherwise the row count is read live, so after Dispose it is also
            // 0.
            get
            {
                if (!this.Succeeded)
                {
                    return 0;
                }

                return this.DataTable?.Rows.Count ?? 0;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    this.DataTable?.Dispose();
                    // Nulled so that later reads of the results return null instead of touching a
                    // disposed table.
                    this.DataTable = null;
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
