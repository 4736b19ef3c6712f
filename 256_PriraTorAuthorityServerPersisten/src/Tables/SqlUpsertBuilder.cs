/*
 * Builds one INSERT or UPDATE statement for a row against a table's metadata, doing all the work
 * in the constructor. It validates the row's columns, checks required columns for inserts only,
 * then assembles the text; callers read IsValid and ToString afterwards. A RowID of 0 gives an
 * insert and any other value an update. The update text ends with a @row_id placeholder that the
 * executing code must bind. Values are inlined through SqliteUtils.QuoteValue and names are
 * wrapped in square brackets.
 */
using System.Linq;
using System.Text;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables
{
    internal class SqlUpsertBuilder
    {
        private readonly ILogger _logger;
        private readonly TableMetadata _table;
        private readonly TableRow _row;

        private StringBuilder _sql;
        public bool IsInsertQuery => _row.RowID == 0;
        public bool IsValid { get; private set; }

        public SqlUpsertBuilder(TableMetadata table, TableRow row, ILogger<SqlUpsertBuilder> logger)
        {
            _logger = logger;
            _table = table;
            _row = row;
            // Because building happens here, IsValid and the SQL are fixed for the builder's
            // lifetime.
            BuildQuery();
        }

        public override string ToString()
        {
            // An invalid builder yields an empty string rather than a partial statement.
            if (!IsValid)
                return "";
            return _sql.ToString();
        }

        private void BuildQuery()
        {
            _sql = new();
            IsValid = true;
            bool is_insert = _row.RowID == 0;

            if (!ColumnsAreValidForTable())
            {
                IsValid = false;    // Log warning handled in method
                return;
            }

            // Updates skip this check, so an update may set only some of the table's columns.
            if (is_insert && !RequiredColumnsArePresent())
            {
                IsValid = false;    // Log warning handled in method
                return;
            }

            // SqlUpsertBuilder hardcoded query will look like one of these:
            //
            // INSERT INTO [table] (col1, col2) VALUES ('abc', 123)
            // UPDATE [table] SET col1 = 'abc', col2 = 123 WHERE rowid = @row_id
            //
            _sql.Append(is_insert ? "INSERT INTO" : "UPDATE");
            _sql.Append($" [{_table.TableName}] ");

            // Either (col1, col2) *or* col1 = 'abc', col2 = 123
            if (is_insert)
            {
                // Column and value lists both follow _row.Data order, so each position in one
                // pairs with the same position in the other. For data [Name, Qty] this gives
                // ([Name], [Qty]) followed by the two quoted values in that order.
                _sql.Append("(" + string.Join(", ", _row.Data.Select(item => $"[{item.ColumnName}]")) + ")");
                _sql.Append(" VALUES ");
                _sql.Append("(" + string.Join(", ", _row.Data.Select(item => SqliteUtils.QuoteValue(item.Value))) + ")");
            }
            else
            {
                _sql.Append(" SET ");
                _sql.Append(string.Join(", ", _row.Data.Select(item => $"[{item.ColumnName}] = {SqliteUtils.QuoteValue(item.Value)}")));
                _sql.Append(" WHERE rowid = @row_id");
            }
        }

        private bool ColumnsAreValidForTable()
        {
            bool valid = true;
            var columns = _table.Columns.Select(col => col.ColumnName).ToList();

            // Each column is checked against both rules without stopping, so every bad column is
            // logged before the result returns.
            foreach (string column in _row.Data.Select(item => item.ColumnName))
            {
                if (column.Equals("$$ID", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Cannot use the internal ID column in an insert or update query");
                    valid = false;
                }
                    
                // Matching ignores case, so a row column named name matches a table column named
                // NAME.
                if (!columns.Contains(column, System.StringComparer.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Column '{0}' is not valid in table '{1}'", column, _table.TableName);
                    valid = false;
                }
            }

            return valid;
        }

        private bool RequiredColumnsArePresent()
        {
            bool present = true;
            var columns = _row.Data.Select(item => item.ColumnName).ToList();

            // Each missing required column gets its own warning, and matching ignores case.
            foreach(var required_column in _table.Columns.Where(col => col.Required))
            {
                if (!columns.Contains(required_column.ColumnName, System.StringComparer.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Query data is missing the required column '{0}'", required_column.ColumnName);
                    present = false;
                }
            }

            return present;
        }
    }

}
