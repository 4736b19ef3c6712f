/*
 * Writes the binary value in the first row of a query result to a file and returns a new
 * one-column text result describing it. With one column, that column holds the blob and a fixed
 * message row is returned; with more columns, column 1 holds the blob and column 0's text is
 * returned.
 */
using System;
using System.IO;
using PriraTor.Data;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data
{
	public class SqlBlob
	{
		private readonly ILogger _logger;

		public SqlBlob( ILogger logger)
		{
			_logger = logger;
		}

		public SqlBlob()
			: this(NullLogger.Instance)
		{ }

		public DbQueryResult ExtractFromFirstRow(DbQueryResult query_result, string target_file_path)
		{
			try {
				// The using disposes the caller's table. An error result has no table, so reading
				// Columns throws and the catch returns a failure.
				using (var data_table = query_result.DataTable) {
					
					query_result = new DbQueryResult(new System.Data.DataTable());
					query_result.DataTable.Columns.Add(
						data_table.Columns.Count > 1
							? data_table.Columns[0].ColumnName ?? "Column1"
							: "DummyColumn",
						typeof( string ));

					if (data_table.Rows.Count > 0) {
						int data_column_index;
						if ( data_table.Columns.Count == 1 ) {
							data_column_index = 0;
							query_result.DataTable.Rows.Add(new object[] {"Image now loading into 2nd viewer"});
						} else {
							data_column_index = 1;
							query_result.DataTable.Rows.Add(new object[] {SqlValue.ToNonNullString(data_table.Rows[0][0])});
						}

						// Non-binary values, DBNull included, write no file, but the text row is
						// still returned.
						if (data_table.Rows[0][data_column_index] is byte[] value_to_convert)
							File.WriteAllBytes(target_file_path, value_to_convert);
					}
					return query_result;
				}
			} catch (Exception e)  {
				_logger.LogError( e, e.Message );
				return new DbQueryResult("Blob Extraction Failed - " + e.Message);
			}
		}
	}
}
