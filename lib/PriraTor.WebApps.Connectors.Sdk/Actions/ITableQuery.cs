using System.Data;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors.Sdk.Actions
{
    /// <summary>
    /// Runs a query in the connector's system and returns its rows as a table.
    /// </summary>
    public interface ITableQuery : IActionProvider
    {
        Task<TableQueryResult> ExecuteQueryAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings querySettings, CancellationToken cancellationToken);
    }

    public class TableQueryResult : ActionResult
    {
        public DataTable? Table { get; set; }
    }
}
