/*
 * Edits the tables of a CSV database whose backing store is SQLite, using SQLite's rowid as the
 * key. OpenTable reads a table with rowid appended as a column. SaveTableChanges writes the
 * DataTable's deletes, updates and inserts back as generated SQL with literal values. AddColumn
 * and same-type renames run ALTER TABLE directly. Dropping a column or changing a column's type is
 * done in the DataTable, after which UpdateBackedTable passes a copy without rowid to the backing
 * database's AddTable. RejectChanges and AddTemporaryPrimaryIndex are empty.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.Data.CsvDb
{
	/// <summary>
	/// Provides editing of Csv files that are backed in a Sqlite database
	/// </summary>
	/// <seealso cref="CsvDbTableEditor" />
	internal class CsvDbSqliteTableEditor : CsvDbTableEditor
	{
		private readonly ILogger _logger;
		/// <summary>
		/// The logger receives failures from the statements run through SqlQuery.
		/// </summary>
		public CsvDbSqliteTableEditor(CsvDatabase csv_database, ILogger logger)
			: base(csv_database)
		{
			_logger = logger;
		}

		public CsvDbSqliteTableEditor(CsvDatabase csv_database)
			: this(csv_database, NullLogger.Instance)
		{
		}

		// get connection of the backing database
		private DbConnection Connection => _csvDatabase.BackingDatabase.Connection;

		/// <summary>
		/// rowid is SQLite's built-in row identifier; OpenTable selects it and SaveTableChanges
		/// uses it in its WHERE clauses.
		/// </summary>
		public override string PrimaryKeyColumnName => "rowid";

		/// <summary>
		/// Only these three can be chosen, although ColumnTypeNameForType can also report Decimal
		/// or DateTime for existing columns.
		/// </summary>
		public override IList<string> AvailableColumnTypeNames => new List<string>
		{
			"Double",
			"Integer",
			"String",
		};

		public override DataTable OpenTable(string name)
		{
			// make sure all columns in this table have primary key appended
			var table_query = $"SELECT *, rowid from [{name}]";
			// Returns null when the query fails, so callers have to handle a null table.
			var result = PriraTor.Data.SqlQuery.ExecuteWithoutAdapter(Connection, table_query, -1);

			if (result.Succeeded)
			{
				return result.DataTable;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Empty; rowid needs no temporary column or index, so there is nothing to remove.
		/// </summary>
		public override void RejectChanges(string name)
		{
		}

		/// <summary>
		/// Empty; rowid is selected directly by OpenTable.
		/// </summary>
		public override void AddTemporaryPrimaryIndex(string table_name)
		{
		}

		/// <summary>
		/// Writes deletes, then updates, then inserts. The first failing statement returns without
		/// AcceptChanges, so the DataTable keeps its pending changes while statements already run
		/// stay applied.
		/// </summary>
		public override void SaveTableChanges(DataTable data_table)
		{
			var rowid_column_index = data_table.Columns.IndexOf("rowid");

			// Example: columns A, B, rowid give user indexes 0 and 1, so rowid is never written.
			var user_column_indexes = Enumerable.Range(0, data_table.Columns.Count).Where(i => i != rowid_column_index).ToArray();

			// do deletes first
			var deleted_rows = data_table.GetChanges(DataRowState.Deleted);

			var sql_query = new SqlQuery(_logger);

			if (deleted_rows?.Rows.Count > 0)
			{
				// Example: deleted rows with original rowids 4 and 9 give DELETE FROM [T] WHERE
				// rowid IN (4, 9). The Original version is read because deleted rows have no
				// current values.
				var delete = $"DELETE FROM [{data_table.TableName}] WHERE rowid IN ({string.Join(", ", ExtractRowIds(deleted_rows, rowid_column_index))})";

				if (!sql_query.ExecuteNonQueryNoThrow(Connection, delete, -1).Succeeded)
				{
					// error deleting rows
					return;
				}
			}

			// then do updates
			var modified_rows = data_table.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);
			if (modified_rows?.Any() == true)
			{
				foreach (var row in modified_rows)
				{
					// Every user column is written, changed or not. The cast requires the rowid
					// value to be a 64-bit integer.
					var update = $"UPDATE [{data_table.TableName}] SET {string.Join(", ", BuildUpdateColumnValues(row, user_column_indexes))} WHERE rowid = {(long)row[rowid_column_index]}";

					if (!sql_query.ExecuteNonQueryNoThrow(Connection, update, -1).Succeeded)
					{
						// error updating rows
						return;
					}
				}
			}

			// then do inserts
			var new_rows = data_table.Select(string.Empty, string.Empty, DataViewRowState.Added);
			if (new_rows?.Any() == true)
			{
				var column_names = GetEscapedColumnNames(data_table, user_column_indexes).ToArray();

				foreach (var new_row in new_rows)
				{
					// Values are inlined as literals by GetFormattedValue, in the same order as
					// column_names.
					var insert = $"INSERT INTO [{data_table.TableName}] ({string.Join(", ", column_names)}) VALUES ({string.Join(", ", GetFormattedValues(new_row, user_column_indexes))})";

					if (sql_query.ExecuteNonQueryNoThrow(Connection, insert, -1).Succeeded)
					{
						// set the rowid of this new row to what has been inserted
						new_row[rowid_column_index] = (long)SqlQuery.ExecuteScalar(Connection, "SELECT last_insert_rowid()", -1);
					}
					else
					{
						// error inserting rows
						return;
					}
				}
			}

			// Marks all rows unchanged, but only once every statement has succeeded.
			data_table.AcceptChanges();
		}

		private static IEnumerable<string> BuildUpdateColumnValues(DataRow row, IList<int> user_column_indexes)
		{
			return user_column_indexes
				.Select(i => $"[{row.Table.Columns[i].ColumnName}] = {GetFormattedValue(row[i], row.Table.Columns[i].DataType)}");
		}

		private static IEnumerable<string> GetEscapedColumnNames(DataTable data_table, IList<int> user_column_indexes)
		{
			return user_column_indexes.Select(i => $"[{data_table.Columns[i].ColumnName}]");
		}

		private static IEnumerable<string> GetFormattedValues(DataRow row, IList<int> user_column_indexes)
		{
			return user_column_indexes.Select(i => GetFormattedValue(row[i], row.Table.Columns[i].DataType) ?? string.Empty);
		}

		/// <summary>
		/// Strings and dates go through SqlValue.Quote. Other values use the invariant culture, so
		/// 1.5 is written as 1.5 and never as 1,5. DBNull in a numeric column becomes an empty
		/// string.
		/// </summary>
		private static string GetFormattedValue(object value, System.Type data_type)
		{
			if (DbDataTypeRequiresQuotes(data_type))
			{
				return PriraTor.Data.SqlValue.Quote(value?.ToString());
			}
			else
			{
				return System.Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		private static bool DbDataTypeRequiresQuotes(System.Type data_type)
		{
			return data_type == typeof(string) || data_type == typeof(System.DateTime);
		}

		private static IEnumerable<string> ExtractRowIds(DataTable deleted_rows, int rowid_column_index)
		{
			return deleted_rows.Rows.Cast<DataRow>().Select(r => r[rowid_column_index, DataRowVersion.Original].ToString());
		}

		public override void DropColumn(DataTable data_table, string column_name)
		{
			// The column is removed from the DataTable, pending edits are accepted, and the whole
			// table is written to the backing database.
			data_table.Columns.Remove(column_name);
			data_table.AcceptChanges();

			UpdateBackedTable(data_table);
		}

		public override void AddColumn(DataTable data_table, string column_name, string column_type_name)
		{
			// Unknown names and Datetime both fall to TEXT in ConvertColumnTypeNameToSqlType.
			var table_query = $"ALTER TABLE [{data_table.TableName}] add column [{column_name}] {ConvertColumnTypeNameToSqlType(column_type_name)} NULL";

			_ = new SqlQuery(_logger).ExecuteNonQueryNoThrow(Connection, table_query, -1);
		}

		/// <summary>
		/// Gives the in-memory column type used during a type change; unknown names give string.
		/// </summary>
		private static System.Type ConvertColumnTypeNameToType(string column_type_name)
		{
			switch (column_type_name.ToLower())
			{
				case "integer": return typeof(long);
				case "double": return typeof(double);
				case "decimal": return typeof(decimal);
				case "datetime": return typeof(System.DateTime);
				case "string":
				default:
					{
						return typeof(string);
					}
			}
		}

		/// <summary>
		/// Unlike the Access editor, DateTime is reported by its type name, DateTime.
		/// </summary>
		public override string ColumnTypeNameForType(System.Type data_type)
		{
			if (data_type == typeof(int) || data_type == typeof(long) || data_type == typeof(short))
			{
				return "Integer";
			}
			if (data_type == typeof(double)
				|| data_type == typeof(decimal)
				|| data_type == typeof(System.DateTime)
				|| data_type == typeof(string))
			{
				return data_type.Name;
			}
			return "String";
		}

		/// <summary>
		/// Matching ignores case: Integer gives INT, Decimal NUMERIC, Double REAL, and anything
		/// else TEXT.
		/// </summary>
		private static string ConvertColumnTypeNameToSqlType(string column_type_name)
		{
			switch (column_type_name.ToLower())
			{
				case "integer": return "INT";
				case "decimal": return "NUMERIC";
				case "double": return "REAL";
				case "string":
				default:
					{
						return "TEXT";
					}
			}
		}

		/// <summary>
		/// With the same type, only the SQL table is renamed. A type change first checks that every
		/// non-null value converts, and returns false with nothing changed if one does not. It then
		/// replaces the DataTable column at its old position, rewrites the table through
		/// UpdateBackedTable, and returns true.
		/// </summary>
		public override bool AlterColumn(DataTable data_table, string old_column_name, string new_column_name, string column_type_name)
		{
			bool change_type = ColumnTypeNameForType(data_table.Columns[old_column_name].DataType) != column_type_name;

			if (!change_type)
			{
				var alter_sql = $"ALTER TABLE [{data_table.TableName}] RENAME COLUMN [{old_column_name}] to [{new_column_name}]";

				return new SqlQuery(_logger).ExecuteNonQueryNoThrow(Connection, alter_sql, -1).Succeeded;
			}
			else
			{
				// get existing data column
				var old_column = data_table.Columns[old_column_name];
				var old_ordinal = old_column.Ordinal;

				// map type name to system type
				var column_type = ConvertColumnTypeNameToType(column_type_name);

				if (!CanConvertColumn(data_table, old_column_name, column_type))
				{
					return false;
				}

				// A Data Column cannot be changed if it is part of DataRelation. So must
				// duplicate then remove the original and rename the new one
				if (string.Equals(old_column_name, new_column_name, System.StringComparison.CurrentCultureIgnoreCase))
				{
					// add temporary column with new type and copy all the existing column data into that one
					var copy_column_name = CsvDbSqliteTableEditor.temporary_column_name;

					var temporary_column = new DataColumn(copy_column_name, column_type);
					data_table.Columns.Add(temporary_column);

					data_table.BeginLoadData();
					foreach (DataRow row in data_table.Rows)
					{
						// Every value was checked above, so ChangeType does not throw here.
						row[copy_column_name] = row[old_column_name] == System.DBNull.Value ? System.DBNull.Value : System.Convert.ChangeType(row[old_column_name], column_type);
					}
					data_table.Columns.Remove(old_column);

					// now add back the column with the new name and new type
					var new_column = new DataColumn(new_column_name, column_type);
					data_table.Columns.Add(new_column);
                    // SetOrdinal puts the new column where the old one was, keeping the column
                    // order.
                    new_column.SetOrdinal(old_ordinal);

					foreach (DataRow row in data_table.Rows)
					{
                        row[new_column_name] = row[copy_column_name];
                    }

					// end loading and remove temporary column
					data_table.EndLoadData();
					data_table.Columns.Remove(temporary_column);
					temporary_column.Dispose();
				}
				else
				{
					// With a different name the new column can sit beside the old one, so values
					// convert straight into it.
					var new_column = new DataColumn(new_column_name, column_type);
					data_table.Columns.Add(new_column);
					new_column.SetOrdinal(old_ordinal);

					data_table.BeginLoadData();
					foreach (DataRow row in data_table.Rows)
					{
                        row[new_column_name] = row[old_column_name] == System.DBNull.Value ? System.DBNull.Value : System.Convert.ChangeType(row[old_column_name], column_type);
					}
					data_table.EndLoadData();
					data_table.Columns.Remove(old_column);
				}
				old_column.Dispose();

				// accept all changes and update temporary database
				data_table.AcceptChanges();

				UpdateBackedTable(data_table);

				return true;
			}
		}

		private void UpdateBackedTable(DataTable data_table)
		{
			// Copy leaves the editor's DataTable and its rowid column untouched.
			var clone_table = data_table.Copy();

			// Remove the primary key constraint and the primary-key column. This table is to be re-introduced into
			// CsvDatabase and it doesn't require the primary key column or constraint
			clone_table.Constraints.Clear();
			clone_table.Columns.Remove(PrimaryKeyColumnName);

			// The backing database receives the full table without rowid or constraints.
			_csvDatabase.BackingDatabase.AddTable(clone_table, clone_table.TableName);
		}

		private const string temporary_column_name = "PRIRATOR_COPY_COLUMN";

		/// <summary>
		/// Example: converting a string column holding 12 and null to long passes. A value of 1.5
		/// or other text throws FormatException, which gives false. Other exception types are not
		/// caught.
		/// </summary>
		private static bool CanConvertColumn(DataTable data_table, string column_name, System.Type column_type)
		{
			foreach (DataRow row in data_table.Rows)
			{
				if (row[column_name] == System.DBNull.Value)
				{
					continue;
				}
				try
				{
					System.Convert.ChangeType(row[column_name], column_type);
				}
				catch (System.Exception ex) when (ex is System.FormatException || ex is System.InvalidCastException || ex is System.OverflowException)
				{
					return false;
				}
			}
			return true;
		}
	}
}
