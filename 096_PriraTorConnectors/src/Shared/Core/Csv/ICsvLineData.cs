namespace PriraTor.Connectors.Shared.Core.Csv
{
	/// <summary>
	/// One parsed CSV row, read by column name or by index. Either lookup can return null.
	/// </summary>
	internal interface ICsvLineData
	{
		#region Methods

		/// <summary>
		/// Gets the value at the specified column.
		/// </summary>
		/// <param name="column_name"></param>
		/// <returns></returns>
		string? ColumnValue(string column_name);

		/// <summary>
		/// Gets the value at the specified column.
		/// </summary>
		/// <param name="column_index"></param>
		/// <returns></returns>
		string? ColumnValue(int column_index);

		#endregion
	}
}
