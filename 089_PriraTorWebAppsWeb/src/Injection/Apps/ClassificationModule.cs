/*
 * Wires the classification app: request handlers from the controller's assembly, a file store
 * rooted at a resolved internal folder, the classification service, the extraction runner factory
 * and every concrete extraction runner found in that factory's assembly.
 */
using System.IO.Abstractions;
using System.Reflection;
using Autofac;
using PriraTor.WebApps.App.Classification;
using PriraTor.WebApps.App.Classification.API.Controllers;
using PriraTor.WebApps.App.Classification.Extraction;
using PriraTor.WebApps.App.Classification.FileManagement;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using Microsoft.Extensions.Hosting;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class ClassificationModule : Module
{
    public const string classificationFolder = "~/App_Data/_internal/classification/";

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterMediatrHandlers(Assembly.GetAssembly(typeof(ClassificationController)));

        // The virtual path in classificationFolder is turned into a real path through
        // IPathResolverHelper before the store is built; with no lifetime set, each resolve builds
        // a new store.
        builder.Register(context =>
        {
            var resolver = context.Resolve<IPathResolverHelper>();
            var fileSystem = context.Resolve<IFileSystem>();
            return new ClassificationFileStore(resolver.Resolve(classificationFolder), fileSystem);
        }).AsImplementedInterfaces();

        builder.RegisterType<ClassificationService>()
               .AsSelf();

        builder.RegisterType<ExtractionRunnerFactory>()
               .AsSelf()
               .InstancePerDependency();

        builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(ExtractionRunnerFactory)))
               .Where(t => t.IsAssignableTo<IExtractionRunner>())
               .AsImplementedInterfaces();
    }
}
