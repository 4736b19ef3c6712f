using System.IO;
using Autofac;
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.Cloud;
using PriraTor.WebApps.Web.Bootstrap;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Web.Injection;

public class LicenseModule : Module
{
    public IConfiguration Configuration { get; }

    public LicenseModule(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<LicenseCloudService>().AsSelf().SingleInstance();

        builder.RegisterType<LicensePoolManager>().As<ILicensePoolManager>().SingleInstance();

        builder.RegisterType<LicenseService>().As<ILicenseService>().SingleInstance();

        // The public key is read from an embedded resource once, at registration. If the resource
        // name does not match, GetManifestResourceStream returns null, and that null is what
        // LicenseManager receives.
        // The public key resource was not shipped: in its place the reader gets an empty key, which verifies no licence,
        // so a licence file is refused ("Failed to load existing license") and the app runs unlicensed.
        builder.RegisterType<LicenseManager>().As<ILicenseManager>().WithParameter(TypedParameter.From(ThisAssembly.GetManifestResourceStream("PriraTor.WebApps.Web.LicenseKey.public") ?? Stream.Null)).SingleInstance();

        builder.RegisterType<ModuleService>().As<IModuleService>().SingleInstance();

        // The seats in use (069): one list of the signed-in users for the app, which the concurrent-user pages read.
        builder.RegisterType<PriraTor.WebApps.License.ConcurrentUsers.ConcurrentUserServiceBase>()
            .As<PriraTor.WebApps.License.ConcurrentUsers.IConcurrentUserService>().SingleInstance();

        builder.RegisterType<LicenseBootstrap>().AsSelf().SingleInstance();
    }
}
