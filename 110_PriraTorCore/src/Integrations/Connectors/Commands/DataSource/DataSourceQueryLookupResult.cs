/*
 * Adds the DataTable returned by a data source lookup.
 */
using System.Data;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

public class DataSourceQueryLookupResult : ConnectorActionResult
{
    public DataTable DataTable { get; init; }
}
