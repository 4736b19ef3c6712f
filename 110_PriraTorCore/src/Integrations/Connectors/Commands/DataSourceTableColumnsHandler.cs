/*
 * Defines the request that names one table and the result that carries that table's columns as
 * DataColumn objects.
 */
using PriraTor.Core.Abstractions;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record DataSourceTableColumnsRequest : ConnectorActionRequest
    {
        public required string TableName { get; init; }
    }

    public class DataSourceTableColumnsResult : ConnectorActionResult
    {
        public System.Collections.Generic.IList<System.Data.DataColumn> Columns { get; init; }
    }
}
