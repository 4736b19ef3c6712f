/*
 * Registers capture device handling: a shared device service that reads its list from a fixed
 * file, a throughput repository and capture facade made per resolve, and the request handlers in
 * the assemblies of the pools query handler and the facade.
 */
using System.Reflection;
using Autofac;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Capture.Throughput.Queries;
using PriraTor.WebApps.Capture.Throughput;

namespace PriraTor.WebApps.Web.Injection.Features;

public class CaptureDevicesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<CaptureDeviceService>()
               .As<ICaptureDevicesService>()
               .WithParameter(new TypedParameter(typeof (string), "~/App_Data/_internal/devices.xml"))
               .SingleInstance();

        builder.RegisterType<ThroughputRepository>()
               .AsImplementedInterfaces()
               .InstancePerDependency();

        builder.RegisterType<CaptureFacade>()
               .AsImplementedInterfaces()
               .InstancePerDependency();

        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(GetPoolsQueryHandler)));
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(CaptureFacade)));
    }
}
