// Written for the build: the forms app's stores as Bootstrap's path resolves them (its own event store and
// bootstrapper, the read projector and its context, the process managers, their replay and bootstrap) over SQLite in
// App_Data/_internal/forms, named as the database-info handler reads them ("forms.db.*.connectionString"). The forms
// app keeps its events apart from the indexing app's: its parts take the event store named "forms", and its command
// handlers (051) a request's unit of work and repository over that store. The forms API's (021) request handlers are
// registered here too. Only the SQLite provider is joined; another provider is refused.
using Autofac;
using Autofac.Core;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Sqlite;
using PriraTor.WebApps.Forms.Process_Managers;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using PriraTor.WebApps.Forms.Process_Managers.Sqlite;
using PriraTor.WebApps.Forms.ReadModel;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class FormsModule : Module
{
    private const string EventDbPath = "~/App_Data/_internal/forms/events.db3";
    private const string ReadDbPath = "~/App_Data/_internal/forms/read.db3";
    private const string ProcessManagerDbPath = "~/App_Data/_internal/forms/processManager.db3";
    private const string StoredFormsPath = "~/App_Data/_internal/forms/stored";
    private const string SessionsPath = "~/App_Data/_internal/forms/sessions";
    private const string OutputLogsPath = "~/App_Data/_internal/forms/outputs";
    private const string SubmissionsPath = "~/App_Data/_internal/forms/submissions";
    private const string TemplatesPath = "~/App_Data/_internal/forms/templates";
    private const string ImagesPath = "~/App_Data/_internal/images";

    public IConfiguration Configuration { get; }

    public FormsModule(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        foreach (var key in new[] { "apps:forms:event:store:provider", "apps:forms:read:provider", "apps:forms:processManager:provider" })
        {
            if (Configuration[key] is not (null or "sqlite"))
                throw new ArgumentOutOfRangeException(key, Configuration[key], "Only the sqlite provider is joined for the forms app");
        }

        builder.Register(context => context.Resolve<IPathResolverHelper>().Resolve(EventDbPath)).Named<string>("forms.db.event.path");
        builder.Register(context => "Data Source=" + context.ResolveNamed<string>("forms.db.event.path")).Named<string>("forms.db.event.connectionString");
        builder.Register(context => "Data Source=" + context.Resolve<IPathResolverHelper>().Resolve(ReadDbPath)).Named<string>("forms.db.read.connectionString");
        builder.Register(context => "Data Source=" + context.Resolve<IPathResolverHelper>().Resolve(ProcessManagerDbPath)).Named<string>("forms.db.processManager.connectionString");

        builder.Register(context => new SqliteEventStorage<IDomainEvent>(context.ResolveNamed<string>("forms.db.event.path")))
            .Named<IEventStorage<IDomainEvent>>("forms").InstancePerLifetimeScope();
        builder.Register(context => new SqliteEventBootstrapper(context.ResolveNamed<string>("forms.db.event.path")))
            .Named<IEventBootstrapper>("forms").SingleInstance();

        builder.Register(context => new FormsSqliteReadContext(new DbContextOptionsBuilder()
                .UseSqlite(context.ResolveNamed<string>("forms.db.read.connectionString")).Options))
            .As<FormsReadContext>().InstancePerDependency();
        builder.Register(context => new FormsSqliteReadProjector(context.ResolveNamed<string>("forms.db.read.connectionString"),
                context.ResolveNamed<IEventStorage<IDomainEvent>>("forms"), context.Resolve<FormsReadContext>()))
            .As<IFormsProjector>().InstancePerDependency();
        builder.RegisterType<FormsProjectionStreamer>().AsSelf().WithParameter(formsEvents());

        // A request's forms unit of work: the aggregates it loads, and the events it stores in the forms store, published
        // through the bus on commit (the request's bus, as the indexing unit of work's).
        builder.RegisterType<IdentityMap<IDomainEvent>>().Named<IIdentityMap<IDomainEvent>>("forms").InstancePerLifetimeScope();
        builder.Register(context => new EventStoreUnitOfWork<IDomainEvent>(context.Resolve<PriraTor.WebApps.Common.Infrastructure.Bus.IBus>(),
                context.ResolveNamed<IEventStorage<IDomainEvent>>("forms"), context.ResolveNamed<IIdentityMap<IDomainEvent>>("forms")))
            .Named<IEventStoreUnitOfWork<IDomainEvent>>("forms").InstancePerLifetimeScope();
        builder.Register(context => new Repository<IDomainEvent>(context.ResolveNamed<IEventStoreUnitOfWork<IDomainEvent>>("forms"),
                context.ResolveNamed<IIdentityMap<IDomainEvent>>("forms")))
            .Named<IRepository<IDomainEvent>>("forms").InstancePerLifetimeScope();

        // What the forms handlers take: the stored forms (053) in the folder the approved-form cleaner job clears
        // (App_Data/_internal/forms/stored), the form sessions, submissions and output logs beside them, the templates (051's, and 053's template folders), tokens and
        // notifier (051).
        builder.Register(context => new PriraTor.WebApps.Forms.Forms.FilesystemFormStorageRepository(context.Resolve<System.IO.Abstractions.IFileSystem>(),
                context.Resolve<IPathResolverHelper>().Resolve(StoredFormsPath)))
            .As<PriraTor.WebApps.Forms.Forms.IFormStorageRepository>().InstancePerLifetimeScope();
        builder.Register(context =>
            {
                var fileSystem = context.Resolve<System.IO.Abstractions.IFileSystem>();
                return new PriraTor.WebApps.Forms.Sessions.DirectSessionService(fileSystem.DirectoryInfo.FromDirectoryName(context.Resolve<IPathResolverHelper>().Resolve(SessionsPath)),
                    context.Resolve<PriraTor.WebApps.Forms.Forms.IFormStorageRepository>(), fileSystem, context.Resolve<PriraTor.WebApps.Forms.Templates.IFormTemplateService>());
            })
            .As<PriraTor.WebApps.Forms.Sessions.ISessionService>().InstancePerDependency();
        builder.Register(context => new PriraTor.WebApps.Forms.Infrastructure.FilesystemFormOutputRepository(context.Resolve<IPathResolverHelper>().Resolve(OutputLogsPath),
                context.Resolve<System.IO.Abstractions.IFileSystem>()))
            .As<PriraTor.WebApps.Forms.Infrastructure.IFormOutputRepository>().InstancePerDependency();
        builder.Register(context => new PriraTor.WebApps.Forms.Submissions.FilesystemSubmissionService(context.Resolve<IPathResolverHelper>().Resolve(SubmissionsPath),
                context.Resolve<PriraTor.WebApps.Administration.Pages.IPageLocator>(), context.Resolve<System.IO.Abstractions.IFileSystem>()))
            .As<PriraTor.WebApps.Forms.Submissions.ISubmissionService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Templates.FormTemplateService>().As<PriraTor.WebApps.Forms.Templates.IFormTemplateService>().InstancePerDependency();
        builder.Register(context => new PriraTor.WebApps.Forms.Templates.FilesystemTemplateService(context.Resolve<IPathResolverHelper>().Resolve(TemplatesPath),
                context.Resolve<System.IO.Abstractions.IFileSystem>(), context.Resolve<PriraTor.WebApps.Administration.Pages.IPageLocator<PriraTor.WebApps.Administration.Pages.Forms.IFormsPage>>(),
                new PriraTor.WebApps.Forms.Templates.XmlTemplateReader()))
            .As<PriraTor.WebApps.Forms.Templates.ITemplateService>().InstancePerDependency();
        builder.RegisterType<TokenGenerator>().AsSelf().InstancePerDependency();
        // The form output runner (051): its generator strategy (the built-in PDF layout), the image fields that draws (in
        // App_Data/_internal/images, a folder chosen for the build), the log of each output run, and the outputs and their
        // items, each kind handled by the strategy or runner for its configuration.
        builder.RegisterType<PriraTor.WebApps.Forms.Generators.PDF.PdfGeneratorStrategy>().As<PriraTor.WebApps.Forms.Generators.IGeneratorStrategy>().InstancePerDependency();
        builder.Register(context => new PriraTor.WebApps.Administration.Infrastructure.Fields.LegacyImageFieldRepository(
                context.Resolve<IPathResolverHelper>().Resolve(ImagesPath), context.Resolve<System.IO.Abstractions.IFileSystem>()))
            .As<PriraTor.WebApps.Administration.Fields.IImageFieldRepository>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Infrastructure.FormOutputLoggerFactory>().As<PriraTor.WebApps.Forms.Infrastructure.IFormOutputLoggerFactory>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Output.OutputStrategy>().As<PriraTor.WebApps.Forms.Output.IOutputStrategy>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Output.Items.OutputItemRunner>().As<PriraTor.WebApps.Forms.Output.Items.IOutputItemRunner>().InstancePerDependency();
        builder.RegisterAssemblyTypes(typeof(FormsBootstrap).Assembly)
            .Where(t => t.IsClosedTypeOf(typeof(PriraTor.WebApps.Forms.Output.IOutputStrategy<>)) || t.IsClosedTypeOf(typeof(PriraTor.WebApps.Forms.Output.Items.IOutputItemRunner<>)))
            .AsImplementedInterfaces().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Forms.Infrastructure.FormsNotifier>().As<PriraTor.WebApps.Forms.Notifier.IFormsNotifier>().InstancePerDependency();

        // The forms app's command and query handlers (051), over the forms store, and the forms API's (021).
        builder.RegisterMediatrHandlers(typeof(FormsBootstrap).Assembly).WithParameter(new ResolvedParameter(
            (info, _) => info.ParameterType == typeof(IRepository<IDomainEvent>),
            (_, context) => context.ResolveNamed<IRepository<IDomainEvent>>("forms")));
        builder.RegisterApiValidators(typeof(FormsBootstrap).Assembly);
        builder.RegisterMediatrHandlers(typeof(PriraTor.WebApps.App.Forms.API.Controllers.FormsController).Assembly);

        // Process managers: one unit of work per process-manager scope, its repositories handed to the receivers.
        builder.Register(context => new SqliteFormsManagerUnitOfWork(context.ResolveNamed<string>("forms.db.processManager.connectionString"),
                context.Resolve<Microsoft.Extensions.Logging.ILoggerFactory>(), context.Resolve<MediatR.IMediator>()))
            .As<IFormsManagerUnitOfWork>().InstancePerLifetimeScope();
        builder.Register(context => context.Resolve<IFormsManagerUnitOfWork>().Submissions).As<ISubmissionProcessManagerRepository>();
        builder.Register(context => context.Resolve<IFormsManagerUnitOfWork>().Payments).As<IPaymentProcessManagerRepository>();
        builder.Register(context => context.Resolve<IFormsManagerUnitOfWork>().FormOutputs).As<IFormOutputProcessManagerRepository>();
        builder.RegisterType<SubmissionProcessManagerReceiver>().AsSelf();
        builder.RegisterType<PaymentProcessManagerReceiver>().AsSelf();
        builder.RegisterType<FormOutputProcessManagerReceiver>().AsSelf();
        builder.RegisterType<FormsProcessManagerReplay>().AsSelf().WithParameter(formsEvents());
        builder.RegisterType<FormsProcessManagerStreamer>().AsSelf().WithParameter(formsEvents());
        builder.Register(context => new SqliteFormsProcessManagerBootstrap(context.ResolveNamed<string>("forms.db.processManager.connectionString"),
                context.Resolve<FormsProcessManagerReplay>(), context.Resolve<Quartz.IScheduler>()))
            .As<IFormsProcessManagerBootstrap>();
        builder.RegisterType<RestartFormsProcessManagersJob>().AsSelf();

        builder.RegisterType<FormsBootstrap>().AsSelf().SingleInstance()
            .WithParameter((info, _) => info.ParameterType == typeof(IEventBootstrapper),
                (_, context) => context.ResolveNamed<IEventBootstrapper>("forms"));
    }

    private static Parameter formsEvents() => new ResolvedParameter(
        (info, _) => info.ParameterType == typeof(IEventStorage<IDomainEvent>),
        (_, context) => context.ResolveNamed<IEventStorage<IDomainEvent>>("forms"));
}
