/*
 * Settings for one ODBC lookup; DataSource and SqlStatement are required members and must be set
 * when the object is created.
 */
using PriraTor.Configuration.Models;
using PriraTor.Data;
using PriraTor.Kfis.Data.Odbc;

namespace PriraTor.Kfis.Data;

public class OdbcLookupSettings
{
	public required DataSourceConnectionSettings DataSource { get; set; }

	public required string SqlStatement { get; set; }
	/// <summary>
	/// DbSearchSettings.CreateFromOdbcLookupSettings uses this instead of SqlStatement only when
	/// LookupType is Fallback and this text is not blank.
	/// </summary>
	public string FallbackSearch { get; set; } = string.Empty;
	public OdbcLookupTypes LookupType { get; set; }

	public OdbcImageReturnTypes ImageReturnType { get; set; }

	public bool UseOutputParameter { get; set; }
	public string OutputParameterName { get; set; } = string.Empty;
	public int OutputParameterSize { get; set; }
	public OdbcParameterTypes OutputParameterType { get; set; }
	public string FieldValueOverride { get; set; } = string.Empty;
}
