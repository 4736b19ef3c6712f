// Written for the build: SqlServerTablesRepository builds each lookup-table row insert or update
// with it (new SqlUpsertBuilder(table, sql_table_name, row, logger)). Column names are checked
// against the table's metadata; the values and the row id travel as parameters.
using System.Text;
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    /// <summary>
    /// Builds one parameterised INSERT or UPDATE for a single row as soon as it is constructed.
    /// Callers check IsValid before calling ToString(), which yields an empty string for an invalid
    /// row. Column names are bracket-quoted into the SQL only after they match the table metadata.
    /// </summary>
    internal class SqlUpsertBuilder
    {
        private readonly ILogger _logger;
        private readonly TableMetadata _table;
        private readonly string _sqlTableName;
        private readonly TableRow _row;
        private StringBuilder _sql;

        /// <summary>
        /// A RowID of 0 selects an INSERT. Any other value selects an UPDATE of the row whose ID
        /// column equals that value.
        /// </summary>
        public bool IsInsertQuery => _row.RowID == 0;
        public bool IsValid { get; private set; }

        /// <summary>
        /// The row's values as @p0, @p1 ... and its id as @ROW_ID.
        /// </summary>
        public DynamicParameters Parameters { get; } = new DynamicParameters();

        public SqlUpsertBuilder(TableMetadata table, string sql_table_name, TableRow row, ILogger<SqlUpsertBuilder> logger)
        {
            _logger = logger;
            _table = table;
            _sqlTableName = sql_table_name;
            _row = row;
            BuildQuery();
        }

        public override string ToString() => IsValid ? _sql.ToString() : "";

        private void BuildQuery()
        {
            _sql = new StringBuilder();
            IsValid = ColumnsAreValidForTable() && (!IsInsertQuery || RequiredColumnsArePresent());
            if (!IsValid)
                return;

            // ROW_ID is bound for inserts too, even though the INSERT text never references it.
            Parameters.Add("ROW_ID", _row.RowID);
            var names = new List<string>();
            for (int i = 0; i < _row.Data.Count; i++)
            {
                names.Add("@p" + i);
                Parameters.Add("p" + i, _row.Data[i].Value);
            }

            if (IsInsertQuery)
            {
                _sql.Append($"INSERT INTO [{_sqlTableName}] (");
                _sql.Append(string.Join(", ", _row.Data.Select(item => $"[{item.ColumnName}]")));
                _sql.Append(") VALUES (").Append(string.Join(", ", names)).Append(')');
            }
            else
            {
                _sql.Append($"UPDATE [{_sqlTableName}] SET ");
                _sql.Append(string.Join(", ", _row.Data.Select((item, i) => $"[{item.ColumnName}] = {names[i]}")));
                _sql.Append($" WHERE [{Repositories.SqlServerTablesRepository.ID_COLUMN}] = @ROW_ID");
            }
        }

        /// <summary>
        /// Reports every bad column, each with its own warning, instead of stopping at the first.
        /// Both tests ignore case, and the ID column is refused by name even if the metadata listed
        /// it.
        /// </summary>
        private bool ColumnsAreValidForTable()
        {
            bool valid = true;
            var columns = _table.Columns.Select(col => col.ColumnName).ToList();
            foreach (string column in _row.Data.Select(item => item.ColumnName))
            {
                if (column.Equals(Repositories.SqlServerTablesRepository.ID_COLUMN, StringComparison.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Cannot use the internal ID column in an insert or update query");
                    valid = false;
                }
                if (!columns.Contains(column, StringComparer.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Column '{0}' is not valid in table '{1}'", column, _table.TableName);
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Compares names case-insensitively and logs each required column the row lacks. Values
        /// are not inspected, so a required column that is present with a null value passes.
        /// </summary>
        private bool RequiredColumnsArePresent()
        {
            bool present = true;
            var columns = _row.Data.Select(item => item.ColumnName).ToList();
            foreach (var required_column in _table.Columns.Where(col => col.Required))
            {
                if (!columns.Contains(required_column.ColumnName, StringComparer.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Query data is missing the required column '{0}'", required_column.ColumnName);
                    present = false;
                }
            }
            return present;
        }
    }
}
