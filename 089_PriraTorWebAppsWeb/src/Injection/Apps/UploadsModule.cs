/*
 * Registers the upload app's services. The upload service is a singleton, and the model and output
 * factories are created per dependency. Every type in the upload service's assembly that
 * implements a closed IUploadOutputExecutor<> is registered under its interfaces.
 */
using Autofac;
using Autofac.Features.Scanning;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using PriraTor.WebApps.Web.Requests.Apps.Uploads.Handlers;
using System.Reflection;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class UploadsModule : Module {
    protected override void Load(ContainerBuilder builder) {
        builder.RegisterType<UploadService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UploadFileModelFactory>().AsSelf().InstancePerDependency();
        builder.RegisterType<OutputResolvingFactory>().AsSelf().InstancePerDependency();

        builder
            .RegisterAssemblyTypes(
                typeof(UploadService).Assembly,
                typeof(UploadService).Assembly)
            .Where((t) =>
                t.GetInterfaces()
                    .Any(i => i.IsClosedTypeOf(typeof(IUploadOutputExecutor<>))))
            .AsImplementedInterfaces()
            .InstancePerDependency();
    }
}
