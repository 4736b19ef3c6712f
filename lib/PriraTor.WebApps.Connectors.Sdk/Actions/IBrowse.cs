using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors.Sdk.Actions
{
    /// <summary>
    /// Each call gets connection settings, the user's authorisation and browse-specific settings,
    /// plus a cancellation token.
    /// </summary>
    public interface IBrowse : IActionProvider
    {
        Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token);

        /// <summary>
        /// GetNodeResult can carry display properties alongside the node.
        /// </summary>
        Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token);
    }
}
