// Written for the build: SqliteModule registers it as ITablesRepository. Lookup tables live in the
// tables database: [$$Tables] lists them (SqliteTablesDbContext.Tables) and each one is a table of
// its own name with an [$$ID] INTEGER PRIMARY KEY row id, as SqlCreateTableBuilder describes them.
// Rows are written with this folder's SqlUpsertBuilder; the operations follow the SQL Server
// module's SqlServerTablesRepository.
using System.Data;
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables;

/// <summary>
/// Every mutating method follows one pattern: begin a transaction on the DbContext, load the
/// table's metadata through the throwing GetTableMetadata overload, run Dapper commands on the
/// context's own connection with that transaction, stamp LastModified, then commit. On any
/// exception the method rolls back and rethrows. DDL is transactional in SQLite, so a failure after
/// an ALTER or CREATE undoes the schema change as well.
/// </summary>
public class SqliteTablesRepository : ITablesRepository
{
    /// <summary>
    /// Table and column names cannot be bound as parameters, so these names are spliced into SQL
    /// inside square brackets. The ID column is removed from TableMetadata.Columns and from
    /// QueryTables results, and reaches callers only as TableRow.RowID.
    /// </summary>
    internal const string META_TABLE = "$$Tables";
    internal const string ID_COLUMN = "$$ID";

    private readonly ILogger _logger;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Supplies both the metadata entities and the single connection that every Dapper call uses,
    /// so EF transactions and Dapper commands share one transaction.
    /// </summary>
    private readonly SqliteTablesDbContext _dbContext;

    public SqliteTablesRepository(SqliteTablesDbContext db_context, ILoggerFactory logger_factory)
    {
        _loggerFactory = logger_factory;
        _logger = logger_factory.CreateLogger<SqliteTablesRepository>();
        _dbContext = db_context;
    }

    /// <summary>
    /// Returns the context's own connection, opening it first if needed, rather than creating a new
    /// one, so a transaction begun with _dbContext.Database.BeginTransaction covers these commands.
    /// Microsoft.Data.Sqlite rejects a command on a connection with a pending transaction unless
    /// that transaction is set on the command, which is why every query below passes
    /// transaction?.GetDbTransaction().
    /// </summary>
    private SqliteConnection Connection
    {
        get
        {
            var connection = _dbContext.Database.GetDbConnection();
            if (connection.State != ConnectionState.Open)
            {
                _dbContext.Database.OpenConnection();
            }
            return (SqliteConnection)connection;
        }
    }

    /// <summary>
    /// Sorting and projection run in SQL. The result is an array, so callers get a fixed-size
    /// IList.
    /// </summary>
    public IList<string> GetTableNames() => _dbContext.Tables.OrderBy(t => t.TableName).Select(t => t.TableName).ToArray();

    public IList<TableMetadata> GetTableMetadata() =>
        _dbContext.Tables.OrderBy(t => t.TableName).AsEnumerable().Select(t => GetTableMetadataCore(t, null)).ToList();

    /// <summary>
    /// Returns null for an unknown id, while the private overload below throws; this is the
    /// overload used outside a transaction.
    /// </summary>
    public TableMetadata GetTableMetadata(int table_id)
    {
        var table = _dbContext.Tables.Find(table_id);
        return table != null ? GetTableMetadataCore(table, null) : null;
    }

    /// <summary>
    /// Throws ArgumentException for an unknown id so the caller's try block rolls back; DropTable
    /// catches exactly this type to turn a missing table into a false result. Find checks entities
    /// the context already tracks before it queries the database.
    /// </summary>
    private TableMetadata GetTableMetadata(int table_id, IDbContextTransaction transaction)
    {
        var table = _dbContext.Tables.Find(table_id);
        return table != null
            ? GetTableMetadataCore(table, transaction)
            : throw new ArgumentException($"Could not get lookup table metadata. Table id {table_id} does not exist");
    }

