/*
 * Registers the BRILELIN integration: repository, integration service, provider and authentication
 * handler factories, token client factory and client factory, all one per lifetime scope, plus an
 * integrations client made by that client factory and an Endpoint built from cached settings on
 * each resolve.
 */
using Autofac;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication.OAuth;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN.Authentication;
using System;

namespace PriraTor.WebApps.Web.Injection.Integrations;

public class BrilelinModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<IntegrationsRepository>()
               .InstancePerLifetimeScope();

        builder.RegisterType<IntegrationService>()
               .As<IIntegrationService>()
               .InstancePerLifetimeScope();

        // Registered as in ConnectorsModule, and also as itself for its Create(instance); the module
        // loaded last wins for IIntegrationProviderFactory.
        builder.RegisterType<IntegrationProviderFactory>()
               .As<IIntegrationProviderFactory>()
               .AsSelf()
               .InstancePerLifetimeScope();

        builder.RegisterType<AuthenticationIntegrationHandlerFactory>()
               .As<IAuthenticationIntegrationHandlerFactory>()
               .InstancePerLifetimeScope();

        builder.RegisterType<TokenHttpClientFactory>()
               .InstancePerLifetimeScope();

        builder.RegisterType<ClientFactory>()
               .InstancePerLifetimeScope();

        // The client comes from ClientFactory.CreateIntegrationsClient, and the registration is
        // per lifetime scope, so one client is shared within a scope.
        builder.Register(context =>
               {
                   var factory = context.Resolve<ClientFactory>();
                   var client = factory.CreateIntegrationsClient();
                   return client;
               })
               .As<IIntegrationServicesClient>()
               .InstancePerLifetimeScope();

        // Builds the BRILELIN endpoint from cached settings on every resolve, so settings changes apply
        // to the next resolve.
        builder.Register(context =>
               {
                   // If the settings cache or its integration settings is null, config ends up
                   // null and the next check throws.
                   var settings = context.Resolve<SettingsManager>().Cached?.IntegrationSettings;
                   var config = settings?.Endpoint;
                   if (config == null) throw new IntegrationException("BRILELIN Endpoint is requested, but not configured");

                   // Only absolute URIs are accepted; a relative value like "api/brilelin" is rejected.
                   if (!Uri.TryCreate(config, UriKind.Absolute, out Uri uri))
                   {
                       throw new IntegrationException($"Unable to resolve BRILELIN endpoint {config}");
                   }

                   var endpoint = new Endpoint(uri, settings?.IgnoreSslErrors ?? false);
                   if (Uri.IsWellFormedUriString(config, UriKind.Absolute)) endpoint = new Endpoint(new Uri(config), settings?.IgnoreSslErrors ?? false, settings?.ApiKey);

                   return endpoint;
               })
               .As<Endpoint>()
               .InstancePerDependency();
    }
}
