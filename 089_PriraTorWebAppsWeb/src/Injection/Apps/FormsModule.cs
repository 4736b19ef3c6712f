// Written for the build (issue 16): the forms app's stores as Bootstrap's path resolves them (its own event store and
// bootstrapper, the read projector and its context, the process managers, their replay and bootstrap) over SQLite in
// App_Data/_internal/forms, named as the database-info handler reads them ("forms.db.*.connectionString"). The forms
// app keeps its events apart from the indexing app's: its parts take the event store named "forms". Only the SQLite
// provider is joined; another provider is refused.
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
            .Named<IEventStorage<IDomainEvent>>("forms").SingleInstance();
        builder.Register(context => new SqliteEventBootstrapper(context.ResolveNamed<string>("forms.db.event.path")))
            .Named<IEventBootstrapper>("forms").SingleInstance();

        builder.Register(context => new FormsSqliteReadContext(new DbContextOptionsBuilder()
                .UseSqlite(context.ResolveNamed<string>("forms.db.read.connectionString")).Options))
            .As<FormsReadContext>().InstancePerDependency();
        builder.Register(context => new FormsSqliteReadProjector(context.ResolveNamed<string>("forms.db.read.connectionString"),
                context.ResolveNamed<IEventStorage<IDomainEvent>>("forms"), context.Resolve<FormsReadContext>()))
            .As<IFormsProjector>().InstancePerDependency();
        builder.RegisterType<FormsProjectionStreamer>().AsSelf().WithParameter(formsEvents());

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
