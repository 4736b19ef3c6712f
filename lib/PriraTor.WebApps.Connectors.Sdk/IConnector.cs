using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// A connector plug-in the web app loads (038): it names itself, registers its actions and
    /// services, defines its connection settings and checks a user's authorisation.
    /// </summary>
    public interface IConnector
    {
        string Id { get; }
        string DisplayName { get; }
        string Description { get; }

        void RegisterActions(IContext context, IConnectorActions actions);

        /// <summary>
        /// The service collection lets the connector add its own dependencies; false leaves the
        /// connector unloaded.
        /// </summary>
        bool Load(IContext context, IServiceCollection services) => Load(context);

        /// <summary>
        /// The load of a connector that adds no services of its own (the Financial Edge NXT connector, 249); the host
        /// calls the form above.
        /// </summary>
        bool Load(IContext context) => true;

        bool SettingDefinitions(IContext context, ISettings settingDefinitions);

        bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters);

        Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken);

        bool Heartbeat(IContext context);

        bool Unload(IContext context);
    }
}
