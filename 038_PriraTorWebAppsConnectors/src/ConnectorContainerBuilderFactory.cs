/*
 * Builds an Autofac container builder that wires logging, OAuth2 token and authentication
 * services, and a connector context accessor. Every service except the supplied logger factory
 * lives per lifetime scope, so each scope gets its own token manager and accessor. The builder is
 * returned unbuilt, so callers can add registrations before building.
 */
using Autofac;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    internal sealed class ConnectorContainerBuilderFactory
    {
        private readonly ILoggerFactory _loggerFactory;

        public ConnectorContainerBuilderFactory(ILoggerFactory loggerFactory) => _loggerFactory = loggerFactory;

        public ContainerBuilder Create()
        {
            var containerBuilder = new ContainerBuilder();

            // ExternallyOwned stops the container from disposing the caller's logger factory when
            // it or a scope is disposed.
            containerBuilder
                .RegisterInstance(_loggerFactory)
                .As<ILoggerFactory>()
                .ExternallyOwned();

            // With no As clause this serves the lambda's return type, ILogger, using an empty
            // category name.
            containerBuilder
                .Register(s => _loggerFactory.CreateLogger(string.Empty))
                .InstancePerLifetimeScope();

            // Logger<T> is built from the registered ILoggerFactory, so each ILogger<T> carries T
            // as its category.
            containerBuilder
                .RegisterGeneric(typeof(Logger<>))
                .As(typeof(ILogger<>))
                .InstancePerLifetimeScope();

            containerBuilder
                .RegisterType<TokenEndpointClientFactory>()
                .As<IOAuth2TokenEndpointClientFactory>()
                .InstancePerLifetimeScope();

            containerBuilder
                .RegisterType<InMemoryOAuth2TokenManager>()
                .As<IOAuth2TokenManager>()
                .InstancePerLifetimeScope();

            containerBuilder
                .RegisterType<OAuth2AuthorisationFlowFactory>()
                .AsSelf()
                .InstancePerLifetimeScope();

            containerBuilder
                .RegisterType<OAuth2AuthenticationHandlerFactory>()
                .As<IOAuth2AuthenticationHandlerFactory>()
                .InstancePerLifetimeScope();

            // Both services resolve to the same instance within a scope, so a Context set through
            // one is seen through the other.
            containerBuilder
                .RegisterType<ConnectorContextAccessor>()
                .As<IContextAccessor>()
                .AsSelf()
                .InstancePerLifetimeScope();

            return containerBuilder;
        }
    }
}
