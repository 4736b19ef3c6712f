/*
 * Carries out one-shot maintenance chosen on the command line: installing, uninstalling or
 * updating the description of the Windows service for the current instance. Execute first restarts
 * elevated if required, then activates logging and runs the first matching action. It reports the
 * outcome through the logger and either the console or a message box. Its return value is an exit
 * code: 0 for success, and 1 for failure, for no action or for any exception. After an elevated
 * restart it returns the restart's own result.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Server;
using PriraTor.Environment;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public class ServerMaintenance
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly IElevatedProcessCondition _elevatedProcessCondition;
    private readonly IEnabledLogs _enabledLogs;
    private readonly IServiceNameQueryService _nameQueryService;
    private readonly string _executablePath;
    private readonly string _serviceDescription;
    private readonly ILogger _logger;

    public ServerMaintenance(PriraTor.Core.Common.AppContext app_context,
        IElevatedProcessCondition elevated_process_condition,
        IEnabledLogs enabled_logs,
        IServiceNameQueryService name_query_service,
        string executable_path, string service_description, ILogger logger)
    {
        _appContext = app_context;
        _elevatedProcessCondition = elevated_process_condition;
        _enabledLogs = enabled_logs;
        _nameQueryService = name_query_service;
        _executablePath = executable_path;
        _serviceDescription = service_description;
        _logger = logger;
    }

    public int Execute(ServerCommandLineOnlyArguments server_command_line_only)
    {
        try
        {
            // When elevation is required the work is left to the restarted process, and its return
            // value is passed straight back.
            if (_elevatedProcessCondition.RequiresElevation())
            {
                return _elevatedProcessCondition.RestartElevated();
            }

            // Logs are activated only after the elevation check, so a process that hands off to an
            // elevated restart never activates them.
            _enabledLogs.Activate();

            // Actions are tested in the same install, uninstall, update order as the argument
            // mapper, and each branch returns, so only one ever runs.
            if (server_command_line_only.Install.Provided)
            {
                var service_base_name = _nameQueryService.BaseServiceName();
                _logger.LogInformation(
                    $"Installing {service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber})");

                if (InstallService())
                {
                    // Runs only after a successful install; an exception here is caught below and
                    // turns the result into exit code 1.
                    RegisterEventSource();

                    var success_message =
                        $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) Installed";
                    _logger.LogInformation(success_message);

                    if (_appContext.HasConsole) Console.WriteLine(success_message);
                    else ShowMessageBox(success_message, "Service Install Succeeded", false);
                    return 0;
                }

                var error_message =
                    $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) Service Install Failed";
                _logger.LogWarning(error_message);

                if (_appContext.HasConsole)
                {
                    Console.WriteLine(error_message);
                }
                else
                {
                    ShowMessageBox(error_message, "Service Install Failed", true);
                }

                return 1;
            }

            if (server_command_line_only.Uninstall.Provided)
            {
                var service_base_name = _nameQueryService.BaseServiceName();
                _logger.LogInformation(
                    $"Uninstalling {service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber})");

                if (UninstallService())
                {
                    var success_message =
                        $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) Uninstalled";
                    _logger.LogInformation(success_message);

                    if (_appContext.HasConsole) Console.WriteLine(success_message);
                    else ShowMessageBox(success_message, "Service Uninstall Succeeded", false);
                    return 0;
                }

                var error_message =
                    $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) Service Uninstall Failed";
                _logger.LogWarning(error_message);

                if (_appContext.HasConsole)
                {
                    Console.WriteLine(error_message);
                }
                else
                {
                    ShowMessageBox(error_message, "Service Uninstall Failed", true);
                }

                return 1;
            }

            if (server_command_line_only.UpdateDescription.Provided)
            {
                var service_base_name = _nameQueryService.BaseServiceName();
                _logger.LogInformation(
                    $"Updating service description for {service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber})");

                if (UpdateServiceDescription())
                {
                    var success_message =
                        $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) service description updated";
                    _logger.LogInformation(success_message);

                    if (_appContext.HasConsole) Console.WriteLine(success_message);
                    else ShowMessageBox(success_message, "Service Description Update Succeeded", false);
                    return 0;
                }

                var error_message =
                    $"{service_base_name} (instance #{Common.ApplicationInstance.ApplicationInfo.InstanceNumber}) service description update Failed";
                _logger.LogWarning(error_message);

                if (_appContext.HasConsole)
                {
                    Console.WriteLine(error_message);
                }
                else
                {
                    ShowMessageBox(error_message, "Service Description Update Failed", true);
                }

                return 1;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from the elevation check or a message box, is logged
            // and ends in exit code 1.
            _logger.LogError("{ex}", ex);
        }

        // Reached when no maintenance switch was provided or after an exception was caught.
        return 1;
    }

    /// <summary>
    /// Kept in its own method so Execute compiles without Windows Forms where it is not
    /// available; it runs only when there is no console.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowMessageBox(string message, string caption, bool error)
    {
        if (error)
        {
            System.Windows.Forms.MessageBox.Show(message, caption,
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
        else
        {
            System.Windows.Forms.MessageBox.Show(message, caption);
        }
    }

    /// <summary>
    /// Builds the command line the service will run, then updates an existing service or installs a
    /// new one. The executable sits in the folder of _executablePath; it is the coordinator when a
    /// worker is spawned and the console program otherwise.
    /// </summary>
    private bool InstallService()
    {
        var full_service_name = _nameQueryService.ServiceName();
        var path = Path.GetDirectoryName(_executablePath);
        // SpawnWorker was set by the argument mapper from the absence of -WithoutWorker.
        var exe = _appContext.Startup.SpawnWorkerOptions.SpawnWorker ? "PriraTor.Server.Coordinator.exe" : "PriraTor.Console.exe";
        var exe_path = PathUtil.Combine(path, exe);
        // Example: "C:\App\PriraTor.Console.exe" -Service "Integration" -Instance 2. The -Instance
        // part is added only for instances above 1.
        var path_full = "\"" + exe_path + "\" -Service";
        // Routing is the default when -Service has no value, so only Integration has to be named.
        if (_appContext.Startup.ServiceType == AppServiceType.Integration)
        {
            path_full += " \"Integration\"";
        }

        if (Common.ApplicationInstance.ApplicationInfo.InstanceNumber > 1)
        {
            path_full += $" -Instance {Common.ApplicationInstance.ApplicationInfo.InstanceNumber}";
        }

        var legacy_service_name = _nameQueryService.LegacyServiceName();
        // An empty description from the command line falls back to the default text for the
        // service type.
        var description = !string.IsNullOrEmpty(_serviceDescription)
            ? _serviceDescription
            : ServiceDescriptionDefaultForType();

        // A service already installed under the current name is updated in place rather than
        // installed again.
        if (ServiceManager.IsInstalled(full_service_name, _logger))
            return ServiceManager.Update(full_service_name, full_service_name, description, path_full,
                _logger);

        // For Routing only, a service found under the legacy name is updated and renamed. For
        // example, with nothing under the full name but a service under the legacy name,
        // Update(legacy, full, ...) is called.
        if (_appContext.Startup.ServiceType == AppServiceType.Routing &&
            ServiceManager.IsInstalled(legacy_service_name, _logger))
            return ServiceManager.Update(legacy_service_name, full_service_name, description,
                path_full,
                _logger);

        return ServiceManager.Install(full_service_name, full_service_name, description, path_full,
            _logger);
    }

    /// <summary>
    /// Unknown or any unlisted type falls through to the routing text.
    /// </summary>
    private string ServiceDescriptionDefaultForType()
    {
        switch (_appContext.Startup.ServiceType)
        {
            case AppServiceType.Routing:
                return "Provides background rendering, routing and uploading of documents to line of business systems";
            case AppServiceType.Integration:
                return "Provides an API for searching and uploading documents to line of business systems";
        }
        return "Provides background rendering, routing and uploading of documents to line of business systems";
    }

    /// <summary>
    /// Removes the service under its current name and, for Routing, also under the legacy name. If
    /// both are installed, both are removed, returning false at once if the first removal fails. If
    /// only the legacy one is installed, only it is removed and no warning is logged. If neither is
    /// installed, a warning is logged and the result is true.
    /// </summary>
    private bool UninstallService()
    {
        var full_service_name = _nameQueryService.ServiceName();
        var legacy_service_name = _nameQueryService.LegacyServiceName();
        var should_check_for_legacy_name = (_appContext.Startup.ServiceType == AppServiceType.Routing) &&
                                           ServiceManager.IsInstalled(legacy_service_name, _logger);
        if (ServiceManager.IsInstalled(full_service_name, _logger))
        {
            _logger.LogInformation($"Uninstalling Service '{full_service_name}'");
            if (!ServiceManager.Uninstall(full_service_name, _logger)) return false;
        }
        else if (!should_check_for_legacy_name)
        {
            _logger.LogWarning($"Service '{full_service_name}' is not installed.");
        }

        if (!should_check_for_legacy_name) return true;

        _logger.LogInformation($"Uninstalling Service '{legacy_service_name}'");
        return ServiceManager.Uninstall(legacy_service_name, _logger);
    }

    /// <summary>
    /// Unlike install, a missing service counts as failure here, and the legacy name is not
    /// checked.
    /// </summary>
    private bool UpdateServiceDescription()
    {
        var full_service_name = _nameQueryService.ServiceName();

        if (ServiceManager.IsInstalled(full_service_name, _logger))
        {
            return ServiceManager.UpdateDescription(full_service_name,
                !string.IsNullOrEmpty(_serviceDescription)
                    ? _serviceDescription
                    : ServiceDescriptionDefaultForType(), _logger);
        }

        _logger.LogWarning($"Service '{full_service_name}' is not installed.");
        return false;
    }

    /// <summary>
    /// Creates an event source named after the service in the Application log if none exists yet,
    /// which needs the elevated rights secured in Execute.
    /// </summary>
    private void RegisterEventSource()
    {
        var full_service_name = _nameQueryService.ServiceName();
        if (!System.Diagnostics.EventLog.SourceExists(full_service_name))
            System.Diagnostics.EventLog.CreateEventSource(full_service_name, "Application");
    }
}
