/*
 * Extends DbResult with the DataTable a successful query filled, or carries only an error message,
 * and offers string views of that table. Disposing releases the table, after which the views
 * return null and RowsAffected returns 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PriraTor.Data
{
	public class DbQueryResult : DbResult, IDisposable 
	{
		private bool _isDisposed;

		public DbQueryResult(DataTable data_table)
			: base(data_table.Rows.Count)
		{
			DataTable = data_table;
		}

		public DbQueryResult(string error_message)
			: base(error_message)
		{ }

		/// <summary>
		/// One sequence per row, with null and DBNull shown as empty strings; null when there is no
		/// table.
		/// </summary>
		public IEnumerable<IEnumerable<string>> TextResults => 
			DataTable?.Rows.Cast<DataRow>().Select(
				row => row.ItemArray.Select(SqlValue.ToNonNullString));
		
		/// <summary>
		/// Joins each row with "||" and strips newlines, e.g. values 1, DBNull and "a" give
		/// "1||||a".
		/// </summary>
		public IEnumerable<string> FlattenedResults => 
			TextResults?.Select(
				column_values => 
					string.Join("||", column_values).Replace(Environment.NewLine, string.Empty));
		
		public IEnumerable<string> ColumnNames => 
			DataTable?.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
		
		public DataTable DataTable { get; private set; }

		public override int RowsAffected 
		{
			get
			{
				if (!Succeeded)
					return 0;

				// Counts the table's current rows rather than the number passed to the base
				// constructor, so it drops to 0 once the table is disposed.
				return DataTable != null ? DataTable.Rows.Count : 0;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;

			if (disposing) {
				if (DataTable != null) {
					DataTable.Dispose();
					DataTable = null;
				}
			}

			_isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
