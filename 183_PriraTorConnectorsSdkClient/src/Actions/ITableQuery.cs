using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for executing a query which returns a table.
    /// </summary>
    public interface ITableQuery : IActionProvider
    {
        /// <summary>
        /// Settings come from the connection and the query only, with no per-value inputs.
        /// </summary>
        Task<TableQueryResult> ExecuteQueryAsync( IContext context, ISettings connection_settings, ISettings query_settings, CancellationToken cancellation_token );
    }
}
