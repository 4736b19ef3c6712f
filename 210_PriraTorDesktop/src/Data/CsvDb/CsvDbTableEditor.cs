using System;
using System.Data;
using System.Collections.Generic;
using PriraTor.Data.CsvDb;

namespace PriraTor.Desktop.Data.CsvDb
{
	/// <summary>
	/// Base class for a helper that provides CRUD opertaions for editing CsvDatabaseTables
	/// </summary>
	internal abstract class CsvDbTableEditor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CsvDbTableEditor"/> class.
		/// </summary>
		/// <param name="csv_database">The CSV database.</param>
		public CsvDbTableEditor(CsvDatabase csv_database)
		{
			// Subclasses read the backing database connection through this field.
			_csvDatabase = csv_database;
		}

		/// <summary>
		/// Must implement these functions
		/// </summary>
        public abstract DataTable OpenTable(string name);
		/// <summary>
		/// Undoes any key column added for editing; implementations differ in what, if anything,
		/// they need to undo.
		/// </summary>
		public abstract void RejectChanges(string name);

		/// <summary>
		/// Gets the name of the primary key column
		/// </summary>
		public abstract string PrimaryKeyColumnName { get; }

		/// <summary>
		/// Adds a temporary primary key index and column
		/// </summary>
		public abstract void AddTemporaryPrimaryIndex(string table_name);

		/// <summary>
		/// Saves the table changes.
		/// </summary>
		public abstract void SaveTableChanges(DataTable data_table);

		/// <summary>
		/// Add a new column to the table
		/// </summary>
        public abstract void AddColumn(DataTable data_table, string column_name, string column_type_name);

		/// <summary>
		/// Removes the existing column from the specified data table.
		/// </summary>
		public abstract void DropColumn(DataTable data_table, string column_name);

		/// <summary>
		/// Alters the existing table column renaming it and optionally changing it type
		/// </summary>
		public abstract bool AlterColumn(DataTable data_table, string old_column_name, string new_column_name, string column_type_name);

		/// <summary>
		/// Gets the list of the available column names.
		/// </summary>
        public abstract IList<string> AvailableColumnTypeNames { get; }

		/// <summary>
		/// Gets the name of the column for specified data type.
		/// </summary>
		public abstract string ColumnTypeNameForType(System.Type data_type);

		#region Attributes

		protected readonly CsvDatabase _csvDatabase;

		#endregion


	}
}
