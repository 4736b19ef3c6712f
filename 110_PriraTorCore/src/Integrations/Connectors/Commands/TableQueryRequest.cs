/*
 * Table query request and result types; the result carries its data as a DataTable.
 */
using System.Data;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record TableQueryRequest : ConnectorActionRequest
    {
    }

    public class TableQueryResult : ConnectorActionResult
    {
        public DataTable Value { get; init;}
    }
}
