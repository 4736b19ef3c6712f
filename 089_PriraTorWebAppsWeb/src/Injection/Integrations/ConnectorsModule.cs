/*
 * Registers connector management: one shared connectors manager built from a catalogue file, plus
 * a per-scope instance manager, repository, service, provider factory and provider resolver.
 */
using Autofac;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.WebApps.Web.Injection.Integrations;

public class ConnectorsModule : Module
{
    private const string CatalogueName = "connectors.json";
    private const string ConnectorsFolder = "Connectors";

    protected override void Load(ContainerBuilder builder)
    {
        builder.Register(ConnectorsManagerFactory)
               .As<IConnectorsManager>()
               .SingleInstance();

        builder.RegisterType<ConnectorInstancesManager>()
               .InstancePerLifetimeScope();

        builder.RegisterType<ConnectorInstancesRepository>()
               .InstancePerLifetimeScope();

        builder.RegisterType<ConnectorsService>()
               .InstancePerLifetimeScope();

        builder.RegisterType<IntegrationProviderFactory>()
               .As<IIntegrationProviderFactory>()
               .InstancePerLifetimeScope();

        builder.RegisterType<IntegrationProviderResolver>()
               .InstancePerLifetimeScope();
    }

    /// <summary>
    /// Builds the manager on first resolve: the catalogue at App_Data/_internal/connectors.json is
    /// loaded, refreshed against the Connectors folder beside the application and saved back, and
    /// only then are its assemblies handed to the manager. Because the registration is
    /// SingleInstance, this file work happens once per container.
    /// </summary>
    private static ConnectorsManager ConnectorsManagerFactory(IComponentContext context)
    {
        var original = Path.Combine(AppContext.BaseDirectory, "App_Data", "_internal", CatalogueName);
        var folder = Path.Combine(AppContext.BaseDirectory, ConnectorsFolder);

        var logger = context.Resolve<ILogger<CatalogueFile>>();
        var catalogue = new CatalogueFile(original, logger);
        catalogue.Load();
        catalogue.Refresh(folder);
        catalogue.Save();

        var factory = context.Resolve<ILoggerFactory>();
        // The ten-minute span is passed to ConnectorsManager as given.
        var manager = new ConnectorsManager(factory, TimeSpan.FromMinutes(10));
        manager.LoadFromCatalogue(catalogue.Assemblies);

        return manager;
    }
}
