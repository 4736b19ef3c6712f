/*
 * Registers the OAuth modules found in the IOAuthModule assembly, a shared OAuthService exposed
 * only as IOAuthService, and the Microsoft Graph authentication service.
 */
using Autofac;
using PriraTor.WebApps.Authentication.Azure;
using PriraTor.WebApps.Feature.OAuth;

namespace PriraTor.WebApps.Web.Injection.Features;

public class OAuthModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        loadOAuthModule(builder);

        builder.RegisterType<OAuthService>()
               .SingleInstance()
               .As<IOAuthService>();

        // No lifetime is set, so Autofac's default gives each dependent its own instance.
        builder.RegisterType<AuthenticationMicrosoftGraphService>()
               .AsImplementedInterfaces();
    }

    private void loadOAuthModule(ContainerBuilder builder)
    {
        builder.RegisterAssemblyTypes(typeof(IOAuthModule).Assembly)
               .Where(type => type.IsAssignableTo<IOAuthModule>())
               .AsImplementedInterfaces()
               .SingleInstance();
    }
}
