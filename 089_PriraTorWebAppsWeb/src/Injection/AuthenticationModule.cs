// Written for the build: the sign-in provider. The settings' authentication provider (LocalUsers,
// ActiveDirectory, Azure) chooses which authentication service validates users and maps them; each is also registered as
// itself (the administration API's provider test resolves the Active Directory one), with the directory facade it takes.
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authentication.Azure;
using PriraTor.WebApps.Authentication.Providers;

namespace PriraTor.WebApps.Web.Injection;

public class AuthenticationModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<LocalUserAuthenticationService>().AsSelf().InstancePerDependency();
        builder.RegisterType<ActiveDirectoryAuthenticationService>().AsSelf().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Authentication.ActiveDirectory.ActiveDirectoryFacade>().As<PriraTor.WebApps.Authentication.ActiveDirectory.IActiveDirectoryFacade>().InstancePerDependency();
        builder.RegisterType<AzureActiveDirectoryAuthenticationService>().AsSelf().InstancePerDependency();

        // Chosen on each resolve, so a provider changed in the settings applies to the next request.
        builder.Register<IAuthenticationService>(context => context.Resolve<SettingsModel>().AuthenticationSettings.Provider switch
            {
                AuthenticationSettings.AuthenticationProviders.ActiveDirectory => context.Resolve<ActiveDirectoryAuthenticationService>(),
                AuthenticationSettings.AuthenticationProviders.Azure => context.Resolve<AzureActiveDirectoryAuthenticationService>(),
                _ => context.Resolve<LocalUserAuthenticationService>()
            })
            .As<IAuthenticationService>()
            .InstancePerDependency();

        // The API-key handler's capture-device tokens, held by this one instance for the app's lifetime.
        builder.RegisterType<PriraTor.WebApps.Web.Authentication.CaptureDevices.CaptureDevicesAuthenticationService>()
            .As<PriraTor.WebApps.Web.Authentication.CaptureDevices.ICaptureDevicesAuthenticationService>()
            .SingleInstance();
    }
}