    private TableMetadata GetTableMetadataCore(TableDto table, IDbContextTransaction transaction)
    {
        var columns = Connection.Query<SqliteColumnInfo>(
            $"SELECT name AS Name, type AS Type, [notnull] AS [NotNull], dflt_value AS Dflt_Value FROM pragma_table_info(@TableName)",
            new { TableName = table.TableName }, transaction?.GetDbTransaction());

        // SQLite's CURRENT_TIMESTAMP, which writes LastModified, is UTC. ToLocalTime converts it
        // and treats a DateTime whose Kind is Unspecified as UTC.
        return new TableMetadata
        {
            ID = table.Id,
            TableName = table.TableName,
            Created = table.Created.ToLocalTime(),
            LastModified = table.LastModified.ToLocalTime(),
            Columns = columns.Select(Mapper.Map).Where(c => c.ColumnName != ID_COLUMN).ToList(),
        };
    }

    /// <summary>
    /// An unknown id throws ArgumentException. Rows come back in ascending row-id order. Each
    /// TableRow takes RowID from the ID column and one string value per metadata column, in
    /// metadata order.
    /// </summary>
    public TableData GetTableData(int table_id)
    {
        var metadata = GetTableMetadata(table_id, null);
        var result = new TableData { Info = metadata };
        using var reader = Connection.ExecuteReader($"SELECT * FROM [{metadata.TableName}] ORDER BY [{ID_COLUMN}]");
        while (reader.Read())
        {
            var row = new TableRow { RowID = SqliteUtils.SqlValueToInt32(reader[ID_COLUMN]) };
            foreach (var column in metadata.Columns)
            {
                row.Data.Add(new TableDataValue { ColumnName = column.ColumnName, Value = SqliteUtils.SqlValueToString(reader[column.ColumnName]) });
            }
            result.Rows.Add(row);
        }
        return result;
    }

    /// <summary>
    /// The name is validated before anything else because it is spliced into CREATE TABLE. The
    /// existence check and the create share one transaction. An existing name raises
    /// ArgumentException, which is logged, rolled back and rethrown like any other error.
    /// </summary>
    public TableMetadata CreateTable(string table_name)
    {
        if (!SqliteUtils.TableNameIsValid(table_name))
        {
            throw new FormatException($"The table name '{table_name}' is invalid");
        }

        _logger.LogInformation("Creating new lookup table '{TableName}'", table_name);
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var db_transaction = transaction.GetDbTransaction();
            if (Connection.TableExists(db_transaction, table_name))
            {
                throw new ArgumentException($"The table named '{table_name}' already exists");
            }

            // Declaring $$ID as INTEGER PRIMARY KEY makes it SQLite's rowid alias. Inserts
            // therefore get an id automatically, and last_insert_rowid() in
            // AddOrUpdateTableRowCore returns it.
            Connection.Execute($"CREATE TABLE [{table_name}] ( [{ID_COLUMN}] INTEGER PRIMARY KEY )", transaction: db_transaction);
            // The metadata row is inserted in the same transaction, so a failure here also removes
            // the table just created.
            Connection.Execute($"INSERT INTO [{META_TABLE}] (TableName, LastModified) VALUES (@TableName, CURRENT_TIMESTAMP)", new { TableName = table_name }, db_transaction);
            transaction.Commit();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error creating lookup table '{TableName}'", table_name);
            transaction.Rollback();
            throw;
        }

