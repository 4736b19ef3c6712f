/*
 * Stores user-defined lookup tables in SQL Server. Each lookup table is a physical table with a
 * fixed name prefix, plus one row in a meta table that records its unprefixed name and timestamps.
 * Methods that change data open an EF Core transaction on the context and resolve the table's
 * metadata through the private overloads that carry that transaction. They then run Dapper or EF
 * raw SQL on the context's shared connection, stamp LastModified, and commit, or roll back on any
 * exception. Metadata is rebuilt from INFORMATION_SCHEMA on every call, with the hidden identity
 * column filtered out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerTablesRepository : ITablesRepository
{
    private readonly ILogger _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ApplicationDbContext _dbContext;

    /// <summary>
    /// One row per lookup table; its Id is the table_id every public method takes, and
    /// UpdateTableLastModified repeats this name in its own query text.
    /// </summary>
    internal const string META_TABLE = "LookupTables";
    /// <summary>
    /// Identity primary key that CreateTable puts in every lookup table; row ids come from it, and
    /// it is stripped from metadata and from QueryTables results.
    /// </summary>
    internal const string ID_COLUMN = "$$ID";

    public SqlServerTablesRepository(ApplicationDbContext db_context, ILoggerFactory logger_factory)
    {
        _loggerFactory = logger_factory;
        _logger        = logger_factory.CreateLogger<SqlServerTablesRepository>();
        _dbContext     = db_context;
    }

    /// <summary>
    /// Maps a stored table name to its physical name, e.g. "Countries" becomes
    /// "LookupTable_Countries"; null or empty throws ArgumentNullException. All SQL against lookup
    /// tables uses the mapped name, while the meta table keeps the unprefixed one.
    /// </summary>
    private string GetSqlTableName(string table_name)
    {
        if (string.IsNullOrEmpty(table_name))
        {
            throw new ArgumentNullException(nameof(table_name));
        }
            
        return $"LookupTable_{table_name}";
    }

    /// <summary>
    /// Names come from the meta table rather than the database schema, sorted alphabetically.
    /// </summary>
    public IList<string> GetTableNames()
    {
        var names = from i in _dbContext.Tables orderby i.TableName select i.TableName;
        return names.ToArray();
    }

    /// <summary>
    /// Runs one schema query per table, outside any transaction.
    /// </summary>
    public IList<TableMetadata> GetTableMetadata()
    {
        var meta = new List<TableMetadata>();

        var table_names = GetTableNames();
        foreach (string name in table_names)
        {
            var md = GetTableMetadata(name, null);
            meta.Add(md);
        }

        return meta;
    }
        
    /// <summary>
    /// Returns null for an unknown id, unlike the private overload that takes a transaction, which
    /// throws.
    /// </summary>
    public TableMetadata GetTableMetadata(int table_id)
    {
        var tbl = _dbContext.Tables.Find(table_id);
        return tbl != null ? GetTableMetadataCore(tbl, null) : null;
    }

    /// <summary>
    /// Throwing variant used inside transactions, so a missing table lands in the caller's catch
    /// and rolls back.
    /// </summary>
    private TableMetadata GetTableMetadata(int table_id, IDbContextTransaction transaction)
    {
        var md = GetTableMetadataOrNull(table_id, transaction);
        return md ?? throw new Exception($"Could not get lookup table metaata. Table id {table_id} does not exist");
    }

    /// <summary>
    /// Find checks entities already tracked by the context before querying the database.
    /// </summary>
    private TableMetadata GetTableMetadataOrNull(int table_id, IDbContextTransaction transaction)
    {
        var tbl = _dbContext.Tables.Find(table_id);
        return tbl != null ? GetTableMetadataCore(tbl, transaction) : null;
    }

    /// <summary>
    /// Looks the table up by its stored name; First throws InvalidOperationException when no row
    /// matches.
    /// </summary>
    private TableMetadata GetTableMetadata(string table_name, IDbContextTransaction transaction)
    {
        var tbl = _dbContext.Tables.First(t => t.TableName == table_name);
        return tbl != null ? GetTableMetadataCore(tbl, transaction) : null;
    }

    /// <summary>
    /// Reads the physical table's column definitions from INFORMATION_SCHEMA.COLUMNS, maps each
    /// through TablesMapper.Map and drops the identity column, so callers see only user columns.
    /// The transaction must be passed when one is open, because SQL Server rejects a command on a
    /// connection with a pending local transaction unless the command carries it.
    /// </summary>
    private TableMetadata GetTableMetadataCore(Models.TableDto table, IDbContextTransaction transaction)
    {
        const string COLUMN_INFO_QUERY = 
            @"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName";

        // Uses the context's own connection; Dapper opens and closes it around the query if it is
        // closed.
        var db_connection = _dbContext.Database.GetDbConnection();

        string sql_table_name = GetSqlTableName(table.TableName);
        var column_infos = db_connection.Query<SqlServerColumnInfo>(
            COLUMN_INFO_QUERY, new { TableName = sql_table_name }, transaction?.GetDbTransaction()).ToArray();

        // Stored timestamps are converted to the server's local time.
        var md = new TableMetadata
        {
            ID          = table.Id,
            Created     = table.Created.LocalDateTime,
            LastModified = table.LastModified.LocalDateTime,
            TableName   = table.TableName,
            Columns     = 
                        column_infos
                            .Select(TablesMapper.Map)
                            .Where(c => c.ColumnName != ID_COLUMN)
                            .ToArray()
        };
        return md;
    }

    /// <summary>
    /// Opens the context's connection through EF's OpenConnection when it is not open, so the
    /// context tracks it as open and later commands reuse it. The cast assumes the SQL Server
    /// provider.
    /// </summary>
    private SqlConnection Connection
    {
        get
        {
            var db_con = _dbContext.Database.GetDbConnection();
            if (db_con.State != ConnectionState.Open)
            {
                _dbContext.Database.OpenConnection();
            }
            return (SqlConnection)db_con;
        }
    }

    /// <summary>
    /// Loads the whole table ordered by the identity column. Each row gets its RowID from that
    /// column and one string value per metadata column, in metadata order. For an unknown id, md is
    /// null but GetTableReader throws before md.Columns is read. Errors are logged and rethrown.
    /// </summary>
    public TableData GetTableData(int table_id)
    {
        var res = new TableData();
        try
        {
            TableMetadata md = GetTableMetadata(table_id);
                
            using (var reader = GetTableReader(table_id, null))
            {
                while (reader.Read())
                {
                    var data_row = new TableRow();
                    data_row.RowID = SqlServerUtils.SqlValueToInt32(reader[ID_COLUMN]);

                    foreach (var column in md.Columns)
                    {
                        if (column.ColumnName != ID_COLUMN)
                        {
                            data_row.Data.Add(new TableDataValue
                            {
                                ColumnName = column.ColumnName,
                                        
                                Value      = SqlServerUtils.SqlValueToString(reader[column.ColumnName])
                            });
                        }
                    }
                    // The metadata is attached only after every row has been read, so a failed
                    // read returns nothing.
                    res.Rows.Add(data_row);
                }
            }
            res.Info = md;
        }
        catch (Exception e)
        {
            _logger.LogError("GetTableData: SQL error. {0}", e.Message);
            throw;
        }
        return res;
    }

    /// <summary>
    /// Validates the name, then in one transaction checks for an existing physical table, creates
    /// it with only the identity key, inserts the meta row and reads the metadata back. SQL Server
    /// DDL is transactional, so a failure at any step undoes the table and the meta row together.
    /// </summary>
    public TableMetadata CreateTable(string table_name)
    {
        if (!SqlServerUtils.TableNameIsValid(table_name))
        {
            throw new FormatException($"The table name '{table_name}' is invalid");
        }
            
        _logger.LogInformation($"Creating new lookup table '{table_name}'");
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                // Check table doesn't already exist
                var sql_table_name = GetSqlTableName(table_name);
                // Existence is checked against the prefixed physical name; a duplicate throws
                // ArgumentException, which the catch logs and rethrows after rollback.
                if (SqlServerUtils.TableExists(Connection, transaction.GetDbTransaction(), sql_table_name))
                {
                    throw new ArgumentException($"The table named '{sql_table_name}' already exists");
                }
                    
                // Create the table
                Connection.Execute(
                    $"CREATE TABLE [{sql_table_name}] ([{ID_COLUMN}] INT NOT NULL IDENTITY PRIMARY KEY)",
                    transaction: transaction.GetDbTransaction());
                    
                // Add mata-data entry into the meta table
                Connection.Execute(
                    $"INSERT INTO [{META_TABLE}] (TableName, LastModified) VALUES (@TableName, CURRENT_TIMESTAMP)",
                    new { TableName = table_name },
                    transaction: transaction.GetDbTransaction());

                // Read inside the transaction so the meta row inserted above, not yet committed,
                // is visible.
                var table = GetTableMetadata(table_name, transaction);
                transaction.Commit();
                return table;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Error creating lookup table '{table_name}'");
                transaction.Rollback();
                throw;
            }
        }
    }

    /// <summary>
    /// First adds any missing columns, matching names case-insensitively. Each column is added by
    /// AddColumnToTable in its own committed transaction, so added columns remain even if the row
    /// upload later fails. Then every DataRow is upserted in a single transaction. Example: for
    /// DataTable columns "Name" and "Age", where the table already has "name", only Age is added,
    /// typed from its CLR type.
    /// </summary>
    public TableMetadata UploadTableData(int table_id, DataTable data_table)
    {
        // Create any columns needed
        var existing = GetTableMetadata(table_id);
        for (int i = 0; i < data_table.Columns.Count; i++)
        {
            var column = data_table.Columns[i];
            if (existing?.Columns.Any(c => string.Equals(c.ColumnName, column.ColumnName, StringComparison.OrdinalIgnoreCase)) == true)
            {
                continue;
            }
            var column_type = ColumnTypeName(column.DataType, column.MaxLength);
            // AddColumnToTable returns fresh metadata, so later iterations also match columns just
            // added.
            existing = AddColumnToTable(table_id, column.ColumnName, column_type, false, false);
        }
            
        // Re-read so the metadata given to the upsert builder includes the new columns.
        var table = GetTableMetadata(table_id);
            
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    // The row is built without setting RowID; every cell becomes a string value.
                    var data_row  = new TableRow { Data = BuildColumnValues(row) };
                    AddOrUpdateTableRowCore(transaction, table, data_row);
                }

                // One LastModified stamp covers the whole upload and commits with the rows.
                UpdateTableLastModified(table_id, transaction);
                transaction.Commit();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, e.ToString());
                transaction.Rollback();
                throw;
            }
        }
                      
        return GetTableMetadata(table_id);
    }

    /// <summary>
    /// Turns each cell into a string with ToString. DataRow returns DBNull.Value for empty cells,
    /// whose ToString is an empty string; only a C# null gives the text "null".
    /// </summary>
    private static List<TableDataValue> BuildColumnValues(DataRow data_row)
    {
        var res = new List<TableDataValue>();

        for (int i = 0; i < data_row.Table.Columns.Count; i++)
        {
            var column = data_row.Table.Columns[i];

            var value = data_row[i];
            res.Add(new TableDataValue
            {
                ColumnName = column.ColumnName,
                Value      = value?.ToString() ?? "null"
            });
        }

        return res;
    }

    /// <summary>
    /// Maps a DataColumn's CLR type and MaxLength to the type name that AddColumnToTable passes
    /// through PriraTorTypeToSqlType. For strings, MaxLength -1 (the DataColumn default) gives
    /// NVARCHAR(255), 1000 gives MEMO, and 50 gives NVARCHAR(50).
    /// </summary>
    private static string ColumnTypeName(Type column_type, int max_length)
    {
        if (column_type == typeof(string))
        {
            if (max_length < 0)
            {
                max_length = 255;    // MEMO is required if the length is over 255
            }

            if (max_length > 255)
            {
                return "MEMO";
            }
                
            return $"NVARCHAR({max_length})";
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

        // Unlisted types such as bool or long fall back to the string rule with the same
        // max_length; the recursion ends because the string branch comes first.
        return ColumnTypeName(typeof(string), max_length);
    }

    /// <summary>
    /// Drops the physical table and deletes its meta row in one transaction. False is returned only
    /// when an ArgumentException arises. An unknown id raises a plain Exception from
    /// GetTableMetadata, which is logged and rethrown.
    /// </summary>
    public bool DropTable(int table_id)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var table = GetTableMetadata(table_id, transaction);
                    
                // Metadata is read first because the physical name comes from the stored table
                // name.
                _logger.LogInformation("Dropping table '{0}'", table.TableName);
                string sql_table_name = GetSqlTableName(table.TableName);
                Connection.Execute(
                    $"DROP TABLE [{sql_table_name}]",
                    transaction: transaction.GetDbTransaction());
                    
                Connection.Execute(
                    $"DELETE FROM [{META_TABLE}] WHERE Id = @Id",
                    new { Id = table_id },
                    transaction.GetDbTransaction());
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
                _logger.LogError(e, "Error dropping table '{0}'", table_id);
                transaction.Rollback();
                throw;
            }
        }
    }

    /// <summary>
    /// Converts the type, then checks "[name] type" against SqlCreateTableBuilder.ColumnPattern
    /// before building the ALTER TABLE statement. A required column becomes NOT NULL with a
    /// default. An optional one becomes NULL with a default applied WITH VALUES. Either way the
    /// column gets a default constraint, which DeleteColumnFromTable later has to drop.
    /// </summary>
    public TableMetadata AddColumnToTable(int table_id, string column_name, string column_type,
        bool is_required, bool is_unique)
    {
        _logger.LogInformation("Adding column '{0}' to table {1}", column_name, table_id);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var md       = GetTableMetadata(table_id, transaction);
                
                // Convert the PriraTor type into a suitable SQL type
                var sql_type = SqlServerUtils.PriraTorTypeToSqlType(column_type);
                var sql_table_name = GetSqlTableName(md.TableName);
                    
                // This pattern match is the only check on the column name before it is
                // concatenated into the statement; a mismatch throws, and the catch logs it and
                // rolls back.
                if (SqlCreateTableBuilder.ColumnPattern.IsMatch($"[{column_name}] {sql_type}"))
                {
                    var default_value = SqlServerUtils.DefaultValueForColumnType(sql_type);
                    string query = $"ALTER TABLE [{sql_table_name}] ADD [{column_name}] {sql_type}";
                        
                    if (is_required)
                    {
                        // When a NOT NULL column with a default is added, SQL Server fills
                        // existing rows with that default.
                        query += $" NOT NULL DEFAULT ({default_value})";
                    }
                    else
                    {
                        query += $" NULL DEFAULT ({default_value}) WITH VALUES"; // WITH VALUES populates existing rows
                    }
                        
                    ExecuteCommand(query, null, transaction);
                    // Stamped inside the same transaction, so the timestamp commits only together
                    // with the new column.
                    UpdateTableLastModified(table_id, transaction);
                    transaction.Commit();
                }
                else
                {
                    throw new Exception("Invalid characters used in column name");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding column '{0}' to table {1}", column_name, table_id);
                transaction.Rollback();
                throw;
            }
        }

        // Fresh metadata is read after the commit, outside any transaction.
        return GetTableMetadata(table_id);
    }

    /// <summary>
    /// A T-SQL batch first drops the column's default constraint, because SQL Server refuses to
    /// drop a column that still has one. It then drops the column only if it exists, so a missing
    /// column is a no-op. Table and column names reach the batch as parameters and are wrapped with
    /// QUOTENAME in the dynamic SQL.
    /// </summary>
    public TableMetadata DeleteColumnFromTable(int table_id, string column_name)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var  md = GetTableMetadata(table_id, transaction);
                var  sql_table_name = GetSqlTableName(md.TableName);

                var query = @"DECLARE @ConstraintName NVARCHAR(200);
DECLARE @Sql NVARCHAR(MAX);
SELECT @ConstraintName = Name FROM SYS.DEFAULT_CONSTRAINTS WHERE PARENT_OBJECT_ID = OBJECT_ID(@TableName) AND PARENT_COLUMN_ID = 
(
  SELECT COLUMN_ID FROM SYS.COLUMNS WHERE NAME = @ColumnName AND OBJECT_ID = OBJECT_ID(@TableName)
)
IF @ConstraintName IS NOT NULL
BEGIN
  SET @Sql = N'ALTER TABLE ' + QUOTENAME(@TableName) + N' DROP CONSTRAINT ' + QUOTENAME(@ConstraintName);
  EXEC(@Sql);
END
IF EXISTS (SELECT * FROM SYSCOLUMNS WHERE ID = OBJECT_ID(@TableName) AND name = @ColumnName)
BEGIN
  SET @Sql = N'ALTER TABLE ' + QUOTENAME(@TableName) + N' DROP COLUMN ' + QUOTENAME(@ColumnName);
  EXEC(@Sql);
END";

                _logger.LogInformation(query);
                // ExecuteSqlRaw runs on the context's connection inside the transaction begun on
                // the context above.
                _dbContext.Database.ExecuteSqlRaw(query,
                    new SqlParameter("@TableName", sql_table_name),
                    new SqlParameter("@ColumnName", (object)column_name ?? DBNull.Value));

                // Re-read inside the transaction so the result already lacks the dropped column.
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
    }

    /// <summary>
    /// Wraps the core upsert in a transaction and stamps LastModified. Invalid data surfaces as
    /// ArgumentException, which is rolled back and rethrown without error logging; other errors are
    /// logged first. The returned row carries the new RowID after an insert.
    /// </summary>
    public TableRow AddOrUpdateTableRow(int table_id, TableRow row)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var table = GetTableMetadata(table_id, transaction);
                    
                _logger.LogInformation("Adding/updating row in table '{0}'", table.TableName);
                row = AddOrUpdateTableRowCore(transaction, table, row);
                UpdateTableLastModified(table_id, transaction);
                transaction.Commit();
            }
            catch (ArgumentException)
            {
                transaction.Rollback();
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding or updating row to table '{0}'", table_id);
                transaction.Rollback();
                throw;
            }
        }

        return row;
    }

    private TableRow AddOrUpdateTableRowCore(IDbContextTransaction transaction, TableMetadata table, TableRow row)
    {
        // A new builder logger is created on every call.
        var sql_logger = _loggerFactory.CreateLogger<SqlUpsertBuilder>();

        var table_name = GetSqlTableName(table.TableName);
        var upsert     = new SqlUpsertBuilder(table, table_name, row, sql_logger);
        
        if (!upsert.IsValid)
        {
            throw new ArgumentException("Invalid data for insert/update");
        }

        var sql = upsert.ToString();

        // Execute the query and get back the new ID if successful
        if (ExecuteCommand(sql, upsert.Parameters, transaction) == 1)
        {
            if (upsert.IsInsertQuery)
            {
                row.RowID = Connection.ExecuteScalar<int>(
                    "SELECT CAST(@@IDENTITY AS INT);", transaction: transaction.GetDbTransaction());
            }
            return row;
        }
                
        throw new Exception("Error inserting/updating row");
    }

    /// <summary>
    /// Deletes every row, then inserts each given row, all in one transaction, so a failure
    /// restores the old contents. The caller's row objects are changed: RowID is set to 0 and is
    /// not replaced with the generated identity afterwards.
    /// </summary>
    public bool UpdateWholeTable(int table_id, List<TableRow> rows)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var table = GetTableMetadata(table_id, transaction);
                
                _logger.LogInformation("Replacing whole table '{0}'", table.TableName);
                string table_name = GetSqlTableName(table.TableName);

                // DELETE keeps the identity seed, so new rows get ids that continue after the old
                // highest one.
                ExecuteCommand($"DELETE FROM [{table_name}]", null, transaction);
                
                foreach (var row in rows)
                {
                    row.RowID = 0;

                    var sql_logger = _loggerFactory.CreateLogger<SqlUpsertBuilder>();
                    var upsert     = new SqlUpsertBuilder(table, table_name, row, sql_logger);
                    if (!upsert.IsValid)
                    {
                        throw new ArgumentException("Invalid data for insert/update");
                    }

                    var sql = upsert.ToString();

                    // Execute the query and get back the new ID if successful
                    if (ExecuteCommand(sql, upsert.Parameters, transaction) != 1)
                    {
                        throw new Exception("Error inserting/updating row");
                    }
                }

                UpdateTableLastModified(table_id, transaction);
                transaction.Commit();
                return true;
            }
            catch (ArgumentException)
            {
                transaction.Rollback();
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding or updating whole table '{0}'", table_id);
                transaction.Rollback();
                throw;
            }
        }
    }

    /// <summary>
    /// Renames a column with sp_rename. ExecuteSqlInterpolated turns each interpolated value into a
    /// parameter. Example: for table "Countries", column "Code" and new name "IsoCode", sp_rename
    /// receives '[LookupTable_Countries].[Code]', 'IsoCode' and 'COLUMN'. Only the column name
    /// changes.
    /// </summary>
    public TableMetadata AlterColumn(int table_id, TableColumn editing_column, string new_column_name)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var md             = GetTableMetadata(table_id, transaction);
                var sql_table_name = GetSqlTableName(md.TableName);
                var full_column_name = $"[{sql_table_name}].[{editing_column.ColumnName}]";
                    
                FormattableString query = $"EXEC sp_rename {full_column_name}, {new_column_name}, 'COLUMN'";
                _logger.LogInformation(query.ToString());
                _dbContext.Database.ExecuteSqlInterpolated(query);
                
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
    }

    /// <summary>
    /// Returns true only when exactly one row was deleted. In that case LastModified is stamped and
    /// the transaction commits; otherwise the outcome is logged and rolled back. Exceptions roll
    /// back and are rethrown.
    /// </summary>
    public bool DeleteTableRow(int table_id, int row_id)
    {
        bool res = false;
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var md = GetTableMetadata(table_id, transaction);
                string table_name = GetSqlTableName(md.TableName);
                // The doubled braces leave a literal {0} placeholder in the format, so row_id
                // becomes a parameter while the table and column names are written into the text.
                // Example: table "Countries", row 7 gives DELETE FROM [LookupTable_Countries]
                // WHERE [$$ID] = @p0 with @p0 = 7.
                FormattableString query = FormattableStringFactory.Create(
                    $"DELETE FROM [{table_name}] WHERE [{ID_COLUMN}] = {{0}}", row_id);
                _logger.LogInformation(query.ToString());
                int rows_affected = _dbContext.Database.ExecuteSqlInterpolated(query);
                switch (rows_affected)
                {
                    case 0:
                        _logger.LogError("Cannot delete row {0} from table '{1}': No such row", row_id, md.TableName);
                        break;
                            
                    case 1:
                        res = true;
                        break;
                            
                    default:
                        _logger.LogError("DeleteTableRow error: delete query affected {0} rows.", rows_affected);
                        _logger.LogError("Query was '{0}'", query);
                        break;
                }

                if (res)
                {
                    UpdateTableLastModified(table_id, transaction);
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }

        return res;
    }

    /// <summary>
    /// Runs the caller's query after SqlQueryTableNameReplacer swaps the user table name for the
    /// physical one. Each key/value pair becomes a SqlParameter with a string value. A null, empty
    /// or whitespace query returns null. Runs on the shared connection outside any transaction.
    /// </summary>
    public DataTable QueryTables(string table_name, string query, List<KeyValuePair<string, string>> parameters)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(query))
            {
                return null;
            }

            string sql_table_name = GetSqlTableName(table_name);
            var replacer = new SqlQueryTableNameReplacer();
            string sql_query = replacer.Replace(query, table_name, sql_table_name);
                
            using (var cmd = Connection.CreateCommand())
            {
                cmd.CommandText = sql_query;
                if (parameters != null)
                {
                    foreach (var param in parameters)
                    {
                        cmd.Parameters.Add(new SqlParameter(param.Key, param.Value));
                    }
                }
                using (var reader = cmd.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    // Load can create key constraints from the result schema, and a column that
                    // belongs to a constraint cannot be removed. The constraints are therefore
                    // cleared before the identity column is dropped from the result.
                    table.Load(reader);
                    table.Constraints.Clear();
                    if (table.Columns.Contains(ID_COLUMN))
                    {
                        table.Columns.Remove(ID_COLUMN);
                    }
                    return table;
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError("QueryTables: SQL error. {0}", e.Message);
            throw;
        }
    }

    /// <summary>
    /// Uses the server's CURRENT_TIMESTAMP and runs in the caller's transaction, so the stamp
    /// commits or rolls back together with the change it records.
    /// </summary>
    private void UpdateTableLastModified(int table_id, IDbContextTransaction transaction)
    {
        const string QUERY = @"UPDATE [LookupTables] SET LastModified = CURRENT_TIMESTAMP WHERE Id = @Id";
            
        ExecuteCommand(QUERY, new { Id = table_id }, transaction);
    }

    /// <summary>
    /// Builds SELECT * with an ORDER BY on the given column, or on the identity column when none is
    /// given. Any direction other than DESC, in any letter case, becomes ASC. The caller must
    /// dispose the reader, since it keeps the shared connection busy until then.
    /// </summary>
    private IDataReader GetTableReader(int table_id, IDbContextTransaction transaction, int start = 0, int end = 0,
        string search = null, string sort_column = null, string sort_direction = "ASC")
    {
        try
        {
            TableMetadata md = GetTableMetadata(table_id, transaction);

            string table_name = GetSqlTableName(md.TableName);
            string sql = $"SELECT * FROM [{table_name}]";
                
            if (string.IsNullOrWhiteSpace(sort_column))
            {
                sort_column = ID_COLUMN;
            }
            sql += $" ORDER BY [{sort_column}]";
            switch (sort_direction.ToUpperInvariant())
            {
                case "DESC":
                    sql += " DESC";
                    break;
                default:
                    sql += " ASC";
                    break;
            }

            return Connection.ExecuteReader(sql, null, transaction?.GetDbTransaction());
        }
        catch (Exception e)
        {
            _logger.LogError("GetTableReader: SQL error. {0}", e.Message);
            throw;
        }
    }

    /// <summary>
    /// Logs the SQL at debug level and runs it through Dapper on the shared connection within the
    /// given transaction. Returns the affected row count, which the upsert and delete paths compare
    /// against 1.
    /// </summary>
    private int ExecuteCommand(string sql, object param = null, IDbContextTransaction transaction = null)
    {
        _logger.LogDebug(sql);
        return Connection.Execute(sql, param, transaction?.GetDbTransaction());
    }
}
