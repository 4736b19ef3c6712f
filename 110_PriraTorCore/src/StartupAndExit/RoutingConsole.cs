/*
 * Starts the executable as a console process or Windows service and returns its exit code.
 * Command-line arguments are parsed into one static application context, which then chooses
 * between maintenance, a routing service or an integration service. For a service, a generic host
 * is built, Initialise runs against services resolved from a temporary scope, the host runs until
 * it stops, and Terminate then saves settings and releases licences, locks and temp folders.
 * Initialise works in a fixed order: lock the common data folder, recover and load the config
 * file, apply licensing, take mutexes, deserialise settings, then save upgrades. The order matters
 * because each step reads state that an earlier step left in the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Environment.CommandLine;
using MediatR;
using PriraTor.Recognition.SmartZone;
using PriraTor.Kfis.Maintenance;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.History;
using PriraTor.Core.IO;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Auditing;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Routing.Tasks;
using PriraTor.Core.IntegrationServices;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Logging;
using PriraTor.Core.Extraction;
using PriraTor.Core.Settings;
using PriraTor.Core.Server;
using PriraTor.Core.Tools;
using PriraTor.Core.Server.Background;
using PriraTor.Core.Server.Notifications;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Routing;
using PriraTor.IO;
using PriraTor.Routing.Database;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.Settings;
using PriraTor.Configuration.Models;
using PriraTor.Licensing;
using PriraTor.Configuration.Validation;
using PriraTor.Environment;
using PriraTor.Environment.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Serilog;
using AppContext = PriraTor.Core.Common.AppContext;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using PriraTor.WebServices.Hosting.Routing;
using PriraTor.AuthorityServer;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    /// <summary>
    /// Every member is static, so the class is used only through Start. All state shared across
    /// startup and shutdown lives in _appContext.
    /// </summary>
    public class RoutingConsole
    {
        /// <summary>
        /// This is the single context read and written by Start, the two Run methods,
        /// CreateHostBuilder, Initialise (passed in as app_context and also read directly) and
        /// Terminate. Because it is static, it keeps its state for the life of the process.
        /// </summary>
        private static readonly AppContext _appContext = new AppContext();

        /// <summary>
        /// Returns the process exit code. It is 0 when help is requested and 1 on any argument,
        /// settings-file or initialisation failure or any exception. Otherwise it is whatever the
        /// maintenance or service runner returns. code is handed only to InitialiseSettingsFile.
        /// </summary>
        public static async Task<int> Start(string[] args, string code)
        {
            // These are declared outside the try so the finally block can read them. The flag is
            // only set at the end of argument processing, so a return before that point never
            // prints fallback errors.
            var use_fallback_logging = false;
            ILogger? fallback_logger = null;
            try
            {
                // result is never changed, so it only supplies the 0 returned when help is
                // requested.
                var result = 0;

                // HasConsole is set first, before any logging or argument handling reads the
                // context.
                _appContext.HasConsole = true;
                var application_executable = ExecutableInfo.GetCurrent();

                ApplicationInstance.SetApplicationInfo("PriraTor", application_executable);

                #region Initialise Logging

                // The logger is built before anything else that can fail, so every later step can
                // log. Its copy in fallback_logger lets the finally block report through it even
                // if a later line throws.
                var logger_factory = new ApplicationLoggerFactory(new NullEventLogPropertiesListener(), new ServerEventLoggersFactory());
                var logger = logger_factory.Create("RoutingConsole");
                fallback_logger = logger;

                // Writes the application details just registered through SetApplicationInfo into
                // the log, which is why it must come after that call.
                var application_info_logger = new ApplicationInfoLogger(ApplicationInstance.ApplicationInfo, logger);
                application_info_logger.Log();

                // Tells the context that logging is ready and supplies the server defaults for
                // authority server client options.
                _appContext.OnLoggingInitialised(logger, AuthorityServerClientFactoryOptionsDefaults.ForServer());

                #endregion

                // Wraps a null notifier with logging, so warnings raised during argument and
                // settings processing reach the log rather than any user-facing channel.
                var event_notifier = new EventNotifierWithLogging(logger, new NullEventNotifier());
                #region Process Command Line Arguments

                // All argument groups below register against this one parser before Parse runs, so
                // a single Parse call fills every group. The second argument to
                // ConsoleArgumentsBase is the option prefix.
                var parser = new ArgumentParser("General Options", false, logger);
                var standardArguments = new ConsoleArgumentsBase(parser, "-");

                var consoleArguments = new CommandLineOnlyArguments(parser, event_notifier);

                var serverConsoleArguments = new ServerConsoleArguments(parser);
                var serverCommandLineOnlyArguments = new ServerCommandLineOnlyArguments(parser);
                // The mapper reads the server-only arguments and writes the execution mode and
                // service type into the shared context.
                var argumentMapper = new ServerCommandLineArgumentMapper(serverCommandLineOnlyArguments, _appContext, logger);
                var miscArguments = new SharedArguments(parser);

                // The checks short-circuit in order: parse, standard actions, console-only
                // arguments, then shared arguments. The first one that fails returns 1, and the
                // later ones are not run.
                if (!parser.Parse(args).Succeeded
                    || !standardArguments.ApplyActions()
                    || !consoleArguments.Apply()
                    || !StartupCommon.ProcessSharedCommandLineArguments(miscArguments, _appContext, logger))
                {
                    return 1;
                }

                // When help is requested, Start returns 0 straight after argument handling, with
                // no settings, licence or host work done.
                if (standardArguments.HelpArgument.Provided)
                {
                    return result;
                }

                // When any server argument is given, the mapper decides mode and service type.
                // RunOnce is honoured there only if the result is server mode with the routing
                // service. When none is given, the else branch forces routing in server mode and
                // honours RunOnce unconditionally.
                if (argumentMapper.AnyArgumentProvided())
                {
                    if (!argumentMapper.MapArguments())
                    {
                        return 1;
                    }
                    
                    if (_appContext.Startup.Mode == ExecutionMode.Server && _appContext.Startup.ServiceType == AppServiceType.Routing)
                    {
                        _appContext.Startup.RunRoutingOnceOnly = serverConsoleArguments.RunOnce.Provided;
                    }
                }
                else
                {
                    // No args: default to the routing service in server mode
                    _appContext.Startup.ServiceType = AppServiceType.Routing;
                    _appContext.Startup.Mode = ExecutionMode.Server;
                    _appContext.Startup.RunRoutingOnceOnly = serverConsoleArguments.RunOnce.Provided;
                }

                // The spawn-worker option is read positionally as Values[0] to Values[3]:
                // coordinator port, worker port, coordinator process id, and the name of the ready
                // event wait handle. Each numeric value that does not parse becomes 0. For
                // example, values "5000", "x", "42", "ready" give CoordinatorPort 5000, WorkerPort
                // 0 and CoordinatorProcessId 42. CreateHostBuilder later passes these to the gRPC
                // worker listener.
                var spawn_worker_arg = serverConsoleArguments.SpawnWorker;
                if (spawn_worker_arg.Provided)
                {
                    _appContext.Startup.SpawnWorkerOptions.SpawnWorker = true;
                    if (!Int32.TryParse(spawn_worker_arg.Values[0], out int coordinator_port))
                    {
                        coordinator_port = 0;
                    }

                    if (!Int32.TryParse(spawn_worker_arg.Values[1], out int worker_port))
                    {
                        worker_port = 0;
                    }

                    if (!Int32.TryParse(spawn_worker_arg.Values[2], out int coordinator_process_id))
                    {
                        coordinator_process_id = 0;
                    }

                    _appContext.Startup.SpawnWorkerOptions.CoordinatorPort = coordinator_port;
                    _appContext.Startup.SpawnWorkerOptions.WorkerPort = worker_port;
                    _appContext.Startup.SpawnWorkerOptions.CoordinatorProcessId = coordinator_process_id;
                    _appContext.Startup.SpawnWorkerOptions.ReadyEventWaitHandleName = spawn_worker_arg.Values[3];
                }

                // Taken from the parsed console arguments. From here on, the finally block prints
                // the initial error list whenever this flag is set.
                use_fallback_logging = consoleArguments.FallbackLog.Provided;
                #endregion

                // The server application name comes from the service type, so this must follow the
                // argument mapping that fixes ServiceType. Dialogs are suppressed for everything
                // that runs afterwards.
                ApplicationInstance.RunningAsServiceOrConsole = true;
                var servicename_query = new ServiceNameQueryService(_appContext.Startup.ServiceType);
                ApplicationInstance.SetServerApplicationName(servicename_query.BaseServiceName());
                ApplicationInstance.SuppressDialogs = true;

                #region Load Config

                // Any failure to set up the settings file ends startup with exit code 1. The code
                // parameter is cleared straight after this call.
                if (!StartupCommon.InitialiseSettingsFile(code, application_executable.ExePath, ApplicationInstance.ApplicationInfo.InstanceNumber, event_notifier, logger)) { return 1; }
                code = null;
                // Log targets are reset to Default here. In Initialise's logging switch, Default
                // is the one case that leaves DebugToFile and DebugToScreen as they already are.
                _appContext.LogTargets = LogTargets.Default;

                #region Initialize APP

                // General application initialisation runs with null log-info and null startup
                // validators. Failure returns 1 before any maintenance, licence or service work
                // starts.
                var initialisation = new ApplicationStartup(application_executable.ExePath, _appContext, event_notifier, new NullApplyLogApplicationInfo(), new NullStartupContextValidator(), logger);
                if (!initialisation.InitialiseApplication())
                {
                    return 1;
                }

                #endregion

                #endregion

                #region Process Servers

                // Maintenance mode returns the maintenance exit code before any licence load or
                // host construction. The elevated-process condition is built from the Elevating
                // flag and the executable path.
                if (_appContext.Startup.Mode == ExecutionMode.Maintenance)
                {
                    var maintenance = new ServerMaintenance(_appContext,
                                                            new ElevatedProcessCondition(consoleArguments.Elevating.Provided, application_executable.ExePath),
                                                            new NullEnabledLogs(),
                                                            new ServiceNameQueryService(_appContext.Startup.ServiceType),
                                                            application_executable.ExePath,
                                                            _appContext.Startup.ServiceDescription,
                                                            logger);

                    return maintenance.Execute(serverCommandLineOnlyArguments);
                }

                // This first licence load reads the licence file in the common data folder, with
                // no server or admin profile, and applies it to the context. Initialise loads a
                // licence again once the config file is read, possibly from a licence server, and
                // that result is applied over this one.
                var license_load_result = LicenseUtil.LoadLicense(PathUtil.Combine(_appContext.CommonDataFolder, "PriraTor.lic"),
                                                                    ApplicationInstance.ApplicationFolders.ApplicationPath, 
                                                                    ApplicationInstance.ApplicationInfo.ApplicationName,
                                                                    application_executable.ExePath,
                                                                    ApplicationInstance.ApplicationInfo.InstanceNumber,
                                                                    string.Empty,
                                                                    string.Empty,
                                                                    logger);

                _appContext.License.ApplyLicenseLoadResult(license_load_result);

                // The service runs as a Windows service only when the Service argument is given,
                // the process is really hosted by the service control manager, and it is not a
                // spawned worker. A spawned worker therefore always takes the non-service branch
                // in CreateHostBuilder, which is where its gRPC listener is registered.
                var is_windows_service = serverCommandLineOnlyArguments.Service.Provided && WindowsServiceHelpers.IsWindowsService()
                                            && !_appContext.Startup.SpawnWorkerOptions.SpawnWorker;

                // Any other service type throws ArgumentException, which the catch below turns
                // into exit code 1.
                var run_result = _appContext.Startup.ServiceType switch
                {
                    AppServiceType.Routing => await RunRoutingService(application_executable, is_windows_service, logger),
                    AppServiceType.Integration => await RunIntegrationService(application_executable, is_windows_service, logger),
                    _ => throw new ArgumentException($"Invalid application service type: {_appContext.Startup.ServiceType}", "ServiceType")
                };

                return run_result;

                #endregion
            }
            catch (Exception ex)
            {
                // Writes straight to the console because this can be reached before the logger
                // exists.
                Console.WriteLine($"Fatal error during application start: {ex.Message}\n\tStack trace: {ex.StackTrace}");
                return 1;
            }
            finally
            {
                // Runs on every exit path, including the early returns of 1, once the fallback
                // flag has been set.
                if (use_fallback_logging)
                {
                    DisplayFallbackErrors(fallback_logger);
                }
            }
        }

        /// <summary>
        /// Builds the host with routing services, runs Initialise using services from a short-lived
        /// scope, then runs the host and calls Terminate. The mutex collection is disposed only
        /// when this method returns, after Terminate, so the mutexes taken in Initialise are held
        /// for the whole run. Returns 1 if initialisation fails; otherwise it returns
        /// Environment.ExitCode as left by the host.
        /// </summary>
        private static async Task<int> RunRoutingService(ExecutableInfo application_executable, bool is_windows_service, ILogger logger)
        {
            using var app_mutexes = new MutexCollection(logger);
            // From here on, the server event notifier replaces the one Start used, and this same
            // instance is registered in the container and passed to Initialise.
            var res_notifier_factory = new ServerEventNotifierFactory(ApplicationInstance.ApplicationInfo, logger);
            var event_notifier = res_notifier_factory.Create();

            var host_builder = CreateHostBuilder(logger, is_windows_service);
            // This callback runs during Build. It shares the same mutex collection and notifier
            // with Initialise, so services in the container see the mutexes Initialise adds.
            host_builder.ConfigureServices(services =>
            {
                services.AddCoreServices(_appContext, app_mutexes, event_notifier, PriraTor.Core.Logging.LoggerFactory.Instance, logger);
                services.AddRoutingServerServices(logger);
            });

            var host = host_builder.Build();

            // The scope is disposed before RunAsync, so scoped instances resolved only for
            // initialisation are released before the host starts.
            using (var service_scope = host.Services.CreateScope())
            {
                var service_options = service_scope.ServiceProvider.GetRequiredService<RouteServiceStartupOptions>();
                var memory_services = service_scope.ServiceProvider.GetRequiredService<IMemoryServices>();
                // On failure, Terminate is called with false, so the settings that may be only
                // partly loaded are not saved back.
                if (!Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber, app_mutexes, _appContext, application_executable.ExePath, service_options, event_notifier, memory_services, logger))
                {
                    Terminate(false, logger);
                    return 1;
                }
            }

            // Returns only when the host shuts down, whether stopped as a service, by console
            // signal or by an internal stop.
            await host.RunAsync();

            // Settings are saved only when the process exit code is still 0. Otherwise Terminate
            // just releases resources.
            Terminate(System.Environment.ExitCode == 0, logger);
            return System.Environment.ExitCode;
        }

        /// <summary>
        /// Follows the same sequence as RunRoutingService, but registers integration services and
        /// resolves IntegrationServiceStartupOptions. Initialise sees both option types through
        /// IServiceStartupOptions.
        /// </summary>
        private static async Task<int> RunIntegrationService(ExecutableInfo application_executable, bool is_windows_service, ILogger logger)
        {
            using var app_mutexes = new MutexCollection(logger);
            var res_notifier_factory = new ServerEventNotifierFactory(ApplicationInstance.ApplicationInfo, logger);
            var event_notifier = res_notifier_factory.Create();

            var host_builder = CreateHostBuilder(logger, is_windows_service);
            host_builder.ConfigureServices(services =>
            {
                services.AddCoreServices(_appContext, app_mutexes, event_notifier, PriraTor.Core.Logging.LoggerFactory.Instance, logger);
                services.AddIntegrationServerServices(logger);
            });

            var host = host_builder.Build();

            using (var service_scope = host.Services.CreateScope())
            {
                var service_options = service_scope.ServiceProvider.GetRequiredService<IntegrationServiceStartupOptions>();
                var memory_services = service_scope.ServiceProvider.GetRequiredService<IMemoryServices>();
                if (!Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber, app_mutexes, _appContext, application_executable.ExePath, service_options, event_notifier, memory_services, logger))
                {
                    Terminate(false, logger);
                    return 1;
                }
            }
            await host.RunAsync();

            Terminate(System.Environment.ExitCode == 0, logger);
            return System.Environment.ExitCode;
        }

        /// <summary>
        /// Serilog is always added as a logging provider. In Windows service mode the builder also
        /// logs to the Windows Application event log, using the service name as the source, and
        /// enables the Windows service lifetime. Otherwise the only addition is the gRPC worker
        /// listener, and only for a spawned worker.
        /// </summary>
        private static HostBuilder CreateHostBuilder(ILogger logger, bool is_windows_service)
        {
            var builder = new HostBuilder();

            builder.ConfigureLogging(logging =>
            {
                logging.AddSerilog();
            });

            if (is_windows_service)
            {
                // The service name comes from the service type chosen in Start, so the event log
                // source matches the registered service.
                var service_name_query = new ServiceNameQueryService(_appContext.Startup.ServiceType);
                var service_name = service_name_query.ServiceName();

                builder.ConfigureLogging(logging =>
                {
                    logging.AddEventLog(options =>
                    {
                        options.LogName = "Application";
                        options.SourceName = service_name;
                    });
                })
                .UseWindowsService(options =>
                {
                    options.ServiceName = service_name;
                });
            }
            else
            {
                builder.ConfigureServices(services =>
                {
                    // This callback runs at Build time and reads the spawn-worker options Start
                    // stored in the shared context. A plain console run with no spawn-worker
                    // option registers nothing here.
                    if (_appContext.Startup.SpawnWorkerOptions.SpawnWorker)
                    {
                        logger.LogInformation("Registering GRPC worker service");
                        // The listener options are built from the four values parsed in Start. Any
                        // value that failed to parse arrives here as 0.
                        services.AddSingleton(new GrpcWorkerListenerOptions(_appContext.Startup.SpawnWorkerOptions.CoordinatorPort, _appContext.Startup.SpawnWorkerOptions.WorkerPort, 
                                                                                    _appContext.Startup.SpawnWorkerOptions.CoordinatorProcessId, _appContext.Startup.SpawnWorkerOptions.ReadyEventWaitHandleName));
                        services.AddHostedService<GrpcWorkerListener>();
                    }
                });
            }

            return builder;
        }


        /// <summary>
        /// Initialise application instance
        /// </summary>
        /// <param name="instance">Instance number of current exe</param>
        /// <param name="app_context">Application context.</param>
        /// <returns>True if initialised OK</returns>
        internal static bool Initialise(int instance, 
                                        MutexCollection mutexes, 
                                        AppContext app_context,
                                        string exe_name,
                                        IServiceStartupOptions service_options, 
                                        IEventNotifier event_notifier, 
                                        IMemoryServices memory_services,
                                        ILogger logger)
        {
            // Everything below, including the settings load after the #region markers, sits inside
            // this try. Any exception is logged, and false is returned so the caller terminates
            // without saving. Each failing check below warns through event_notifier where it has a
            // message and returns false.
            try
            {
                // The console logger is enabled only for an interactive session with DebugToScreen
                // set. The flag is read here, before the log-target switch near the end of this
                // method can change it.
                if (app_context.Startup.DebugToScreen && System.Environment.UserInteractive)
                {
                    OILogController.SetLoggerEnabled("Console", true);
                }

                // read_only starts false. It becomes true when the common data lock is not
                // obtained, and goes back to false when dual routing mode takes over.
                var read_only = false;
                if (!StartupCommon.ValidateCommonDataFolder(app_context.CommonDataFolder, read_only, event_notifier, logger))
                {
                    return false;
                }

                // A spawned worker gets 10 lock attempts and any other process gets 40. The result
                // only matters here for client and barcode-printing modes.
                var lock_retries = app_context.Startup.SpawnWorkerOptions.SpawnWorker ? 10 : 40;
                var attempted_lock = StartupCommon.AttemptToLockCommonDataWithRetries(app_context, lock_retries, logger);

                // Client and barcode-printing modes stop as soon as the lock is refused. Other
                // modes go on, with read_only set in the else branch below. The client mutex is
                // created only so its name can be checked: if it already exists, another instance
                // is running; otherwise the lock is held by something else and the lock warning is
                // shown.
                if (!attempted_lock && app_context.Startup.Mode is ExecutionMode.Client or ExecutionMode.BarcodePrinting)
                {
                    using (var mutex_for_logging_only = new PriraTorMutexFactory(app_context, ApplicationInstance.ApplicationInfo).CreateClientMutex())
                    {
                        var mutex_query = new PriraTorMutexQuery(logger);
                        if (mutex_query.Exists(mutex_for_logging_only.Name))
                        {
                            event_notifier.NotifyWarning(new NotificationEvent($"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as it is already running on this computer.",
                                ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                        }
                        else
                        {
                            StartupCommon.ShowFailedLockWarning(app_context.Startup.CommonDataLock, app_context.CommonDataFolder, event_notifier);
                        }

                        return false;
                    }
                }

                // Only the process holding the common data lock enables file logging, clears the
                // instance temp folder, creates the application folders and fetches config
                // profiles.
                if (app_context.Startup.CommonDataLock.Locked)
                {
                    if (app_context.Startup.DebugToFile)
                    {
                        OILogController.SetLoggerEnabled("File", true);
                    }

                    try
                    {
                        // A failure clearing the temp folder aborts startup with a warning that
                        // names the folder and the error.
                        StartupCommon.ClearInstanceTempFolder(app_context.Startup, logger);
                    }
                    catch (Exception ex)
                    {
                        event_notifier.NotifyWarning(new NotificationEvent($"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} due to a failure clearing the temp folder '{ApplicationInstance.TempFolder}'\nError is '{ex.Message}'",
                                                                 ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                        return false;
                    }

                    if (!StartupCommon.CreateApplicationFolders(app_context, event_notifier, logger))
                    {
                        return false;
                    }

                    // Profiles are fetched only when a profile server URL is set. If
                    // UpdateWorkstation returns false, the success flags stay unset and startup
                    // still continues.
                    if (!string.IsNullOrWhiteSpace(app_context.Startup.ConfigProfileServerUrl))
                    {
                        var config_profiles = app_context.Startup.ConfigProfiles.ToArray();
                        var server_options = new PriraTor.AuthorityServer.AuthorityServerEndpointOptions(app_context.Startup.ConfigProfileServerUrl,
                                                                                                        app_context.Startup.ConfigProfileServerTenantId,
                                                                                                        app_context.Startup.ConfigProfileServerApiKey);

                        var config_profile_manager = new ConfigProfileManager(app_context.CommonDataFolder, server_options, 
                                                                              app_context.Startup.ConfigProfilePath, app_context.Startup.AddMachineNameToProfiles,
                                                                              config_profiles, logger);

                        // This will only succeed if we have successfully obtained a new config profile
                        if (config_profile_manager.UpdateWorkstation())
                        {
                            app_context.Startup.ConfigProfileSuccess = true;
                            app_context.Startup.ConfigProfilesApplied = config_profile_manager.ProfilesApplied;
                        }
                    }
                }
                else
                {
                    read_only = true;
                }


                // This path is the main config file in the common data folder. It may later be
                // redirected to a per-service cache file in dual routing mode.
                string config_file_path = PathUtil.Combine(app_context.CommonDataFolder, "PriraTor.cfg");

                #region Copy Templates / Default Config

                // Only the lock holder seeds settings. The template folder is copied only if it is
                // named, exists and no config file is present yet. If there is still no config
                // file after that, Default.cfg from the application folder is copied in. For
                // example, a template folder without a config file still leads to the Default.cfg
                // copy.
                if (app_context.Startup.CommonDataLock.Locked)
                {
                    if (!string.IsNullOrEmpty(app_context.Startup.SettingsTemplateFolder) && !System.IO.File.Exists(config_file_path) && System.IO.Directory.Exists(app_context.Startup.SettingsTemplateFolder))
                    {
                        logger.LogWarning("Creating initial settings from template folder '" + app_context.Startup.SettingsTemplateFolder + "'");
                        FileSystemUtil.CopyFolder(app_context.Startup.SettingsTemplateFolder, app_context.CommonDataFolder, logger);
                    }

                    if (!System.IO.File.Exists(config_file_path))
                    {
                        var default_config = PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "Default.cfg");

                        if (System.IO.File.Exists(default_config))
                        {
                            logger.LogInformation("Initialising settings from default template '" + default_config + "'");
                            System.IO.File.Copy(default_config, config_file_path);
                        }
                    }
                }

                #endregion

                // A fresh config object is created for each call, writable only if the lock was
                // obtained.
                app_context.ConfigFile = new RobustIniConfig(logger);
                app_context.ConfigFile.ReadOnly = read_only;

                #region Check for restore backup and save config files

                // These checks recover from an interrupted save. A transient save file with the
                // config present warns and keeps the config. A transient save with only a backup
                // restores the backup and deletes it. A transient save with neither aborts
                // startup. With no transient save, a backup plus a missing config also restores
                // the backup.
                var transient_save_path = RobustIniConfig.TransientSavePath(config_file_path);
                var transient_backup_path = RobustIniConfig.TransientBackupPath(config_file_path);
                
                if (System.IO.File.Exists(transient_save_path))
                {
                    var basic_error = $"It looks like {ApplicationInstance.ApplicationInfo.ApplicationName} was forced to shutdown which may have resulted in the loss of some settings.\n\nPartially saved config '{transient_save_path}' found.";
                    if (System.IO.File.Exists(config_file_path))
                    {
                        event_notifier.NotifyWarning(new NotificationEvent(basic_error + ".\n\nUsing config previous save from '" + config_file_path + "'", ApplicationInstance.ApplicationInfo.ApplicationName));
                    }
                    else if (System.IO.File.Exists(transient_backup_path))
                    {
                        event_notifier.NotifyWarning(new NotificationEvent(basic_error + ".\n\nRestoring config previous save from '" + transient_backup_path + "'", ApplicationInstance.ApplicationInfo.ApplicationName));
                        System.IO.File.Copy(transient_backup_path, config_file_path, true);
                        System.IO.File.Delete(transient_backup_path);
                    }
                    else
                    {
                        event_notifier.NotifyWarning(new NotificationEvent(basic_error + ".\n\nUnable to restore config as backup '" + transient_backup_path + "' is missing. Application will now exit.", ApplicationInstance.ApplicationInfo.ApplicationName));
                        return false;
                    }
                }
                else if (System.IO.File.Exists(transient_backup_path) && !System.IO.File.Exists(config_file_path))
                {
                    var basic_error = $"It looks like {ApplicationInstance.ApplicationInfo.ApplicationName} was forced to shutdown which may have resulted in the loss of some settings.\n\nBackup config '{transient_backup_path}' found and config '{config_file_path}' was not found.";
                    event_notifier.NotifyWarning(new NotificationEvent(basic_error + ".\n\nRestoring config previous save from '" + transient_backup_path + "'", ApplicationInstance.ApplicationInfo.ApplicationName));
                    System.IO.File.Copy(transient_backup_path, config_file_path, true);
                    System.IO.File.Delete(transient_backup_path);
                }

                #endregion

                // A config file of zero bytes is treated the same as a missing one. Only its path
                // is recorded, and CreatedConfig is set so the save step later writes a new file
                // there.
                if (System.IO.File.Exists(config_file_path) && FileSystemUtil.SafeGetFileSize(config_file_path, logger) > 0)
                {
                    logger.LogInformation("Caching settings");
                    app_context.Startup.CreatedConfig = false;
                    app_context.ConfigFile.Load(config_file_path);
                }
                else
                {
                    logger.LogInformation("Initialising new config file");
                    app_context.ConfigFile.FilePath = config_file_path;
                    app_context.Startup.CreatedConfig = true;
                }

                #region Reconcile license server settings

                logger.LogInformation("Checking server settings");
                // Load settings from file
                var new_server_settings_reader = new ApplicationConfigurationSimplifiedReader(app_context.ConfigFile);

                // The concurrent licence endpoint is taken from the config just loaded, so this
                // must follow the Load above.
                app_context.ConcurrentLicense.TrySetLicenseServerUri(new_server_settings_reader.ReadLicenseServerUrl(),
                                    new_server_settings_reader.ReadLicenseServerTenantId(),
                                    new_server_settings_reader.ReadLicenseServerApiKey());

                // A licence server is used only when the settings ask for it and the endpoint read
                // just above is fully configured. Otherwise the local PriraTor.lic in the common
                // data folder is loaded.
                var use_server_license = new_server_settings_reader.ReadLicensingUsingServer() && app_context.ConcurrentLicense.ServerEndpoint.IsConfigured();
                var license_path = string.Empty;

                var license_server = string.Empty;
                var admin_profile = string.Empty;
                PriraTor.Core.AuthorityServer.ConcurrentLicense.AcquireConcurrentLicenseResult? license_result = null;
                if (use_server_license)
                {
                    // Acquire may fill license_server through ref. Its Value becomes
                    // admin_profile, which later names the throughput counter. If no server name
                    // comes back, the endpoint's host name is used.
                    license_result = app_context.ConcurrentLicense.Acquire(ref license_server);
                    admin_profile = license_result.Value;

                    if (string.IsNullOrEmpty(license_server))
                    {
                        license_server = app_context.ConcurrentLicense.ServerEndpoint!.BaseAddress.Host;
                    }
                }
                else
                {
                    license_path = PathUtil.Combine(app_context.CommonDataFolder, "PriraTor.lic");
                }

                // A load result carried by the server acquisition is used as is. Otherwise the
                // licence is loaded from the file path, and that path is empty if the server route
                // produced no load result.
                var license_load = license_result?.LoadLicenseResult ?? LicenseUtil.LoadLicense(license_path,
                                                                                                    ApplicationInstance.ApplicationFolders.ApplicationPath,
                                                                                                    ApplicationInstance.ApplicationInfo.ApplicationName,
                                                                                                    exe_name,
                                                                                                    instance,
                                                                                                    license_server,
                                                                                                    admin_profile,
                                                                                                    logger);

                app_context.License.ApplyLicenseLoadResult(license_load);

                var authority_server_options = new PriraTor.AuthorityServer.AuthorityServerEndpointOptions(
                                new_server_settings_reader.ReadAuthorityServerUrl(),
                                new_server_settings_reader.ReadAuthorityServerTenantId(),
                                new_server_settings_reader.ReadAuthorityServerApiKey());
                // The authority server setup depends on whether the licence is concurrent, on
                // quota mode and on the concurrent endpoint, so it must follow
                // ApplyLicenseLoadResult.
                app_context.AuthorityServer.SetAuthorityServerUrl(authority_server_options, app_context.License.IsConcurrent,
                                                                  app_context.License.ThroughputQuotaMode,
                                                                  app_context.ConcurrentLicense.ServerEndpoint);

                // An invalid concurrent licence returns false here with no warning of its own. A
                // valid one starts the licence heartbeat before any quota work is done.
                if (app_context.License.IsConcurrent)
                {
                    if (!app_context.License.IsValid)
                    {
                        return false;
                    }

                    app_context.ConcurrentLicense.StartHeartbeat(app_context.License);
                    if (app_context.License.ThroughputQuotaMode)
                    {
                        logger.LogInformation("Running in throughput quota mode");

                        // Quota mode needs a configured authority server endpoint, or startup
                        // aborts with a warning. The counter starts at 0, with the licence's
                        // quota, page mode and expiry, and the name is derived from admin_profile.
                        app_context.Throughput.ThroughputMode = true;
                        app_context.Throughput.ServerEndpoint = app_context.AuthorityServer.ServerEndpoint;
                        var server_endpoint = app_context.Throughput.ServerEndpoint;
                        if (server_endpoint is not null && server_endpoint.IsConfigured())
                        {
                            app_context.Throughput.PageMode = app_context.License.ThroughputQuotaPageMode;
                            app_context.Throughput.CounterName = app_context.Throughput.GetCounterName(admin_profile);
                            app_context.Throughput.Quota = app_context.License.ThroughputQuota;
                            app_context.Throughput.CurrentCount = 0;
                            app_context.Throughput.Expires = app_context.License.ExpiryDate;
                            if (app_context.Throughput.UpdateCounterStatus())
                            {
                                // Throughput quota is checked after configs are loaded and prior to starting services.
                            }
                        }
                        else
                        {
                            event_notifier.NotifyWarning(new NotificationEvent("Could not contact PriraTor Authority Server to validate the quota. Please contact your administrator.", "Fatal: could not contact server"));
                            return false;
                        }
                    }
                }

                #endregion

                // Reports licensing problems through the notifier. A failed report stops startup
                // in every mode except client and barcode printing.
                var logInvalidLicenseCommand = new LogInvalidLicense(license_path, logger);

                var licensingIssues = new LicensingIssues(app_context,
                                        license_path, ApplicationInstance.ApplicationInfo, event_notifier,
                                        logInvalidLicenseCommand, logger);

                var licensing_result = licensingIssues.Report();

                if (app_context.Startup.Mode is not ExecutionMode.Client and not ExecutionMode.BarcodePrinting && !licensing_result)
                {
                    // Reporting is completed in LicensingIssues.Report above.
                    return false;
                }

                #region Write Out Settings

                // Is Using dual routing mode?
                var use_dual_routing_mode = new_server_settings_reader.ReadUseDualRoutingMode();

                if (!use_dual_routing_mode && service_options.ForceCachedConfig)
                {
                    logger.LogInformation("Forcing start using cached copy of configuration");
                    use_dual_routing_mode = true;
                }

                // Mutexes are taken when in dual routing mode or holding the lock. A read-only
                // process that is not in dual routing mode skips them and is stopped further down.
                if (use_dual_routing_mode || app_context.Startup.CommonDataLock.Locked)
                {
                    var factory = new PriraTorMutexFactory(app_context, ApplicationInstance.ApplicationInfo);
                    mutexes.AddRange(factory.Create(service_options.ApplicationName, false, use_dual_routing_mode));

                    // This reads the static _appContext rather than app_context; both callers in
                    // this file pass that same object. A spawned worker in server mode gets the
                    // retrying acquisition, and every other process gets a single attempt.
                    var mutexes_acquired = _appContext.Startup.Mode == ExecutionMode.Server && _appContext.Startup.SpawnWorkerOptions.SpawnWorker ? 
                                            mutexes.AcquireAllAllowingRetries(2500, 3000) : mutexes.AcquireAll(2500);
                    if (!mutexes_acquired)
                    {
                        event_notifier.NotifyWarning(new NotificationEvent($"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as it is already running on this computer.",
                            ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                        return false;
                    }
                }

                // In dual routing mode the shared common data lock is released so other processes
                // can use the folder. The service-level lock is then checked, and the config path
                // is switched to the per-service cache file named by the service options. The
                // config is made writable, so later saves go to that cache file rather than the
                // shared config.
                if (use_dual_routing_mode)
                {
                    if (app_context.Startup.CommonDataLock.Locked)
                    {
                        app_context.Startup.CommonDataLock.ReleaseLock();
                    }

                    // Probably unnecessary, but this must be called after we've acquired the mutex for this service
                    if (!service_options.IsLockAcquirable())
                    {
                        event_notifier.NotifyWarning(new NotificationEvent($"Unable to start {service_options.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as this service is already running from another process on this computer.",
                                            ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                        return false;
                    }

                    config_file_path = PathUtil.Combine(app_context.CommonDataFolder, service_options.CacheConfigName);

                    app_context.ConfigFile.FilePath = config_file_path;
                    logger.LogInformation("Detected dual routing mode, copying config to '" + config_file_path + "'");

                    app_context.ConfigFile.ReadOnly = false;

                    read_only = false;

                    if (app_context.Startup.DebugToFile)
                    {
                        OILogController.SetLoggerEnabled("File", true);
                    }

                    try
                    {
                        // The temp folder is cleared here as well because a read-only process
                        // skipped the earlier clearing step.
                        StartupCommon.ClearInstanceTempFolder(app_context.Startup, logger);
                    }
                    catch (Exception ex)
                    {
                        event_notifier.NotifyWarning(new NotificationEvent($"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} due to a failure clearing the temp folder '{ApplicationInstance.TempFolder}'\nError is '{ex.Message}'",
                                                                     ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                        return false;
                    }
                }
                else if (!app_context.Startup.CommonDataLock.Locked)
                {
                    event_notifier.NotifyWarning(new NotificationEvent($"The common data folder '{app_context.CommonDataFolder}' is currently locked by '{app_context.Startup.CommonDataLock.FileContents}'.", "Unable to lock common data folder"));
                    return false;
                }

                // A backup is made only by a lock holder whose config already existed. In dual
                // routing mode the lock was released just above, so no backup is made there.
                if (app_context.Startup.CommonDataLock.Locked && !app_context.Startup.CreatedConfig)
                {
                    StartupCommon.BackupSettingsPostPatch(app_context, logger);
                }

                #endregion

            logger.LogInformation("Starting settings items load");

            #region Load Settings


            // The build version is read from the raw ini before deserialising, with -1 when the
            // key is absent. The save step compares it with the deserialised Meta.BuildVersion:
            // raw -1 against deserialised 5, for example, counts as an upgrade and the file is
            // saved.
            app_context.AppConfig = new ApplicationConfiguration();

            var original_build_version = app_context.ConfigFile.GetSetting("Settings", "BuildVersion", -1);
            var ini = new PriraTor.Settings.Serialisers.IniSerialisers.IniSerialiser(app_context.ConfigFile, logger);
            var app_settings_result = ini.Deserialise(app_context.AppConfig);
            // The extensions flag is set only by the presence of the customisations text file in
            // the application folder.
            app_context.AppConfig.UseRalroTroExtensions =
                System.IO.File.Exists(PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath,
                    "Ralrotro_Customisations.txt"));

            if (app_settings_result.Succeeded)
            {
                logger.LogInformation("Finished settings load");
                // A config from a newer build is refused only when its application version is
                // newer by major or minor number. For example, file 7.3 against application 7.2
                // aborts, while file 7.2.9 against application 7.2.1 loads. A newer serialiser
                // version is only written to the settings log.
                if (app_context.AppConfig.Meta.BuildVersion >
                    PrimaryMetaSettings.CurrentBuildVersion)
                {
                    logger.LogInformation($"Loading config with newer build version of {app_context.AppConfig.Meta.BuildVersion} - application build version is {PrimaryMetaSettings.CurrentBuildVersion}");

                    var this_version = ApplicationInstance.ApplicationInfo.Version;

                    if (Version.TryParse(app_context.AppConfig.ApplicationVersion, out Version? file_version) && file_version is not null)
                    {
                        if (file_version.Major > this_version.Major || (file_version.Major == this_version.Major && file_version.Minor > this_version.Minor))
                        {
                            event_notifier.NotifyWarning(new NotificationEvent($"Unable to load newer configuration file '{app_context.ConfigFile.FilePath}'. This file has been saved with the newer version {file_version.Major}.{file_version.Minor} of {ApplicationInstance.ApplicationInfo.ProductName} which may not be compatible with the current version {this_version.Major}.{this_version.Minor}",
                                                      "Failed to Import Configuration File - " + ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                            return false;
                        }
                    }

                    if (Version.TryParse(app_context.AppConfig.SerialiserVersion, out Version? serialiser_version) &&
                        serialiser_version > IniSerialiser.Version)
                    {
                        SettingsUtil.WriteToSettingsLog(app_context.Startup.LogFilePath,
                                                        app_context.CommonDataFolder,
                                                        $"The selected configuration file '{app_context.ConfigFile.FilePath}' was saved with the newer version {file_version.Major}.{file_version.Minor} " +
                                                        $"(Build: {file_version.Build}.{file_version.Revision}) of {ApplicationInstance.ApplicationInfo.ProductName} which may not be compatible with the current version " +
                                                        $"{this_version.Major}.{this_version.Minor} (Build: {this_version.Build}.{this_version.Revision})", logger);
                    }
                }

                // Validation failure, like a failed deserialise below, is only logged as a
                // warning. Startup continues either way.
                if (SettingsValidator.ValidateFullConfig(app_context.AppConfig, true))
                {
                    logger.LogInformation("Finished settings validation");
                }
                else
                {
                    logger.LogWarning("Settings validation failed");
                }
            }
            else
            {
                logger.LogWarning("Settings failed to load - " + string.Join(",", app_settings_result.ErrorMessages));
            }

            // The audit database provider is chosen only now, because the choice reads the
            // settings just loaded.
            app_context.AuditDatabaseWriter.UpdateProvider(SelectAuditDatabase.ProviderFrom(app_context, logger));

            #endregion

            // When a concurrent licence is in throughput quota mode and the quota check fails,
            // startup stops with a warning.
            if (app_context.License.IsConcurrent 
                && app_context.License.ThroughputQuotaMode 
                && !app_context.Throughput.Check(app_context, event_notifier))
            {
                event_notifier.NotifyWarning(new NotificationEvent("Shutting down because throughput quota has been exceeded or failed to read throughput quota", ApplicationInstance.ApplicationInfo.ApplicationName));
                return false;
            }

            // The context is initialised with not-supported factories for desktop sign-in and
            // WebView2, plus the notifier used throughout this method.
            app_context.Initialise(new NotSupportedDesktopSignInHandlerFactory(),
                                   new NotSupportedWebView2EnvironmentFactory(),
                                   event_notifier); 

            SpellChecker.Instance.DictionaryFolderPath = AppFolderPaths.Dictionaries(app_context);

            #region Save Config File

            // Saving is limited to server, client and barcode-printing modes, and the upload-task
            // tool, and only when the config is writable. Missing UIDs are filled in first. A
            // newly created config is always saved; an existing one is saved only if UIDs were
            // added or the build version rose.
            if (app_context.Startup.Mode is ExecutionMode.Server or ExecutionMode.Client or ExecutionMode.BarcodePrinting
                    || (app_context.Startup.Mode == ExecutionMode.Tools && app_context.Startup.Tools.Action == ToolActions.UploadTask))
            {
                if (!read_only)
                {
                    SettingsUtil.PopulateMissingUids(app_context.AppConfig, new NullItemProgressFactory(logger), logger, out bool made_changes);

                    if (app_context.Startup.CreatedConfig)
                    {
                        logger.LogInformation("Save and create initial config file");
                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                    }
                    else if (made_changes || original_build_version < app_context.AppConfig.Meta.BuildVersion)
                    {
                        logger.LogInformation("Saving upgraded config file");
                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                    }
                }
            }

            #endregion

            memory_services.LogDiagnostics();

            #region Select Debugging Method

            var selected_debug_log_name = string.Empty;
            // This maps the log targets onto the debug flags, and Default leaves them unchanged.
            // The console and file loggers were switched on earlier from the flags as they stood
            // then, so changing the flags here does not switch those loggers.
            switch (app_context.LogTargets)
            {
                case LogTargets.None:
                    app_context.Startup.DebugToFile = false;
                    app_context.Startup.DebugToScreen = false;
                    selected_debug_log_name = "Log None";
                    break;

                case LogTargets.Screen:
                    app_context.Startup.DebugToFile = false;
                    app_context.Startup.DebugToScreen = true;
                    selected_debug_log_name = "Log To Screen";
                    break;

                case LogTargets.File:
                    app_context.Startup.DebugToFile = true;
                    app_context.Startup.DebugToScreen = false;
                    selected_debug_log_name = "Log To File";
                    break;

                case LogTargets.Both:
                    app_context.Startup.DebugToFile = true;
                    app_context.Startup.DebugToScreen = true;
                    selected_debug_log_name = "Log To Screen And File";
                    break;

                case LogTargets.Default:
                    selected_debug_log_name = "Default";
                    break;
            }

            logger.LogInformation("Debugging method set to: " + selected_debug_log_name);

            #endregion

            // Only server mode checks the licences here. It needs both a valid licence overall and
            // a licence for this particular service, or startup is aborted.
            if (app_context.Startup.Mode == ExecutionMode.Server)
            {
                if (!app_context.License.IsValid)
                {
                    event_notifier.NotifyWarning(new NotificationEvent("Aborting: PriraTor - Unlicensed - Please install a valid license.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                    return false;
                }
                else if (!service_options.IsLicensed)
                {
                    event_notifier.NotifyWarning(new NotificationEvent("Aborting: PriraTor - Unlicensed for " + service_options.ApplicationName + " - Please install a valid license.", ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                    return false;
                }
            }

            return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged, and false is returned, so the
                // caller calls Terminate without saving settings.
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Prints each initially recorded error's BasicText, with null shown as empty, one per
        /// line, or "No errors logged" if there are none. The inner catch reports a failure to read
        /// or print the list. The outer catch logs if that console write fails too; the logger may
        /// be null.
        /// </summary>
        internal static void DisplayFallbackErrors(ILogger? logger)
        {
            try
            {
                try
                {
                    var messages = OILogController.Instance.InitialErrors.Any() ? string.Join("\n", OILogController.Instance.InitialErrors.Select(m => m.BasicText ?? "")) : "No errors logged";
                    Console.WriteLine(messages);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Failed to show fall back log. Error: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                logger?.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shuts down in this order: dispose lookups, save settings only when asked and loaded and
        /// wait for pending saves, release the concurrent licence except in tools mode, release the
        /// common data lock, dispose the context, delete temp folders if this instance owns them,
        /// then close the log controller last so every earlier message is still written.
        /// </summary>
        internal static void Terminate(bool save_settings, ILogger logger)
        {
            _appContext.Lookups?.Dispose();

            if (save_settings && _appContext.AppConfig != null)
            {
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, logger);
                _appContext.WaitForPendingSaves();
            }

            if ((_appContext.ConcurrentLicense?.HasLicense ?? false) && _appContext.Startup.Mode != ExecutionMode.Tools)
            {
                _appContext.ConcurrentLicense.ReleaseLicense();
            }

            // InstanceOwnsTempFolders is read before the context is disposed two steps below. The
            // value captured here then decides the temp folder deletion.
            var remove_temp_folders = _appContext.Startup.InstanceOwnsTempFolders;

            _appContext.Startup?.CommonDataLock.ReleaseLock();
            _appContext.Dispose();

            if (remove_temp_folders)
            {
                ExitUtil.DeleteTempFolders(logger);
            }

            logger.LogInformation("Closing ApplicationInstance");
            logger.LogInformation("*Application Exited*");
            OILogController.Close();
        }
    }
}