        // The row is read back through EF after the commit to obtain its assigned id; First throws
        // if no row with this name is found.
        var created = _dbContext.Tables.First(t => t.TableName == table_name);
        return GetTableMetadataCore(created, null);
    }

    /// <summary>
    /// Returns false only for an unknown id, signalled by the ArgumentException from
    /// GetTableMetadata; any other failure is logged, rolled back and rethrown. Dropping a table
    /// also drops its indexes. The metadata row is deleted in the same transaction, so the two stay
    /// in step.
    /// </summary>
    public bool DropTable(int table_id)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            _logger.LogInformation("Dropping table '{TableName}'", metadata.TableName);
            Connection.Execute($"DROP TABLE [{metadata.TableName}]", transaction: transaction.GetDbTransaction());
            Connection.Execute($"DELETE FROM [{META_TABLE}] WHERE ID = @Id", new { Id = table_id }, transaction.GetDbTransaction());
            transaction.Commit();
            return true;
        }
        catch (ArgumentException)
        {
            transaction.Rollback();
            return false;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error dropping table '{TableId}'", table_id);
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// The SQLite type is derived first so the whole "[name] type" fragment can be checked against
    /// SqlCreateTableBuilder.ColumnPattern before the name is spliced into ALTER TABLE. The log
    /// entry is written before the transaction begins, so it appears even when the add fails.
    /// </summary>
    public TableMetadata AddColumnToTable(int table_id, string column_name, string column_type, bool is_required, bool is_unique)
    {
        _logger.LogInformation("Adding column '{ColumnName}' to table {TableId}", column_name, table_id);
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var metadata = GetTableMetadata(table_id, transaction);
                var sql_type = SqliteUtils.PriraTorTypeToSqliteType(column_type);
                if (!SqlCreateTableBuilder.ColumnPattern.IsMatch($"[{column_name}] {sql_type}"))
                {
                    throw new ArgumentException("Invalid characters used in column name");
                }

                // A DEFAULT is always appended because SQLite refuses ADD COLUMN ... NOT NULL
                // without a non-null default. Existing rows take this default. Example: adding
                // required column Code to a table of three rows gives all three rows the default
                // for its type.
                var default_value = SqliteUtils.DefaultValueForColumnType(sql_type);
                var query = $"ALTER TABLE [{metadata.TableName}] ADD COLUMN [{column_name}] {sql_type}" +
                            (is_required ? " NOT NULL" : "") + $" DEFAULT {default_value}";
                ExecuteCommand(query, null, transaction);
                // The index is named table_column_unique, e.g. Colors_Code_unique. Every existing
                // row holds the same default, so unless that default is NULL (NULLs never clash in
                // a SQLite unique index), a table with two or more rows fails here. The rollback
                // then removes the new column too.
                if (is_unique)
                {
                    ExecuteCommand($"CREATE UNIQUE INDEX [{metadata.TableName}_{column_name}_unique] ON [{metadata.TableName}] ([{column_name}])", null, transaction);
                }
                UpdateTableLastModified(table_id, transaction);
                transaction.Commit();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding column '{ColumnName}' to table {TableId}", column_name, table_id);
                transaction.Rollback();
                throw;
            }
        }
        return GetTableMetadata(table_id);
    }

    /// <summary>
    /// The existence check uses ordinal, case-sensitive ==. It never matches $$ID, because metadata
    /// excludes that column, so the id column cannot be dropped through this method.
    /// </summary>
    public TableMetadata DeleteColumnFromTable(int table_id, string column_name)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            if (!metadata.Columns.Any(c => c.ColumnName == column_name))
            {
                throw new ArgumentException($"Table '{metadata.TableName}' has no column '{column_name}'");
            }
            // SQLite's DROP COLUMN fails while the column is part of an index. Indexes with origin
            // 'c', which are made by CREATE INDEX (including the unique ones AddColumnToTable
            // creates), are dropped first if they list the column. Indexes that come from UNIQUE
            // or PRIMARY KEY constraints have other origins and are left alone. ToList fixes the
            // index names before any DROP INDEX runs.
            foreach (var index in Connection.Query<string>("SELECT name FROM pragma_index_list(@TableName) WHERE origin = 'c'", new { TableName = metadata.TableName }, transaction.GetDbTransaction()).ToList())
            {
                if (Connection.Query<string>("SELECT name FROM pragma_index_info(@Index)", new { Index = index }, transaction.GetDbTransaction()).Contains(column_name))
                {
                    ExecuteCommand($"DROP INDEX [{index}]", null, transaction);
                }
            }
            ExecuteCommand($"ALTER TABLE [{metadata.TableName}] DROP COLUMN [{column_name}]", null, transaction);
            UpdateTableLastModified(table_id, transaction);
            // Metadata is re-read inside the transaction, so the returned columns already reflect
            // the drop when it commits.
            var table = GetTableMetadata(table_id, transaction);
            transaction.Commit();
            return table;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Renames only. The type and flags on editing_column are not used, and its ColumnName is not
    /// checked against the metadata, so an unknown name fails inside SQLite and rolls back. The new
    /// name is tested as "[name] TEXT" because ColumnPattern matches a name followed by a type.
    /// </summary>
    public TableMetadata AlterColumn(int table_id, TableColumn editing_column, string new_column_name)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            if (!SqlCreateTableBuilder.ColumnPattern.IsMatch($"[{new_column_name}] TEXT"))
            {
                throw new ArgumentException("Invalid characters used in column name");
            }
            // SQLite's RENAME COLUMN also rewrites references to the column inside its indexes, so
            // a unique index made earlier keeps working under its original name.
            ExecuteCommand($"ALTER TABLE [{metadata.TableName}] RENAME COLUMN [{editing_column.ColumnName}] TO [{new_column_name}]", null, transaction);
            UpdateTableLastModified(table_id, transaction);
            var table = GetTableMetadata(table_id, transaction);
            transaction.Commit();
            return table;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Wraps one upsert in its own transaction and stamps LastModified. The returned TableRow is
    /// the same instance that was passed in.
    /// </summary>
    public TableRow AddOrUpdateTableRow(int table_id, TableRow row)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            row = AddOrUpdateTableRowCore(transaction, metadata, row);
            UpdateTableLastModified(table_id, transaction);
            transaction.Commit();
            return row;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error adding or updating row to table '{TableId}'", table_id);
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// The builder chooses between insert and update from the row and supplies the SQL; only row_id
    /// is passed here as a Dapper parameter. Exactly one affected row is required, so an update
    /// whose id matches nothing raises ArgumentException and the caller rolls back.
    /// </summary>
    private TableRow AddOrUpdateTableRowCore(IDbContextTransaction transaction, TableMetadata table, TableRow row)
    {
        var upsert = new SqlUpsertBuilder(table, row, _loggerFactory.CreateLogger<SqlUpsertBuilder>());
        if (!upsert.IsValid)
        {
            throw new ArgumentException("Invalid data for insert/update");
        }

        if (ExecuteCommand(upsert.ToString(), new { row_id = row.RowID }, transaction) != 1)
        {
            throw new ArgumentException($"Row {row.RowID} was not found");
        }

        if (upsert.IsInsertQuery)
        {
            // last_insert_rowid() is tracked per connection, so it is read on the same connection
            // right after the insert. It returns the new row's $$ID, which is written back into
            // the caller's object.
            row.RowID = Connection.ExecuteScalar<int>("SELECT last_insert_rowid()", transaction: transaction.GetDbTransaction());
        }
        return row;
    }

    /// <summary>
    /// Deletes every row, then reinserts them, all in one transaction. Any row that fails
    /// validation rolls back the delete too, leaving the table unchanged. An empty list empties the
    /// table and returns true.
    /// </summary>
    public bool UpdateWholeTable(int table_id, List<TableRow> rows)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            _logger.LogInformation("Replacing whole table '{TableName}'", metadata.TableName);
            ExecuteCommand($"DELETE FROM [{metadata.TableName}]", null, transaction);
            foreach (var row in rows)
            {
                // Each RowID is reset to 0 before its upsert, so the ids the caller sent are
                // discarded.
                row.RowID = 0;
                AddOrUpdateTableRowCore(transaction, metadata, row);
            }
            UpdateTableLastModified(table_id, transaction);
            transaction.Commit();
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error replacing whole table '{TableId}'", table_id);
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// A row id that matches nothing rolls back and returns false without stamping LastModified;
    /// other errors roll back and rethrow.
    /// </summary>
    public bool DeleteTableRow(int table_id, int row_id)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            var metadata = GetTableMetadata(table_id, transaction);
            if (ExecuteCommand($"DELETE FROM [{metadata.TableName}] WHERE [{ID_COLUMN}] = @RowId", new { RowId = row_id }, transaction) != 1)
            {
                _logger.LogError("Cannot delete row {RowId} from table '{TableName}': No such row", row_id, metadata.TableName);
                transaction.Rollback();
                return false;
            }
            UpdateTableLastModified(table_id, transaction);
            transaction.Commit();
            return true;
        }
        catch
        {
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Runs in two phases. First, each DataTable column missing from the table (compared
    /// case-insensitively) is added as a non-required, non-unique string column through
    /// AddColumnToTable. Each add commits in its own transaction, so these columns remain even if
    /// the upload later fails. Then metadata is reloaded so the new columns pass the builder's
    /// checks, and all rows are inserted in one transaction.
    /// </summary>
    public TableMetadata UploadTableData(int table_id, DataTable data_table)
    {
        var existing = GetTableMetadata(table_id, null).Columns.Select(c => c.ColumnName).ToList();
        foreach (DataColumn column in data_table.Columns)
        {
            if (!existing.Contains(column.ColumnName, StringComparer.InvariantCultureIgnoreCase))
            {
                AddColumnToTable(table_id, column.ColumnName, "string", false, false);
            }
        }

        var metadata = GetTableMetadata(table_id);
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            foreach (DataRow data_row in data_table.Rows)
            {
                // Each DataRow becomes a TableRow with no RowID set and one value per DataTable
                // column, keyed by column name. A DBNull cell's ToString() returns the empty
                // string, so empty cells arrive as "".
                var row = new TableRow
                {
                    Data = data_table.Columns.Cast<DataColumn>()
                        .Select(c => new TableDataValue { ColumnName = c.ColumnName, Value = data_row[c]?.ToString() ?? "null" })
                        .ToList()
                };
                AddOrUpdateTableRowCore(transaction, metadata, row);
            }
            UpdateTableLastModified(table_id, transaction);
            transaction.Commit();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Uploading data to table {TableId} failed", table_id);
            transaction.Rollback();
            throw;
        }
        return GetTableMetadata(table_id);
    }

    /// <summary>
    /// Runs the caller's SQL directly on the shared connection, outside any transaction, binding
    /// every parameter as a string under the name given. A null parameter list is treated as empty.
    /// A blank query returns null rather than an empty table.
    /// </summary>
    public DataTable QueryTables(string table_name, string query, List<KeyValuePair<string, string>> parameters)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return null;
        }

        using var command = Connection.CreateCommand();
        command.CommandText = query;
        foreach (var parameter in parameters ?? new List<KeyValuePair<string, string>>())
        {
            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
        }

        using var reader = command.ExecuteReader();
        var table = new DataTable();
        table.Load(reader);
        // DataTable.Load can add key or unique constraints from the reader's schema, and a column
        // that belongs to a constraint cannot be removed. The constraints are therefore cleared
        // before the $$ID column is dropped from the result.
        table.Constraints.Clear();
        if (table.Columns.Contains(ID_COLUMN))
        {
            table.Columns.Remove(ID_COLUMN);
        }
        return table;
    }

    /// <summary>
    /// Runs inside the caller's transaction, so the timestamp rolls back together with the change
    /// it records.
    /// </summary>
    private void UpdateTableLastModified(int table_id, IDbContextTransaction transaction) =>
        ExecuteCommand($"UPDATE [{META_TABLE}] SET LastModified = CURRENT_TIMESTAMP WHERE ID = @Id", new { Id = table_id }, transaction);

    /// <summary>
    /// Logs the SQL text at Debug level; parameter values are not part of that text. Returns the
    /// affected-row count, which callers compare with 1. A null transaction runs the command
    /// outside any transaction.
    /// </summary>
    private int ExecuteCommand(string sql, object param, IDbContextTransaction transaction)
    {
        _logger.LogDebug("{Sql}", sql);
        return Connection.Execute(sql, param, transaction?.GetDbTransaction());
    }
}
