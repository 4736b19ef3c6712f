/*
 * Startup runs three steps in order: bootstrapLogger, building the Autofac container into the
 * static _container, then parsing the arguments. With no arguments it runs the Terminal.Gui
 * MainView. Otherwise CommandLineParser maps the arguments to CleanOptions, CleanSqlOptions or
 * BackupOptions, and the matching runner is resolved from the container and blocked on until it
 * finishes. The container holds one shared file system abstraction, the three runners, and every
 * ViewBuilder type in the entry assembly.
 */
using System.Reflection;
using System.Threading;
using Autofac;
using CommandLine;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using PriraTor.WebApps.FileManagement.Tool.Runners;
using PriraTor.WebApps.FileManagement.Tool.Views;
using Serilog;
using Serilog.Events;
using Terminal.Gui;

namespace PriraTor.WebApps.FileManagement.Tool
{
    internal static partial class Tool
    {
        /// <summary>
        /// Null until Startup assigns it, and both parse and startGui resolve from it.
        /// </summary>
        private static IContainer _container;

        public static void Startup(string[] args)
        {
            bootstrapLogger();
            // Must come before parse, because every branch of parse resolves from _container.
            _container = buildContainer();
            parse(args);
        }

        private static void parse(string[] args)
        {
            Log.Logger.Information("Running application with startup");
            // Only an empty argument list opens the GUI; any argument, even an unknown one, goes
            // to the parser.
            if (args.Length == 0)
            {
                startGui();
                return;
            }

            // Each WithParsed handler runs only when the parsed result is that options type, so at
            // most one runner runs; on a parse error Parser.Default writes help to the console and
            // no handler runs.
            Parser.Default.ParseArguments(args, typeof(CleanOptions), typeof(CleanSqlOptions), typeof(BackupOptions))
                .WithParsed<CleanOptions>(options =>
                {
                    Log.Logger.Information("Clean CLI arguments detected. Running clean");
                    // No task flags means every task runs: options with all three flags false
                    // become Purge, Orphaned and Truncate all true.
                    if (!options.Purge && !options.Orphaned && !options.Truncate)
                    {
                        Log.Logger.Information("No clean tasks selected. All will be run");
                        options.Purge = true;
                        options.Orphaned = true;
                        options.Truncate = true;
                    }

                    // GetResult blocks on the async Run and rethrows its exception directly rather
                    // than wrapped in an AggregateException; CancellationToken.None means the run
                    // cannot be cancelled.
                    _container!.Resolve<CleanRunner>().Run(options!, CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
                })
                .WithParsed<CleanSqlOptions>(options =>
                {
                    Log.Logger.Information("Clean CLI arguments detected. Running clean");
                    // Same default-to-all rule as for CleanOptions.
                    if (!options.Purge && !options.Orphaned && !options.Truncate)
                    {
                        Log.Logger.Information("No clean tasks selected. All will be run");
                        options.Purge = true;
                        options.Orphaned = true;
                        options.Truncate = true;
                    }

                    _container!.Resolve<CleanSqlRunner>().Run(options!, CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
                })
                .WithParsed<BackupOptions>(options =>
                {
                    Log.Logger.Information("Backup CLI arguments detected. Running backup");
                    // If db.db3 is absent, BackupRunner throws InvalidOperationException, and it
                    // propagates out of Startup.
                    _container!.Resolve<BackupRunner>().Run(options!, CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
                });
        }

        private static void startGui()
        {
            Log.Logger.Information("No CLI arguments provided. Using GUI");
            // Init must come before MainView.Build, which reads Application.Top.Frame.
            Terminal.Gui.Application.Init();
            Terminal.Gui.Application.Run(_container.Resolve<MainView>().Build());
            // Gives the terminal back as it was before Init.
            Terminal.Gui.Application.Shutdown();
        }

        private static IContainer buildContainer()
        {
            var cb = new ContainerBuilder();
            // Registered under its interfaces as a single instance, so every runner gets the same
            // file system object.
            cb.RegisterType<System.IO.Abstractions.FileSystem>().AsImplementedInterfaces().SingleInstance();
            buildViews(cb);
            buildRunners(cb);
            return cb.Build();
        }

        private static void buildRunners(ContainerBuilder cb)
        {
            // Default Autofac lifetime, so each Resolve creates a new runner.
            cb.RegisterType<CleanRunner>();
            cb.RegisterType<CleanSqlRunner>();
            cb.RegisterType<BackupRunner>();
        }

        private static void buildViews(ContainerBuilder cb)
        {
            cb.RegisterViews();
        }
    }

    public static class ViewRegistrationExtensions
    {
        public static ContainerBuilder RegisterViews(
            this ContainerBuilder builder,
            Assembly assembly = null)
        {
            // RegisterAssemblyTypes takes only concrete classes, so the abstract ViewBuilder is
            // skipped; per-dependency lifetime means each Func<CleanView> or Func<CleaningView>
            // call builds a new instance.
            builder.RegisterAssemblyTypes(assembly ?? Assembly.GetEntryAssembly())
                .Where(type => type.IsAssignableTo<ViewBuilder>())
                .InstancePerDependency();

            return builder;
        }
    }
}
