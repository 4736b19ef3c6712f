/*
 * Picks one run mode for the executable and runs startup and closedown around it. Main creates the
 * logger before parsing the command line into the shared static AppContext and initialising the
 * application. It then branches: tools and server maintenance are dispatched before the licence is
 * loaded, while barcode printing, the routing or integration Windows service and the WPF desktop
 * client start after it. Every path reads and changes the same _appContext, and Terminate is the
 * shared closedown that saves settings, releases the licence and lock, and disposes the context.
 * The tool and service paths call Terminate themselves, while the client paths leave it to Main.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions.Logging;
using PriraTor.Core.Abstractions;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IntegrationServices;
using PriraTor.Core.Logging;
using PriraTor.Core.Routing;
using PriraTor.Core.Server;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Core.Tools;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Common.Notifications;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.StartupAndExit;
using PriraTor.Desktop.StartupAndExit.UI.Wpf.InstanceSelector;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.MainViewer;
using PriraTor.Environment.CommandLine;
using PriraTor.Environment.Windows;
using PriraTor.IO;
using PriraTor.Settings;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.EventLog;
using Serilog;
using AppContext = PriraTor.Core.Common.AppContext;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;
using CloseReason = PriraTor.Desktop.Jobs.ViewManagers.CloseReason;

namespace PriraTor.Desktop
{
    internal static class Program
    {
        /// <summary>
        /// Shared by every run mode: ParseCommandLine fills its startup settings, Main and the Run
        /// methods read the mode and licence from it, and Terminate disposes it, so its state at
        /// closedown reflects whichever path ran.
        /// </summary>
        private static readonly AppContext _appContext = new AppContext();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Declared outside the try so the finally block can read it; it stays false until the
            // command line has parsed, so a failure before that point never shows the fallback
            // errors.
            var fallback_logging = false;
            try
            {
                var runResult = 0;

                // Registers the code-pages encoding provider so legacy code-page encodings can be
                // obtained through Encoding.GetEncoding on .NET; it has to happen before anything
                // asks for such an encoding.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

                // With HasConsole forced to false, the screen-logger choice below depends only on
                // Environment.UserInteractive.
                _appContext.HasConsole = false;

                var application_executable = ExecutableInfo.GetCurrent();

                // Application info is set before CreateLogger runs, because CreateLogger logs
                // ApplicationInstance.ApplicationInfo.
                ApplicationInstance.SetApplicationInfo("PriraTor", application_executable);

                // The logger exists before parsing so that argument errors can be logged and
                // reported through the startup notifier.
                var logger = CreateLogger();

                var startup_event_notifier = new EventNotifierWithLogging(logger, new WpfMessageBoxEventNotifier());

                var command_line_result = ParseCommandLine(args, startup_event_notifier, logger);
                // A parse failure exits with code 1 without calling Terminate.
                if (command_line_result.IsFailed)
                {
                    return 1;
                }
                var command_line_arguments = command_line_result.Value;

                fallback_logging = command_line_arguments.UseFallbackLogging;
                _appContext.LogTargets = LogTargets.Screen;

                // Interactive sessions get their application info applied to the screen logger; a
                // non-interactive process, such as one started by the service manager, gets a
                // no-op implementation.
                IApplyLogApplicationInfo application_log_current_settings = System.Environment.UserInteractive && !_appContext.HasConsole
                    ? new ApplyLogApplicationInfoToScreenLogger(OILogController.Instance)
                    : new NullApplyLogApplicationInfo();

                var startup_context_validator = new StartupContextValidator(logger);
                var startup_and_closedown = new ApplicationStartup(application_executable.ExePath, _appContext,
                    startup_event_notifier, application_log_current_settings, startup_context_validator, logger);

                // If initialisation reports failure the process exits with 1, again without
                // Terminate.
                if (!startup_and_closedown.InitialiseApplication())
                {
                    return 1;
                }

                // Tools and server maintenance are dispatched before the licence is loaded, so
                // neither path reads the licence file.
                if (_appContext.Startup.Mode == ExecutionMode.Tools)
                {
                    return RunTool(application_executable, logger);
                }

                if (_appContext.Startup.Mode == ExecutionMode.ServerMaintenance)
                {
                    return RunServerMaintenance(command_line_arguments, application_executable, logger);
                }

                // The licence file is read from the common data folder and loaded with the
                // application path, application name, executable name and instance number.
                var load_license_result = LicensingServiceProxy.Instance.LoadLicense(PathUtil.Combine(_appContext.CommonDataFolder, "PriraTor.lic"),
                    ApplicationInstance.ApplicationFolders.ApplicationPath, ApplicationInstance.ApplicationInfo.ApplicationName,
                    application_executable.ExeName, ApplicationInstance.ApplicationInfo.InstanceNumber);

                _appContext.License.ApplyLicenseLoadResult(load_license_result);

                // Must follow ApplyLicenseLoadResult, because the barcode-printing switch reads
                // the licence that call has just applied.
                SetBarcodePrintingModeToMatchLicense();

                // Branch order matters: a desktop client whose licence allows barcode printing has
                // already been switched to BarcodePrinting, and a service request is taken ahead
                // of the desktop mode check.
                if (_appContext.Startup.Mode == ExecutionMode.BarcodePrinting)
                {
                    runResult = RunBarcodePrintingClient(logger, application_executable);
                }
                else if (command_line_arguments.Server.Service.Provided)
                {
                    // Returns directly because RunRoutingService and RunIntegrationService call
                    // Terminate themselves.
                    return RunServerService(logger, application_executable);
                }
                else if (_appContext.Startup.Mode == ExecutionMode.DesktopClient)
                {
                    runResult = RunDesktopClient(command_line_arguments, logger);
                }

                // Settings are saved only when the chosen path returned 0; if no branch matched,
                // runResult is still 0 and settings are saved.
                Terminate(runResult == 0, logger);

                return runResult;
            }
            catch (Exception ex)
            {
                // Any exception from startup, including the ArgumentException RunServerService
                // throws for an unknown service type, is logged, shown to the user and mapped to
                // exit code 1 without Terminate running.
                var errorMessage = $"Fatal error during application start: {ex.Message}" +
                                   $"\n\tStack trace: {ex.StackTrace}";
                LoggingNotification.LogErrorAndShowUser(errorMessage, "PriraTor");
                return 1;
            }
            finally
            {
                if (fallback_logging)
                {
                    LoggingNotification.DisplayFallbackErrors();
                }
            }
        }

        /// <summary>
        /// Configures the application for barcode-printing mode when the user has activated it via the desktop
        /// Tools menu and a valid licence with BarcodePrinting is present. This allows the same executable to be
        /// used in either desktop or barcode-printing mode, with the latter being a standalone mode only. If there
        /// is no valid barcode-printing licence in effect then the mode is changed back to standard desktop mode.
        /// Once barcode-printing mode has been entered all normal desktop services can be skipped - there is no
        /// need to create service systems, routing services (crucial when in barcode-printing mode, since there
        /// is a chance that the user may have an expired CP licence that doesn't allow creation of valid
        /// services), document installation, etc. All that's needed is menu items, and that's what the
        /// BarcodePrinting desktop AppPresenter, derived from AppPresenterCommon, provides.
        /// </summary>
        private static void SetBarcodePrintingModeToMatchLicense()
        {
            if (_appContext.Startup.Mode == ExecutionMode.DesktopClient == true)
            {
                var license = _appContext.License;
                // A missing or invalid licence, or one without barcode printing, leaves the mode
                // as DesktopClient.
                if (license != null && license.IsValid == true && license.IsBarcodePrinting == true)
                {
                    _appContext.Startup.Mode = ExecutionMode.BarcodePrinting;
                }
            }
        }

        /// <summary>
        /// Builds a ServerMaintenance for the configured service type and executes the server
        /// argument group through it; its return value becomes the exit code, and this path does
        /// not call Terminate.
        /// </summary>
        private static int RunServerMaintenance(CommandLineArguments command_line_arguments,
            ExecutableInfo application_executable, ILogger logger)
        {
            var enabled_logs = new DesktopEnabledLogs(_appContext.Startup);
            // The elevated-process condition receives whether the elevating argument was given,
            // together with the executable path.
            var server_maintenance = new ServerMaintenance(_appContext, new ElevatedProcessCondition(command_line_arguments.NonOverridable.Elevating.Provided,
                application_executable.ExePath),
                enabled_logs, new ServiceNameQueryService(_appContext.Startup.ServiceType),
                application_executable.ExePath, _appContext.Startup.ServiceDescription, logger);

            return server_maintenance.Execute(command_line_arguments.Server);
        }

        /// <summary>
        /// Non-interactive processes get a null event-log properties listener and interactive ones
        /// the Windows listener, and both factories share that one listener.
        /// </summary>
        private static ILogger CreateLogger()
        {
            IEventLogPropertiesListener event_log_properties_listener = !System.Environment.UserInteractive
                ? new NullEventLogPropertiesListener()
                : new WindowsEventLogPropertiesListener();

            var event_loggers_factory = new DesktopEventLoggersFactory(event_log_properties_listener);
            var app_logger_factory = new ApplicationLoggerFactory(event_log_properties_listener, event_loggers_factory);
            var logger = app_logger_factory.Create(typeof(Program).Name);

            // Once created, the logger records the application info and is handed to the app
            // context, with desktop defaults for the authority server client, and to
            // ControlLogger.
            new ApplicationInfoLogger(ApplicationInstance.ApplicationInfo, logger).Log();
            _appContext.OnLoggingInitialised(logger, AuthorityServerClientFactoryOptionsDefaults.ForDesktop());
            ControlLogger.SetInstance(logger);

            return logger;
        }

        /// <summary>
        /// Determines if the instance prompt should be shown before entering desktop mode. This occurs if the
        /// application is licensed for multiple instances in which case a dialog appears to allow the user to
        /// select which instance to run. On completion the 'main' application will relaunch all required instances as
        /// new processes. Each will display the selection dialog. To avoid this happening more than once the selection
        /// dialog is not shown if the instance number is present on the command-line.
        /// </summary>
        /// <param name="command_line_arguments">The command line arguments supplied by the user.</param>
        /// <returns>True if instance prompt needs to be shown.</returns>
        private static bool InstancePromptRequired(CommandLineArguments command_line_arguments)
        {
            // Test mode never shows the prompt. Example: a valid licence with ExeInstances 3 and
            // no -instance argument returns true, while a relaunched process carrying -instance 2
            // returns false.
            if (_appContext.Startup.TestMode == false)
            {
                var license = _appContext.License;
                if (license != null && license.IsValid == true && license.ExeInstances > 1)
                {
                    return command_line_arguments.NonOverridable.Instance.Provided == false;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the requested command-line tool under a logging notifier wrapped around a null
        /// notifier, then calls Terminate without saving settings; the tool's result becomes the
        /// exit code.
        /// </summary>
        private static int RunTool(ExecutableInfo application_executable, ILogger logger)
        {
            var event_notifier = new EventNotifierWithLogging(logger, new NullEventNotifier());
            var diagnostics_logger = new DiagnosticsLogger(logger, _appContext.Startup.DebugMemoryUsage, _appContext.Startup.DebugGdiObjectUsage);
            var memory_services = new MemoryServices(diagnostics_logger, new MemoryOptimiser(diagnostics_logger, logger), NullMemoryPressureChecker.Instance);
            var memory_event_listener = new MemoryEventListener(memory_services, ApplicationInstance.Errors, logger);

            var command_line_tools = new StartupAndExit.CommandLineTools(_appContext, application_executable,
                ApplicationInstance.ApplicationInfo, event_notifier, memory_services, logger);
            var tool_result = command_line_tools.StartTool();

            Terminate(false, logger);

            return tool_result;
        }

        /// <summary>
        /// Returns Ok(true) when another process was launched for the chosen instance, so the
        /// caller exits with 0; Ok(false) when instance 1 was chosen and this process carries on as
        /// the desktop client; otherwise a failure, which makes the caller exit with 1. It reads
        /// License.ExeInstances without a null check, relying on InstancePromptRequired having
        /// confirmed the licence is present.
        /// </summary>
        private static Result<bool> PromptToSelectInstance(ILogger logger)
        {
            var instance_names = _appContext.Startup.InstanceNames.ToList();
            // Pads the list to the licensed count with the default name. For example, 1 configured
            // name and 3 licensed instances gives ["x", "PriraTor", "PriraTor"].
            while (instance_names.Count < _appContext.License.ExeInstances)
            {
                instance_names.Add("PriraTor");
            }

            // The presenter is handed an OverrideIniWriter that targets override.ini in the common
            // data folder.
            var instance_writer = new OverrideIniWriter(PathUtil.Combine(_appContext.CommonDataFolder, "override.ini"),
                logger);
            var instance_view_manager = new InstanceSelectorPresenter(instance_names, instance_writer,
                ApplicationInstance.ApplicationInfo, new NullWindowPositioner(), logger);

            // Any result other than true is treated as a cancellation.
            if (instance_view_manager.ShowDialog() == true)
            {
                if (instance_view_manager.SelectedInstance > 1)
                {
                    // The requested instance can't be 1 as this would mean the user had selected the current instance
                    // from the dialog.
                    using var process = new Process();
                    process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                    process.StartInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
                    // Example: choosing instance 2 builds "-instance 2" followed by the original
                    // argument string, so InstancePromptRequired returns false in the new process
                    // and the dialog is not shown again.
                    process.StartInfo.Arguments =
                        $"-instance {instance_view_manager.SelectedInstance} {WindowsEnvironment.GetArgumentString()}";

                    // A failed Process.Start becomes a failed result naming the instance rather
                    // than an exception.
                    return process.Start() ? Result.Ok(true) : Result.Fail($"Unable to start instance {instance_view_manager.SelectedInstance}");
                }

                return Result.Ok(false);
            }

            return Result.Fail("User cancelled the instance selection");
        }

        /// <summary>
        /// Parses and applies any command-line arguments including those that differ from desktop application
        /// settings and are required during startup.
        /// </summary>
        /// <returns>A successful result holding the arguments if there were no command line arguments that failed to apply.</returns>
        private static Result<CommandLineArguments> ParseCommandLine(string[] args, IEventNotifier startup_event_notifier,
            ILogger logger)
        {
            // All argument groups are built over the same parser before Parse runs, so a single
            // pass covers every option.
            var parser = new ArgumentParser("General Options", false, logger);
            var winforms_arguments = new WinFormsArgumentsBase(parser, "-");
            var common_arguments = new CommandLineOnlyArguments(parser, startup_event_notifier);
            var server_arguments = new ServerCommandLineOnlyArguments(parser);
            var server_arguments_mapper = new ServerCommandLineArgumentMapper(server_arguments, _appContext, logger);
            var client_arguments = new ClientCommandArguments(parser);
            var shared_arguments = new SharedArguments(parser);
            var tool_arguments = new ToolCommandArguments(parser, logger);

            var parse_result = parser.Parse(args);

            // The checks short-circuit in order: a failed parse skips every apply step, and a
            // failed apply skips the ones after it.
            if (!parse_result.Succeeded || 
                !winforms_arguments.ApplyActions() || 
                !common_arguments.Apply() ||
                !client_arguments.ApplyToContext(_appContext.Startup, logger) || 
                !StartupCommon.ProcessSharedCommandLineArguments(shared_arguments, _appContext, logger) ||
                !tool_arguments.ApplyToContext(_appContext.Startup.Tools))
            {
                return Result.Fail("Parsing failed");
            }

            var fallback_logging = common_arguments.FallbackLog.Provided;

            // A tool action wins over server arguments, and server arguments win over the desktop
            // client; with only help or version given, the mode is left unchanged.
            if (_appContext.Startup.Tools.Action != ToolActions.None)
            {
                _appContext.Startup.Mode = ExecutionMode.Tools;
                ApplicationInstance.SetToolsApplicationName();
            }
            else if (server_arguments_mapper.AnyArgumentProvided())
            {
                // A mapping failure is reported as a parse failure, so Main exits with 1.
                if (!server_arguments_mapper.MapArguments())
                {
                    return Result.Fail("Server argument mapping failed");
                }
            }
            else if (!winforms_arguments.HelpArgument.Provided && !winforms_arguments.VersionArgument.Provided)
            {
                _appContext.Startup.Mode = ExecutionMode.DesktopClient;
            }

            // Dialogs are suppressed exactly when the service argument was given.
            ApplicationInstance.SuppressDialogs = server_arguments.Service.Provided;

            // Only the fallback flag and the server and non-overridable groups are returned; the
            // client, shared and tool groups have already applied their values to _appContext.
            return Result.Ok(new CommandLineArguments
            {
                UseFallbackLogging = fallback_logging,
                Server = server_arguments,
                NonOverridable = common_arguments,
            });
        }

        private static int RunDesktopClient(CommandLineArguments command_line_arguments,
            ILogger logger)
        {
            // Visual styles are set up before any window is created, including the instance
            // selector.
            SetupVisualStyles();

            if (InstancePromptRequired(command_line_arguments))
            {
                var instance_result = PromptToSelectInstance(logger);
                if (instance_result.IsFailed)
                {
                    return 1;
                }

                // True means another process now runs the chosen instance, so this one exits with
                // 0 without starting the UI.
                if (instance_result.Value)
                {
                    return 0;
                }
            }

            var application_services = new ServiceCollection();

            // The mutex collection is disposed only after application.Run returns, so it stays
            // alive for the whole life of the desktop UI.
            using (var app_mutexes = new MutexCollection(logger))
            {
                AccessKeyRequiresAltKeyInDefaultScopeFilter.Register();

                var event_notifier = new EventNotifierWithLogging(logger, new WpfMessageBoxEventNotifier());

                // Core, routing-monitoring and desktop services go into one container; the
                // Application, AppView and AppPresenter are then resolved from it, and the view is
                // attached before Run blocks on the WPF message loop until the application exits.
                application_services.AddCoreServices(_appContext, app_mutexes, event_notifier, LoggerFactory.Instance,
                    logger);
                application_services.AddRoutingMonitoring();
                application_services.AddPriraTorDesktopServices(logger);

                var service_provider = application_services.BuildServiceProvider();
                var application = service_provider.GetRequiredService<System.Windows.Application>();
                var app_view = service_provider.GetRequiredService<AppView>();
                var app_presenter = service_provider.GetRequiredService<AppPresenter>();
                app_presenter.AttachView(app_view);
                application.Run(app_view);

                // Only a StartupFailure close maps to exit code 1; any other close reason returns
                // 0, which lets Main save settings in Terminate.
                return app_presenter.CloseReason == CloseReason.StartupFailure ? 1 : 0;
            }
        }

        private static int RunServerService(ILogger logger, ExecutableInfo application_executable)
        {
            switch (_appContext.Startup.ServiceType)
            {
                case AppServiceType.Routing:
                    return RunRoutingService(logger, application_executable);
                case AppServiceType.Integration:
                    return RunIntegrationService(logger, application_executable);
                default:
                    // Main's catch turns this exception into exit code 1.
                    throw new ArgumentException($"Invalid application service type: {_appContext.Startup.ServiceType}",
                        nameof(AppContext.Startup.ServiceType));
            }
        }

        private static int RunRoutingService(ILogger logger, ExecutableInfo application_executable)
        {
            // The startup options and memory services are resolved from a scope that is disposed
            // before host.Run; if StartupUtil.Initialise fails, Terminate runs without saving and
            // the host never starts.
            using (var app_mutexes = new MutexCollection(logger))
            {
                var event_notifier_factory = new ServerEventNotifierFactory(ApplicationInstance.ApplicationInfo, logger);
                var event_notifier = event_notifier_factory.Create();

                var host_builder = CreateServerHostBuilder();

                host_builder.ConfigureServices(services =>
                {
                    services.AddCoreServices(_appContext, app_mutexes, event_notifier, LoggerFactory.Instance, logger);
                    services.AddRoutingServerServices(logger);
                });

                var host = host_builder.Build();
                using (var scope = host.Services.CreateScope())
                {
                    var service_provider = scope.ServiceProvider;

                    var server_startup_options = service_provider.GetRequiredService<RouteServiceStartupOptions>();
                    var memory_services = service_provider.GetRequiredService<IMemoryServices>();

                    if (!StartupUtil.Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber,
                            app_mutexes, _appContext, application_executable.ExeName,
                            server_startup_options, service_provider, memory_services, event_notifier, logger))
                    {
                        Terminate(false, logger);
                        return 1;
                    }
                }

                // host.Run blocks until the service stops; the exit code then comes from
                // Environment.ExitCode, and settings are saved only when it is 0.
                host.Run();
                Terminate(System.Environment.ExitCode == 0, logger);

                return System.Environment.ExitCode;
            }
        }

        private static int RunIntegrationService(ILogger logger, ExecutableInfo application_executable)
        {
            // Follows the same sequence as RunRoutingService, with integration server services and
            // IntegrationServiceStartupOptions in place of the routing ones.
            using (var app_mutexes = new MutexCollection(logger))
            {
                var event_notifier_factory = new ServerEventNotifierFactory(ApplicationInstance.ApplicationInfo, logger);
                var event_notifier = event_notifier_factory.Create();

                var host_builder = CreateServerHostBuilder();
                host_builder.ConfigureServices(services =>
                {
                    services.AddCoreServices(_appContext, app_mutexes, event_notifier, LoggerFactory.Instance, logger);
                    services.AddIntegrationServerServices(logger);
                });

                var host = host_builder.Build();
                using (var scope = host.Services.CreateScope())
                {
                    var service_provider = scope.ServiceProvider;

                    var server_startup_options = service_provider.GetRequiredService<IntegrationServiceStartupOptions>();
                    var memory_services = service_provider.GetRequiredService<IMemoryServices>();

                    if (!StartupUtil.Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber,
                            app_mutexes, _appContext, application_executable.ExeName,
                            server_startup_options, service_provider, memory_services, event_notifier, logger))
                    {
                        Terminate(false, logger);
                        return 1;
                    }
                }

                host.Run();
                Terminate(System.Environment.ExitCode == 0, logger);

                return System.Environment.ExitCode;
            }
        }

        /// <summary>
        /// Serilog is added as the logging provider for every server host, whether or not it runs
        /// as a Windows service.
        /// </summary>
        private static HostBuilder CreateServerHostBuilder()
        {
            var host_builder = new HostBuilder();

            host_builder.ConfigureLogging(logging =>
            {
                // Configure Serilog as the logging provider
                logging.AddSerilog();
            });

            // Only under the service manager are an Application event-log provider and the Windows
            // service lifetime added, both using the name from ServiceNameQueryService so that the
            // log source and the service name match.
            if (WindowsServiceHelpers.IsWindowsService())
            {
                var service_name_query_service = new ServiceNameQueryService(_appContext.Startup.ServiceType);
                var service_name = service_name_query_service.ServiceName();

                host_builder.ConfigureLogging(logging =>
                {
                    logging.AddEventLog(options =>
                    {
                        options.LogName = "Application";
                        options.SourceName = service_name;
                    });
                });

                host_builder.UseWindowsService(options =>
                {
                    options.ServiceName = service_name;
                });
            }

            return host_builder;
        }

        /// <summary>
        /// Runs the desktop app just enough to support the printing of barcodes.
        /// </summary>
        private static int RunBarcodePrintingClient(ILogger logger, ExecutableInfo application_executable)
        {
            // WinForms is set up before the mutexes and the barcode form are created.
            SetupVisualStyles();

            using (var app_mutexes = new MutexCollection(logger))
            {
                var event_notifier = new EventNotifierWithLogging(logger, new WpfMessageBoxEventNotifier());
                var diagnostics_logger = new DiagnosticsLogger(logger, _appContext.Startup.DebugMemoryUsage, _appContext.Startup.DebugGdiObjectUsage);
                var memory_services = new MemoryServices(diagnostics_logger, new MemoryOptimiser(diagnostics_logger, logger), NullMemoryPressureChecker.Instance);
                var memory_event_listener = new MemoryEventListener(memory_services, ApplicationInstance.Errors, logger);

                // No service container is built in this mode, so null startup options and a null
                // provider are passed; on failure 1 is returned and Main calls Terminate without
                // saving settings.
                if (!StartupUtil.Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber, app_mutexes, _appContext,
                        application_executable.ExeName, null, null, memory_services, event_notifier,
                        logger))
                {
                    return 1;
                }

                logger.LogInformation("Barcode Printing Mode");
                
                using (var form = new BarcodePrinting_Form(_appContext, logger))
                {
                    // If standalone setup fails the form is never shown and 1 is returned;
                    // otherwise Application.Run blocks until the form closes and 0 is returned.
                    if (form.SetupStandaloneMode())
                    {
                        System.Windows.Forms.Application.Run(form);
                        return 0;
                    }

                    return 1;
                }
            }
        }

        /// <summary>
        /// These WinForms settings apply to the whole process, and
        /// SetCompatibleTextRenderingDefault must be called before the first window is created, so
        /// both client paths call this method first.
        /// </summary>
        private static void SetupVisualStyles()
        {
            UIThreadExceptionHandler.Initialise();

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.SetHighDpiMode(System.Windows.Forms.HighDpiMode.SystemAware);
        }

        /// <summary>
        /// Saves the settings if requested, releases the concurrent licence and the lock, disposes the context and
        /// deletes the temp folders owned by this instance.
        /// </summary>
        private static void Terminate(bool save_settings, ILogger logger)
        {
            var appContext = _appContext;

            // Lookups are disposed first, whether or not settings are saved.
            appContext.Lookups?.Dispose();

            if (save_settings)
            {
                if (appContext.ConfigFile != null)
                {
                    // The debug window position is saved only when a config file exists.
                    SaveScreenLoggerSettings(appContext.ConfigFile!, logger);
                }

                // Serialise remaining setting groups prior to disposal. ConfigFile is not disposed
                // intentionally - classes in g-PCore persist past the desktop application closedown.
                if (appContext.AppConfig != null)
                {
                    // Serialise all application settings groups to config file.
                    SettingsUtil.SerialiseAndSaveAppSettings(appContext, logger);

                    // Wait for all async save tasks to be finished, otherwise we get a Center Debug msg
                    appContext.WaitForPendingSaves();
                }
            }

            // Isolated sever instances have concurrent responsibilities in addition to being admin instances and 
            // therefore do not need to release the con-current license.
            var hasConcurrentLicense = appContext.ConcurrentLicense?.HasLicense ?? false;
            // A null concurrent licence counts as not held, so no release is attempted.
            if (hasConcurrentLicense == true && ((int)appContext.Startup.Mode & 3) != 3)
            {
                appContext.ConcurrentLicense!.ReleaseLicense();
            }

            // Read before the context is disposed, so the temp-folder decision does not touch the
            // context afterwards.
            var instanceOwnsTempFolders = appContext.Startup.InstanceOwnsTempFolders;

            // The common data lock is released before the context is disposed.
            appContext.Startup?.CommonDataLock.ReleaseLock();

            appContext.Dispose();

            TestProcessor.Close();
            if (instanceOwnsTempFolders)
            {
                ExitUtil.DeleteTempFolders(logger);
            }

            // These messages are written before OILogController.Close, which is the last step.
            logger.LogInformation("Closing ApplicationInstance");

            logger.LogInformation("*Application Exited*");

            OILogController.Close();
        }

        private static void SaveScreenLoggerSettings(IConfigFile config_file, ILogger logger)
        {
            // If no "Screen" entry exists, or its logger is not a ScreenLogger, nothing is saved.
            var screenLogger = OILogController.Instance["Screen"]?.EventLogger as ScreenLogger;
            if (screenLogger != null)
            {
                // The position is stored under the DebugWindow key in the Settings section, and
                // the store is disposed when the method returns.
                using var config_store = new WindowPositionConfigStore("DebugWindow", config_file, "Settings", logger);
                screenLogger.SavePosition(config_store);
            }
        }
    }
}
