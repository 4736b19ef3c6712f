namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// Interface for accessing Csv Data via a column header
/// </summary>
internal interface ICsvLineData
{
/// <summary>
/// Gets the string value for a specific column header name
/// </summary>
  public string ColumnValue(string column_name);

/// <summary>
/// Gets the string value for a specific column index
/// </summary>
  public string ColumnValue(int column_index);
}
