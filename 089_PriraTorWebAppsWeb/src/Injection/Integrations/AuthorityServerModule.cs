/*
 * Registers the authority server service with Autofac as a single instance shared by the whole
 * container and resolved through IAuthorityServerService.
 */
using Autofac;
using PriraTor.WebApps.Integrations.AuthorityServer;

namespace PriraTor.WebApps.Web.Injection.Integrations;

public class AuthorityServerModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<AuthorityServerService>()
            .As<IAuthorityServerService>()
            .SingleInstance();
    }
} 
