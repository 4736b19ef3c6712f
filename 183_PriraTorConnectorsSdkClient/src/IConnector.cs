/*
 * Contracts for a connector: identity and description strings, registration of action providers,
 * setting definitions, and Load, Heartbeat and Unload calls that each return an ActionResult. Load
 * also receives a dependency-injection service collection.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IConnectorActions
    {
        /// <summary>
        /// Binds an action interface to a provider class that implements it; the factory creates
        /// the provider, and the interface must extend IActionProvider.
        /// </summary>
        void RegisterType<TAction, TProvider>(Func<TProvider> factory, ActionDescription action_description)
            where TProvider : class, TAction
            where TAction : IActionProvider;
    }

    public interface IConnector
    {
        string Id { get; }
        string DisplayName { get; }
        string Description { get; }
        string DocumentationPath { get; }

        void RegisterActions(IBasicContext context, IConnectorActions actions);
        ActionResult Load(IBasicContext context, IServiceCollection service_collection);
        bool SettingDefinitions(IContext context, ISettings setting_definitions);
        ActionResult Heartbeat(IBasicContext context);
        ActionResult Unload(IBasicContext context);
    }
}
