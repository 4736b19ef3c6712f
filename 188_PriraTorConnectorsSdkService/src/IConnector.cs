/*
 * The contract a connector implements. Load receives the dependency-injection service collection,
 * and RegisterActions hands providers to IConnectorActions. Heartbeat and Unload take only the
 * basic context, while CheckUserAuth and InteractiveAuthorisationParameters receive the full
 * context and the connection settings.
 */
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.Sdk.Service
{
    public interface IConnector
    {
        string Id { get; }
        string DisplayName { get; }
        string Description { get; }

        void RegisterActions(IBasicContext context, IConnectorActions actions);

        bool Load(IBasicContext context, IServiceCollection service_collection);

        bool SettingDefinitions(IContext context, ISettings setting_definitions);

        bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters);

        ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation);

        bool Heartbeat(IBasicContext context);

        bool Unload(IBasicContext context);
    }
}
