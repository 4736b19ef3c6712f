/*
 * Wires the inbound mail pipeline: the SMTP server and mail service, message handlers, a
 * filesystem message store and repository, rule execution with condition and action factories, the
 * action runners, the processing job and the bootstrap. Action runners reach the action factory
 * through a registered function that resolves a runner from the container by its type.
 */
using PriraTor.WebApps.SMTP;
using PriraTor.WebApps.SMTP.Infrastructure.SmtpServer;
using PriraTor.WebApps.SMTP.Rules;
using PriraTor.WebApps.SMTP.Rules.Actions;
using PriraTor.WebApps.SMTP.Rules.Conditions;
using PriraTor.WebApps.SMTP.SendGrid.Controllers;
using PriraTor.WebApps.SMTP.Storage;
using PriraTor.WebApps.Web.Bootstrap.Features;
using PriraTor.WebApps.Web.Scheduler.Jobs;
using Autofac;
using Autofac.Core;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.SMTP.AzureBlob;
using System;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Web.Injection.Features;

using Server = PriraTor.WebApps.SMTP.Infrastructure.SmtpServer.Server;

public class SmtpModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Messages
        builder.RegisterMediatrHandlers(typeof (ReceivedMessage).Assembly);

        builder.RegisterType<Server>()
               .AsSelf()
               .SingleInstance();

        builder.RegisterType<MailService>()
               .As<IMailService>()
               .SingleInstance();

        // Rules
        builder.RegisterType<RuleExecutor>()
               .AsImplementedInterfaces()
               .SingleInstance();

        builder.RegisterType<SmtpStorageFactory>()
               .AsImplementedInterfaces()
               .InstancePerDependency();

        builder.RegisterType<SmtpStorage>()
               .AsSelf()
               .InstancePerDependency();

        // Message store
        builder.Register(context => context.Resolve<IFileSystem>()
                                           .DirectoryInfo
                                           .FromDirectoryName(context.Resolve<IPathResolverHelper>()
                                                                     .Resolve("~/App_Data/_internal/SMTP/messages")))
               .Named<IDirectoryInfo>("smtp.storage");

        // The directory comes from the registration named "smtp.storage", which maps the virtual
        // messages path to a real directory through IPathResolverHelper;
        // ResolvedParameter.ForKeyed supplies that named registration to the store's
        // IDirectoryInfo parameter.
        builder.RegisterType<FilesystemMessageStore>()
               .AsImplementedInterfaces()
               .WithParameter(ResolvedParameter.ForKeyed<IDirectoryInfo>("smtp.storage"))
               .SingleInstance();

        // One registration with two kinds of service and SingleInstance, so callers asking for the
        // class or any of its interfaces share the same repository object.
        builder.RegisterType<MessageRespository>()
               .AsImplementedInterfaces()
               .AsSelf()
               .SingleInstance();

        // Actions
        builder.Register<Func<Type, IActionRunner>>((context) =>
        {
            // The lambda's own context is only valid while this registration runs, so
            // IComponentContext is resolved to get a context the returned function can use later;
            // the cast throws if the resolved object is not an IActionRunner.
            var scope = context.Resolve<IComponentContext>();
            return type => (IActionRunner) scope.Resolve(type);
        });

        builder.RegisterType<ResolvingActionFactory>()
               .AsImplementedInterfaces()
               .SingleInstance();

        // Action runners
        registerRunners(builder);

        // Conditions
        builder.RegisterType<ConditionFactory>()
               .AsImplementedInterfaces()
               .SingleInstance();

        // Jobs
        builder.RegisterType<SmtpProcessorJob>()
               .AsSelf();

        builder.RegisterType<SmtpBootstrap>()
               .AsSelf()
               .SingleInstance();

        // Controllers
        builder.RegisterMediatrHandlers(typeof (InboundSendGridController).Assembly);
    }

    /// <summary>
    /// Registers the four runners under their interfaces; the indexing runner is created per
    /// resolve, while the relay, delete and blob runners are each one shared instance.
    /// </summary>
    private static void registerRunners(ContainerBuilder builder)
    {
        builder.RegisterType<IndexingActionRunner>()
               .AsImplementedInterfaces()
               .InstancePerDependency();

        builder.RegisterType<RelayActionRunner>()
               .AsImplementedInterfaces()
               .SingleInstance();

        builder.RegisterType<DeleteActionRunner>()
               .AsImplementedInterfaces()
               .SingleInstance();

        builder.RegisterType<AzureBlobActionRunner>()
               .AsImplementedInterfaces()
               .SingleInstance();
    }
}
