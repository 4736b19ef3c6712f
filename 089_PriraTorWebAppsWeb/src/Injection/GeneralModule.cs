/*
 * Registers the web app's general services with Autofac: the current user, the file system,
 * encryption, path resolution, templating, SMTP, search and group sync. Configuration chooses
 * between a local and an Azure Blob file system, and between SQL Server, schema-scoped SQL Server
 * and SQLite for the storage context. Every storage variant registers its DbContextOptions under
 * the name "storageContextOptions" and the context as StorageContext plus a DbContext named
 * "storageContext", so consumers need not know which provider is active.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.GroupSync;
using PriraTor.WebApps.Search;
using PriraTor.WebApps.Util.Encoding;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Smtp.Logging;
using PriraTor.WebApps.Util.Templates.Email;
using PriraTor.WebApps.Util.Templates.Html;
using PriraTor.WebApps.Web.Bootstrap;
using PriraTor.WebApps.Web.Helpers;
using PriraTor.WebApps.Web.Helpers.Encryption;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.IO.Abstractions;
using Autofac;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using System.Security.Principal;

namespace PriraTor.WebApps.Web.Injection;

public class GeneralModule : Module
{
    private const string InternalStorageDb = "~/App_Data/_internal/storage/storage.db3";

    public IConfiguration Configuration { get; }

    public GeneralModule(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        // The user is read from the current HttpContext on each resolution, so it can only be
        // resolved while a request is in progress.
        builder.Register<ClaimsPrincipal>(context => context.Resolve<IHttpContextAccessor>().HttpContext.User).As<IPrincipal>();

        registerFileSystem(builder);

        builder.RegisterType<LegacyEncryptionHelper>().As<IEncryptionHelper>().SingleInstance();

        builder.RegisterType<PathResolverHelper>().As<IPathResolverHelper>().SingleInstance();

        builder.RegisterType<WebApps.Web.Bootstrap.Bootstrap>().AsSelf().SingleInstance();
        builder.RegisterType<EncodingHelper>().AsSelf().SingleInstance();

        builder.RegisterType<GroupSyncService>().AsSelf().SingleInstance();

        builder.RegisterType<AzureStorageConnectionFactory>().AsSelf().SingleInstance();

        builder.RegisterType<ConcreteFilterFacade>().As<IFilterFacade>().SingleInstance();

        builder.RegisterType<EmailTemplateService>().As<IEmailTemplateService>().InstancePerDependency();
        builder.RegisterType<HtmlTemplateService>().As<IHtmlTemplateService>().InstancePerDependency();

        builder.RegisterType<SmtpService>().As<ISmtpService>().InstancePerDependency();
        builder.RegisterType<SmtpLoggingService>().As<ISmtpLoggingService>().AsSelf();

        builder.RegisterType<StorageBootstrap>().AsSelf().SingleInstance();

        builder.RegisterType<SearchService>().AsSelf().SingleInstance();

        registerStorageContext(builder);
    }

    /// <summary>
    /// An empty or missing BlobContainer keeps files on the local file system; any name switches
    /// IFileSystem to Azure Blob storage and adds the blob info service.
    /// </summary>
    private void registerFileSystem(ContainerBuilder builder)
    {
        var containerName = Configuration["HostingOptions:BlobContainer"];

        if (string.IsNullOrEmpty(containerName))
        {
            builder.RegisterType<ResolvingFilesystem>().As<IFileSystem>().SingleInstance();

            return;
        }


        builder.RegisterType<AzureBlobFilesystem>().As<IFileSystem>().SingleInstance();
        builder.RegisterType<AzureBlobInfoService>().AsSelf().SingleInstance();
    }

    /// <summary>
    /// An unrecognised provider registers no StorageContext and does not throw.
    /// </summary>
    private void registerStorageContext(ContainerBuilder builder)
    {
        var provider = Configuration["storage:provider"];

        switch (provider)
        {
            case "sqlServer":
                registerSqlStorageContext(builder);   
                break;

            case "sqlSchema":
                registerSqlSchemaStorageContext(builder);
                break;

            case "sqlite":
            case null:
                RegisterSqliteStorageContext(builder);
                break;
        }

    }

    private void registerSqlSchemaStorageContext(ContainerBuilder builder)
    {
        var section = Configuration.GetSection("storage:sqlSchema");

        // The section is captured at Load, but its connectionString is read each time options are
        // built.
        builder.Register<DbContextOptions>(context =>
                new DbContextOptionsBuilder().UseSqlServer(section["connectionString"], x =>
                    x.MigrationsHistoryTable("__EFMigrationsHistory", "StorageContext")).Options)
            .Named<DbContextOptions>("storageContextOptions");

        builder.RegisterType<SqlSchemaStorageContext>().InstancePerDependency()
            .WithParameter(
                (info, context) => info.ParameterType.IsAssignableTo<DbContextOptions>(),
                (info, context) => context.ResolveNamed<DbContextOptions>("storageContextOptions")
            )
            .As<StorageContext>().Named<DbContext>("storageContext");
    }

    private void registerSqlStorageContext(ContainerBuilder builder)
    {
        var section = Configuration.GetSection("storage:sqlServer");

        builder.Register<DbContextOptions>(context =>
                new DbContextOptionsBuilder().UseSqlServer(section["connectionString"]).Options)
            .Named<DbContextOptions>("storageContextOptions");

        builder.RegisterType<SqlServerStorageContext>().InstancePerDependency()
            .WithParameter(
                (info, context) => info.ParameterType.IsAssignableTo<DbContextOptions>(),
                (info, context) => context.ResolveNamed<DbContextOptions>("storageContextOptions")
            )
            .As<StorageContext>().Named<DbContext>("storageContext");
    }

    /// <summary>
    /// The SQLite setup is a chain of named registrations: the resolved file path feeds the
    /// connection string, which feeds the options.
    /// </summary>
    private static void RegisterSqliteStorageContext(ContainerBuilder builder)
    {
        builder.Register(context => context.Resolve<IPathResolverHelper>().Resolve(InternalStorageDb))
            .Named<string>("storageContextPath");

        // For example, a resolved path P gives "Data Source=P;pooling=false;"; with pooling off,
        // Microsoft.Data.Sqlite does not keep closed connections open to the file.
        builder.Register(context =>
                "Data Source=" + context.ResolveNamed<string>("storageContextPath") + ";pooling=false;")
            .Named<string>("storageContext.connectionString");

        builder.Register(context => new DbContextOptionsBuilder()
            .UseSqlite(context.ResolveNamed<string>("storageContext.connectionString")).Options)
            .Named<DbContextOptions>("storageContextOptions");

        builder.RegisterType<SqliteStorageContext>().InstancePerDependency()
            .WithParameter(
                (info, context) => info.ParameterType.IsAssignableTo<DbContextOptions>(),
                (info, context) => context.ResolveNamed<DbContextOptions>("storageContextOptions")
            )
            .As<StorageContext>().Named<DbContext>("storageContext");
    }
}
