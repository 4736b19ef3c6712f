/*
 * Registers the indexing app's file services with Autofac. Configuration picks the database
 * provider for the file storage context and the root folder for the file store. The context is
 * registered as FileStorageContext and also under the name "fileStorageContext" as DbContext, so
 * code can ask for it either way. Each connection string or path is turned into DbContextOptions
 * or a directory through IPathResolverHelper, which must be registered elsewhere, as GeneralModule
 * does.
 */
using Autofac;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Database.Sqlite;
using PriraTor.WebApps.FileManagement.Database.SqlServer;
using PriraTor.WebApps.FileManagement.Database.SqlSchema;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Thumbnails;
using PriraTor.WebApps.Indexing.Metadata;
using PriraTor.WebApps.Web.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Reflection;

namespace PriraTor.WebApps.Web.Injection;

internal class FilesModule : Autofac.Module
{
    private const string FilesPath = "~/App_Data/_internal/files";
    private const string FileDbPath = "~/App_Data/_internal/files/db.db3";

    public IConfiguration Configuration { get; }

    public FilesModule(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        // The context goes first; Autofac does not depend on registration order here, but an
        // unknown database provider throws before anything else is added.
        registerContext(builder);

        registerStore(builder);

        builder.RegisterType<FileStorageRepository>().AsImplementedInterfaces().InstancePerDependency();

        builder.RegisterType<DefaultFileImporter>().AsSelf().AsImplementedInterfaces();
        // Autofac generates the Create delegate; each call resolves a new DefaultFileImporter and
        // passes the delegate's arguments as constructor parameters.
        builder.RegisterGeneratedFactory<DefaultFileImporter.Create>();

        builder.RegisterType<FileCreationFacade>().AsImplementedInterfaces().InstancePerDependency();

        builder.RegisterType<FileStorageService>().As<IFileStorageService>().InstancePerDependency();

        builder.RegisterType<MetadataService>().As<IMetadataService>().SingleInstance();

        registerThumbnailGenerators(builder);
    }

    /// <summary>
    /// Only "local" or a missing provider registers a FileStore; any other value registers none and
    /// does not throw, unlike registerContext.
    /// </summary>
    private void registerStore(ContainerBuilder builder)
    {
        var provider = Configuration["apps:indexing:files:store:provider"];

        switch (provider)
        {
            case "local":
            case null:

                var localPath = Configuration["apps:indexing:files:store:local:rootPath"];

                // The dataDir string is resolved when the singleton is first built, so localPath,
                // if set, else FilesPath, goes through the path helper at that moment.
                builder.RegisterType<FileStore>().AsImplementedInterfaces()
                    .WithParameter((info, context) => info.ParameterType == typeof(string) && info.Name == "dataDir",
                        (info, context) => context.Resolve<IPathResolverHelper>().Resolve(localPath ?? FilesPath))
                    .SingleInstance();

                break;
        }
    }

    private void registerContext(ContainerBuilder builder)
    {
        var provider = Configuration["apps:indexing:files:db:provider"];

        switch (provider)
        {
            case "sqlServer": 
                registerSqlServerStorageContext(builder); 
                break;

            case "sqlSchema":
                registerSqlSchemaStorageContext(builder);
                break;

            case "sqlite":
            case null:
                registerSqliteStorageContext(builder);
                break;

            default:
                throw new ArgumentOutOfRangeException("File storage provider is incompatable for indexing app");
        }
    }

    /// <summary>
    /// A missing provider also lands here, so an unconfigured install uses the SQLite file under
    /// App_Data.
    /// </summary>
    private void registerSqliteStorageContext(ContainerBuilder builder)
    {
        // This named connection string and the options below resolve FileDbPath separately, giving
        // the same value.
        builder.Register<string>(context => "Data Source=" + context.Resolve<IPathResolverHelper>().Resolve(FileDbPath))
            .Named<string>("indexing.files.db");

        // A new context and new options are built on every resolution, because the context is
        // instance-per-dependency.
        builder.RegisterType<SqliteFileStorageContext>().InstancePerDependency()
            .WithParameter((info, context) => info.ParameterType == typeof(DbContextOptions), (info, context) =>
            {
                return new DbContextOptionsBuilder().UseSqlite("Data Source=" + context.Resolve<IPathResolverHelper>().Resolve(FileDbPath)).Options;
            })
            .As<FileStorageContext>().Named<DbContext>("fileStorageContext");

        builder.RegisterType<SqliteFilesBootstrap>().AsImplementedInterfaces().SingleInstance();
    }

    private void registerSqlServerStorageContext(ContainerBuilder builder)
    {
        // The connection string is read once at Load and captured by the lambda, so later
        // configuration changes are not seen.
        var connectionString = Configuration["apps:indexing:files:db:sqlServer:connectionString"];

        builder.RegisterType<SqlServerFileStorageContext>().InstancePerDependency()
            .WithParameter((info, context) => info.ParameterType == typeof(DbContextOptions), (info, context) =>
            {
                return new DbContextOptionsBuilder().UseSqlServer(connectionString).Options;
            })
            .As<FileStorageContext>().Named<DbContext>("fileStorageContext");

        builder.RegisterType<SqlServerFilesBootstrap>().AsImplementedInterfaces().SingleInstance();
        // The deferred bootstrap is only registered as itself, with the default
        // instance-per-dependency lifetime.
        builder.RegisterType<SqlServerFilesDeferredBootstrap>();
    }


    private void registerSqlSchemaStorageContext(ContainerBuilder builder)
    {
        var connectionString = Configuration["apps:indexing:files:db:sqlSchema:connectionString"];

        builder.RegisterType<SqlSchemaFileStorageContext>().InstancePerDependency()
            .WithParameter((info, context) => info.ParameterType == typeof(DbContextOptions), (info, context) =>
            {
                // Keeping the migrations history table in the "IndexingFiles" schema keeps these
                // migrations apart from other contexts in the same SQL Server database.
                return new DbContextOptionsBuilder().UseSqlServer(connectionString, x => x.MigrationsHistoryTable("__EFMigrationsHistory", migrationsSchema: "IndexingFiles")).Options;
            })
            .As<FileStorageContext>().Named<DbContext>("fileStorageContext");

        builder.RegisterType<SqlSchemaFilesBootstrap>().AsImplementedInterfaces().SingleInstance();

        builder.RegisterType<SqlSchemaFilesDeferredBootstrap>();
    }

    

    private static void registerThumbnailGenerators(ContainerBuilder builder)
    {
    }
}
