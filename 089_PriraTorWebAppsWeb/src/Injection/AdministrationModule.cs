// Written for the build (issue 16): the administration services (017) that the web app's start and its pages resolve
// and no other module registers.
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Web.Injection;

public class AdministrationModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Reads the host's configuration and the cached settings on each call, so one instance serves the app.
        builder.RegisterType<ConfigurationService>().AsSelf().SingleInstance();

        // The app pages of the settings as they are when resolved.
        builder.RegisterType<LegacyPageManagementService>().As<IPageManagementService>().InstancePerDependency();
    }
}
