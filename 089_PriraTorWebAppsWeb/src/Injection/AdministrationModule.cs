// Written for the build: the administration services (017) that the web app's start and its pages resolve
// and no other module registers, and the request handlers of the administration API (016) that its controllers send to.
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

        // What the administration API's handlers take: the page service over the settings' pages, the page locators
        // (015) over the page management service, the field and permission post mappers (016), the page export and
        // cloners (017), the database connection strings and queries of the settings (087), the MIME map, temporary files
        // and form metadata factory, and the Azure storage info (037).
        builder.RegisterType<LegacyPageService>().As<IPageService>().InstancePerDependency();
        builder.RegisterType<JsonExportService>().As<IExportService>().InstancePerDependency();
        builder.RegisterType<ExportBundleFactory>().AsSelf().InstancePerDependency();
        builder.RegisterType<PageCloner>().As<IPageCloner>().InstancePerDependency();
        builder.RegisterType<IndexingPageCloner>().As<IPageCloner<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.IAppPage>>().InstancePerDependency();
        builder.RegisterType<FormsPageCloner>().As<IPageCloner<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.IAppPage>>().InstancePerDependency();
        builder.RegisterType<ServicePageLocator>().As<IPageLocator<IPage>>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Administration.Pages.Forms.FormsPageLocator>().As<IPageLocator<PriraTor.WebApps.Administration.Pages.Forms.IFormsPage>>().InstancePerDependency();
        builder.RegisterType<PageLocator>().As<IPageLocator>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Administration.API.Models.Shared.Fields.FieldPostMapStrategy>()
            .As<PriraTor.WebApps.Administration.API.Models.Shared.Fields.IFieldPostMapStrategy>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models.PermissionsPostMapStrategy>()
            .As<PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models.IPermissionsPostMapStrategy>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Util.Query.ConnectionStringService.ConnectionStringService>()
            .As<PriraTor.WebApps.Util.Query.IConnectionStringService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Util.Query.SqlService.SqlQueryService>().As<PriraTor.WebApps.Util.Query.ISqlQueryService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Seedwork.API.TemporaryFiles.TemporaryFileFactory>().As<PriraTor.WebApps.Seedwork.API.TemporaryFiles.ITemporaryFileFactory>().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.Web.Helpers.Fields.FormMetadataFactory>().As<PriraTor.WebApps.Seedwork.API.Utilities.IFormMetadataFactory>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Seedwork.API.Mime.MimeMappingService>().As<PriraTor.WebApps.Seedwork.API.Mime.IMimeMappingService>().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob.AzureBlobInfoService>().AsSelf().InstancePerDependency();

        builder.RegisterMediatrHandlers(typeof(PriraTor.WebApps.Administration.API.Controllers.AdministrationPagesController).Assembly);
        builder.RegisterApiValidators(typeof(PriraTor.WebApps.Administration.API.Controllers.AdministrationPagesController).Assembly);
    }
}
