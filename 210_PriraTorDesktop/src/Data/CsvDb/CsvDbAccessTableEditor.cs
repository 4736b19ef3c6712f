/*
 * Edits the tables of a CSV database whose backing store is an Access database reached through
 * OleDb. OpenTable first ensures a COUNTER column named PRIRATOR_PRIMARY_ID with a primary index
 * on it. It then fills a DataTable through an adapter and command builder that are kept in fields.
 * SaveTableChanges uses that same adapter to write the changes and then drops the index and
 * column; RejectChanges drops them without saving. A save is therefore tied to the last table
 * opened. Schema edits run ALTER TABLE statements directly, and renames are done by copying
 * through a temporary column and recreating the later columns to keep their order.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.Data.CsvDb
{
    /// <summary>
    /// Provides editing of Csv files that are backed in an Access database
    /// </summary>
    /// <seealso cref="CsvDbTableEditor" />
    internal class CsvDbAccessTableEditor : CsvDbTableEditor
    {
        /// <summary>
        /// Created by OpenTable and disposed when another table is opened. While it is null,
        /// SaveTableChanges and RejectChanges do nothing.
        /// </summary>
        private OleDbDataAdapter _dataAdapter;
        /// <summary>
        /// Generates the insert, update and delete commands for _dataAdapter from its SELECT; the
        /// bracket quoting lets column names containing spaces work.
        /// </summary>
        private OleDbCommandBuilder _commandBuilder;
        private readonly ILogger _logger;
        /// <summary>
        /// The logger receives failures from SqlQuery statements and exceptions raised while
        /// renaming columns.
        /// </summary>
        public CsvDbAccessTableEditor(CsvDatabase csv_database, ILogger logger)
            : base(csv_database)
        {
            _logger = logger;
        }

        /// <summary>
        /// Without a logger, messages go to NullLogger.Instance and are discarded.
        /// </summary>
        public CsvDbAccessTableEditor(CsvDatabase csv_database)
            : this(csv_database, NullLogger.Instance)
        {
        }

        // get access connection - if backing database is not an Access database then returns null
        private OleDbConnection Connection => _csvDatabase.BackingDatabase.Connection as OleDbConnection;

        /// <summary>
        /// Added by AddTemporaryPrimaryIndex as an auto-numbered COUNTER column, so every existing
        /// row gets a key that the generated update and delete commands can match on.
        /// </summary>
        public override string PrimaryKeyColumnName => "PRIRATOR_PRIMARY_ID";

        /// <summary>
        /// Each name here is mapped to an Access SQL type by ConvertColumnTypeNameToSqlType; a new
        /// list is built on every read.
        /// </summary>
        public override IList<string> AvailableColumnTypeNames => new List<string>
        {
            "Datetime",
            "Decimal",
            "Double",
            "Integer",
            "String",
        };

        /// <summary>
        /// The key has to exist before the SELECT so that the filled schema has a primary key.
        /// OleDbCommandBuilder needs one to generate update and delete commands.
        /// </summary>
        public override DataTable OpenTable(string name)
        {
            AddTemporaryPrimaryIndex(name);

            // make sure all columns in this table have primary key appended
            var table_query = $"SELECT * from [{name}]";

            // Only one adapter is kept, so opening a second table disposes the first table's
            // adapter.
            _dataAdapter?.Dispose();
            _dataAdapter = new OleDbDataAdapter(table_query, Connection);
            _commandBuilder = new OleDbCommandBuilder(_dataAdapter)
            {
                QuotePrefix = "[",
                QuoteSuffix = "]",
            };

            var data_table = new DataTable { TableName = name };
            _ = _dataAdapter.Fill(data_table);

            return data_table;
        }

        /// <summary>
        /// Drops the temporary key only if some table was opened in this editor. The in-memory
        /// DataTable is not touched.
        /// </summary>
        public override void RejectChanges(string name)
        {
            if (_dataAdapter != null)
            {
                RemoveTemporaryPrimaryIndex(name);
            }
        }

        /// <summary>
        /// Each step checks the schema first, so a table that already has the column or index is
        /// left alone.
        /// </summary>
        public override void AddTemporaryPrimaryIndex(string table_name)
        {
            if (!ColumnExists(PrimaryKeyColumnName, table_name))
            {
                var add_primary_key = $"Alter table [{table_name}] add column {PrimaryKeyColumnName} COUNTER";
                using var alter_command = new OleDbCommand(add_primary_key, Connection);
                _ = alter_command.ExecuteNonQuery();
            }

            if (!IndexExists(PrimaryKeyIndexName, table_name))
            {
                // WITH PRIMARY makes this index the table's primary key.
                var index_create = $"create index {PrimaryKeyIndexName} on [{table_name}] ({PrimaryKeyColumnName}) with PRIMARY";
                using var index_command = new OleDbCommand(index_create, Connection);
                _ = index_command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The index is dropped before its column. If the column is missing, nothing is dropped at
        /// all.
        /// </summary>
        private void RemoveTemporaryPrimaryIndex(string table_name)
        {
            // drop index if it exists
            if (ColumnExists(PrimaryKeyColumnName, table_name))
            {
                if (IndexExists(PrimaryKeyIndexName, table_name))
                {
                    var drop_index = $"drop index {PrimaryKeyIndexName} on [{table_name}]";
                    using var drop_command = new OleDbCommand(drop_index, Connection);
                    _ = drop_command.ExecuteNonQuery();
                }

                // drop created column
                var drop_column = $"Alter table [{table_name}] drop column {PrimaryKeyColumnName}";
                using var drop_command2 = new OleDbCommand(drop_column, Connection);
                _ = drop_command2.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gives PRIRATOR_PRIMARY_ID_KEY.
        /// </summary>
        private string PrimaryKeyIndexName => PrimaryKeyColumnName + "_KEY";

        private bool ColumnExists(string column_name, string table_name)
        {
            // Restrictions follow the OleDb columns schema order of catalog, schema, table and
            // column; a null matches anything.
            var restrictionValues = new string[] { null, null, table_name, column_name };

            var schema = Connection.GetSchema("columns", restrictionValues);

            return schema.Rows.Count > 0;
        }

        private bool IndexExists(string index_name, string table_name)
        {
            // In the indexes schema, the third restriction is the index name and the fifth is the
            // table name.
            var restrictionValues = new string[] { null, null, index_name, null, table_name };

            var schema = Connection.GetSchema("indexes", restrictionValues);

            return schema.Rows.Count > 0;
        }

        /// <summary>
        /// Does nothing if no table was opened. After the update, the temporary key column and
        /// index are dropped from the Access table.
        /// </summary>
        public override void SaveTableChanges(DataTable data_table)
        {
            // get connection and adapter and save changes in the data set

            if (_dataAdapter != null)
            {
                // get all the string columns in the data table that might be longer than 255 characters
                // and convert those columns to a memo data type so the OleDb driver will save the
                // full data and not truncate it at 255 characters
                var large_string_columns =
                    from DataColumn c in data_table.Columns
                    where c.DataType == typeof(string)
                          && data_table.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted && (r[c]?.ToString()?.Length ?? 0) > 255)
                    select c;

                // Example: if one non-deleted row holds 300 characters in a string column, that
                // column is altered to MEMO before the update. Deleted rows are skipped because
                // their current values cannot be read.
                foreach (var column in large_string_columns)
                {
                    var alter = $"ALTER TABLE [{data_table.TableName}] alter column [{column.ColumnName}] MEMO NULL";
                    using var alter_command = new OleDbCommand(alter, Connection);
                    _ = alter_command.ExecuteNonQuery();
                }

                // Applies the deletes, updates and inserts using the commands generated by
                // _commandBuilder.
                _ = _dataAdapter.Update(data_table);

                RemoveTemporaryPrimaryIndex(data_table.TableName);
            }
        }

        /// <summary>
        /// Changes only the Access table; the passed DataTable keeps the column. Errors from
        /// ExecuteNonQuery propagate, whereas AddColumn goes through
        /// SqlQuery.ExecuteNonQueryNoThrow and ignores its result.
        /// </summary>
        public override void DropColumn(DataTable data_table, string column_name)
        {
            var table_query = $"ALTER TABLE [{data_table.TableName}] drop column [{column_name}]";

            using var sql_command = new OleDbCommand(table_query, Connection);
            _ = sql_command.ExecuteNonQuery();
        }

        public override void AddColumn(DataTable data_table, string column_name, string column_type_name)
        {
            // A type name outside the known set becomes VARCHAR(255).
            var table_query = $"ALTER TABLE [{data_table.TableName}] add column [{column_name}] {ConvertColumnTypeNameToSqlType(column_type_name)} NULL";

            _ = new SqlQuery(_logger).ExecuteNonQueryNoThrow(Connection, table_query, -1);
        }

        /// <summary>
        /// Int16, Int32 and Int64 give Integer, and DateTime gives Datetime. Double, Decimal and
        /// String give their type name. Anything else, such as Boolean, gives String.
        /// </summary>
        public override string ColumnTypeNameForType(System.Type data_type)
        {
            if (data_type == typeof(int) || data_type == typeof(long) || data_type == typeof(short))
            {
                return "Integer";
            }
            if (data_type == typeof(System.DateTime))
            {
                return "Datetime";
            }
            if (data_type == typeof(double)
                || data_type == typeof(decimal)
                || data_type == typeof(string))
            {
                return data_type.Name;
            }
            return "String";
        }

        /// <summary>
        /// Matching ignores case. Integer becomes LONG and Decimal becomes CURRENCY. Double and
        /// Datetime pass through upper-cased as DOUBLE and DATETIME. String or any unknown name
        /// becomes VARCHAR(255).
        /// </summary>
        private static string ConvertColumnTypeNameToSqlType(string column_type_name)
        {
            switch (column_type_name.ToLower())
            {
                case "integer": return "LONG";
                case "decimal": return "CURRENCY";
                case "string": return "VARCHAR(255)";
                case "double":
                case "datetime":
                    {
                        return column_type_name.ToUpper();
                    }
            }
            return "VARCHAR(255)";
        }

        /// <summary>
        /// Returns false when any SQL step fails, and never changes the passed DataTable.
        /// </summary>
        public override bool AlterColumn(DataTable data_table, string old_column_name, string new_column_name, string column_type_name)
        {
            // A same-type call or a new name is done as a rename, which also sets the type;
            // comparing names means a column read as Int16 still counts as "Integer".
            bool change_type = ColumnTypeNameForType(data_table.Columns[old_column_name].DataType) != column_type_name;

            if (!change_type || old_column_name != new_column_name)
            {
                // ordinal position of old column
                var ordinal_of_old_column_name = data_table.Columns.IndexOf(old_column_name);
                // The key column is skipped below, so the reorder never recreates
                // PRIRATOR_PRIMARY_ID.
                var primary_index = data_table.Columns.IndexOf(PrimaryKeyColumnName);

                // indexes of all the columns following this column
                var following_column_names =
                    Enumerable.Range(ordinal_of_old_column_name + 1, data_table.Columns.Count - ordinal_of_old_column_name - 1)
                              .Where(i => i != primary_index)
                              .Select(i => data_table.Columns[i].ColumnName)
                              .ToArray();

                // Example: with columns A, B, C, PRIRATOR_PRIMARY_ID, renaming B to X leaves A, C,
                // PRIRATOR_PRIMARY_ID, X. Recreating C then moves it to the end, giving A,
                // PRIRATOR_PRIMARY_ID, X, C.
                return
                    RenameSingleColumn(data_table.TableName, old_column_name, new_column_name, column_type_name) &&
                    ReorderFollowingColumns(data_table, following_column_names);
            }
            else
            {
                // change the type of the column
                var alter = $"ALTER TABLE [{data_table.TableName}] alter column [{old_column_name}] {ConvertColumnTypeNameToSqlType(column_type_name)} NULL";

                // The result is whatever SqlQuery reports for the single ALTER COLUMN.
                var result = new SqlQuery(_logger).ExecuteNonQueryNoThrow(Connection, alter, -1);

                return result.Succeeded;
            }
        }

        /// <summary>
        /// Recreates each named column under its own name and current type, which moves it to the
        /// end of the Access table. The first failure stops the loop and returns false.
        /// </summary>
        private bool ReorderFollowingColumns(DataTable data_table, string[] following_column_names)
        {
            foreach (var column_name in following_column_names)
            {
                if (!RenameSingleColumn(data_table.TableName, column_name, column_name, ColumnTypeNameForType(data_table.Columns[column_name].DataType)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the column into PRIRATOR_COPY_COLUMN, drops it, adds it back under the new name
        /// and type, and fills it from the copy. The column therefore ends up last in the table.
        /// </summary>
        private bool RenameSingleColumn(string table_name, string old_column_name, string new_column_name, string column_type_name)
        {
            try
            {
                var sql_query = new SqlQuery(_logger);

                // The && chain stops at the first failed step, which can leave PRIRATOR_COPY_COLUMN
                // behind or the old column already dropped.
                return
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"ALTER TABLE [{table_name}] add column [PRIRATOR_COPY_COLUMN] {ConvertColumnTypeNameToSqlType(column_type_name)} NULL", -1) is var move_column_result && move_column_result.Succeeded &&
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"UPDATE [{table_name}] set [PRIRATOR_COPY_COLUMN] = [{old_column_name}]", -1) is var move_data_result && move_data_result.Succeeded &&
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"ALTER TABLE [{table_name}] drop column [{old_column_name}]", -1) is var remove_old_result && remove_old_result.Succeeded &&
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"ALTER TABLE [{table_name}] add column [{new_column_name}] {ConvertColumnTypeNameToSqlType(column_type_name)} NULL", -1) is var move_new_result && move_new_result.Succeeded &&
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"UPDATE [{table_name}] set [{new_column_name}] = [PRIRATOR_COPY_COLUMN]", -1) is var copy_data_result && copy_data_result.Succeeded &&
                    sql_query.ExecuteNonQueryNoThrow(Connection, $"ALTER TABLE [{table_name}] drop column [PRIRATOR_COPY_COLUMN]", -1) is var move_old_result && move_old_result.Succeeded;
            }
            catch (System.Exception e)
            {
                // An exception is logged and reported as false, the same as a failed step.
                _logger.LogError("{ex}", e);
                return false;
            }
        }
    }
}
