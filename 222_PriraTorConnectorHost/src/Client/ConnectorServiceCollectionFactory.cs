/*
 * Builds the dependency-injection registrations a connector receives. Each call to Create returns
 * a new ServiceCollection in which all logging resolves to the one supplied logger. The
 * document-combine and local-setting SDK interfaces are backed by adapters over the two host
 * services this factory holds. Scoped registrations give each container scope its own context
 * accessor and adapter instances.
 */
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ConnectorsHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost.Client;

internal sealed class ConnectorServiceCollectionFactory : IConnectorServiceCollectionFactory
{
    private readonly IDocumentCombinerService _documentCombinerService;
    private readonly ILocalSettingService _localSettingService;

    public ConnectorServiceCollectionFactory(IDocumentCombinerService document_combiner_service, ILocalSettingService local_setting_service)
    {
        _documentCombinerService = document_combiner_service;
        _localSettingService = local_setting_service;
    }

    public ServiceCollection Create(string connector_id, ILogger logger)
    {
        var application_services = new ServiceCollection();

        application_services.AddSingleton(logger);
        application_services.AddSingleton<ILoggerFactory>(new SingleLoggerFactory(logger));
        // Logger<T> asks the registered ILoggerFactory for a category logger, so every ILogger<T>
        // ends up writing to the same supplied logger.
        application_services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
        application_services.AddScoped<ConnectorContextAccessor>();
        // Resolves through the scoped ConnectorContextAccessor, so both types yield one shared
        // instance per scope.
        application_services.AddScoped<IContextAccessor>(sp => sp.GetRequiredService<ConnectorContextAccessor>());
        application_services.AddScoped<IDocumentCombiner>(_ => new DocumentCombiner(_documentCombinerService));
        application_services.AddScoped<ILocalSettingsStore>(_ => new LocalSettingStore(_localSettingService));

        return application_services;
    }

    /// <summary>
    /// Hands out the wrapped logger for every category name; adding providers and disposing are
    /// no-ops.
    /// </summary>
    private sealed class SingleLoggerFactory : ILoggerFactory
    {
        private readonly ILogger _logger;

        public SingleLoggerFactory(ILogger logger) => _logger = logger;

        public ILogger CreateLogger(string categoryName) => _logger;

        public void AddProvider(ILoggerProvider provider)
        {
        }

        public void Dispose()
        {
        }
    }
}
