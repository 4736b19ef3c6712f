/*
 * Builds a fresh ServiceCollection for one connector. It registers logging, context access,
 * document combining, OAuth2 factory access, the connector's environment and a local JSON settings
 * store.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Core.Integrations.Connectors;

internal sealed class ConnectorServiceCollectionFactory : IConnectorServiceCollectionFactory
{
    private readonly ICommonDataFolderAccessor _commonDataFolderAccessor;
    private readonly IWebView2EnvironmentFactory? _webViewEnvironmentFactory;
    private readonly IDocumentCombinerFactory _documentCombinerFactory;

    public ConnectorServiceCollectionFactory(
        ICommonDataFolderAccessor common_data_folder_accessor,
        IWebView2EnvironmentFactory? web_view_environment_factory,
        IDocumentCombinerFactory document_combiner_factory)
    {
        _commonDataFolderAccessor = common_data_folder_accessor;
        _webViewEnvironmentFactory = web_view_environment_factory;
        _documentCombinerFactory = document_combiner_factory;
    }

    public ServiceCollection Create(string connector_id, ILogger logger)
    {
        var services = new ServiceCollection();

        services.AddSingleton(logger);
        // All connectors share the one LoggerFactory.Instance, while the ILogger passed in is
        // registered as the plain singleton logger.
        services.AddSingleton<ILoggerFactory>(_ => LoggerFactory.Instance);
        services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
        services.AddScoped<ConnectorContextAccessor>();
        // The interface resolves to the same scoped ConnectorContextAccessor instance, so a
        // context set through the concrete accessor in a scope is seen by consumers of
        // IContextAccessor in that scope.
        services.AddScoped<PriraTor.Connectors.Sdk.Client.IContextAccessor>(sp => sp.GetRequiredService<ConnectorContextAccessor>());
        services.AddScoped<IDocumentCombiner>(_ => _documentCombinerFactory.Create());
        services.AddScoped<OAuth2AuthenticationHandlerFactoryAccessor>();
        // The factory is read from the accessor's Instance when it is first resolved in a scope,
        // and scoped services are cached per scope. Instance therefore needs to be set before that
        // first resolution, or the scope keeps whatever value was read.
        services.AddScoped<IOAuth2AuthenticationHandlerFactory>(sp => sp.GetRequiredService<OAuth2AuthenticationHandlerFactoryAccessor>().Instance);
        // Created once here, so every provider built from this collection shares this one
        // environment for connector_id.
        services.AddSingleton(new ConnectorEnvironment(connector_id, _commonDataFolderAccessor));
        services.AddScoped<PriraTor.Connectors.Sdk.Client.ILocalSettingsStore, LocalJsonSettingsStore>();

        return services;
    }
}
