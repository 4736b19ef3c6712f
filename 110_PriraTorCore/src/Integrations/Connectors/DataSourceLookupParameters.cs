/*
 * Holds the inputs of a single data source lookup: the data source, the current value, the SQL
 * query and an optional output parameter.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using PriraTor.Configuration.Models;
  using PriraTor.Connectors.Sdk.Client.Actions.DataSource;

  public class DataSourceLookupParameters
  {
    public required DataSourceConnectionSettings DataSource { get; set; }

    /// <summary>
    /// Defaults to empty rather than null; OutputParameter defaults to null.
    /// </summary>
    public string CurrentValue { get; set; } = string.Empty;

    public required string SqlQuery { get; set; }

    public DataSourceOutputParameter? OutputParameter { get; set; } = null;
  }
}
