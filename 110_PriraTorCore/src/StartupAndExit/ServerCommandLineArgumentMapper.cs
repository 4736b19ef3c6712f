/*
 * Turns the parsed server command-line switches into startup settings on the shared AppContext.
 * MapArguments checks install, uninstall, update-description and run-service in that fixed order,
 * so only the first switch provided is applied. It sets the execution mode and the service type,
 * plus a description for the switches that take one. An unrecognised service type name is reported
 * on the console or in a message box, and MapArguments then returns false. AnyArgumentProvided
 * lets a caller test whether any of the four action switches was given.
 */
using PriraTor.Core.Server;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public class ServerCommandLineArgumentMapper
{
    private readonly ServerCommandLineOnlyArguments _arguments;
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly ILogger _logger;

    public ServerCommandLineArgumentMapper(ServerCommandLineOnlyArguments arguments,
        PriraTor.Core.Common.AppContext app_context, ILogger logger)
    {
        _arguments = arguments;
        _appContext = app_context;
        _logger = logger;
    }

    /// <summary>
    /// WithoutWorker is not counted, because on its own it selects no action.
    /// </summary>
    public bool AnyArgumentProvided()
    {
        return _arguments.Install.Provided
               || _arguments.Uninstall.Provided
               || _arguments.UpdateDescription.Provided
               || _arguments.Service.Provided;
    }

    public bool MapArguments()
    {
        if (_arguments.Install.Provided)
        {
            // The worker process is spawned unless -WithoutWorker was also given, and this setting
            // is made only for install.
            _appContext.Startup.SpawnWorkerOptions.SpawnWorker = !_arguments.WithoutWorker.Provided;
            _appContext.Startup.Mode = ExecutionMode.Maintenance;
            (_appContext.Startup.ServiceType, _appContext.Startup.ServiceDescription) = DetermineServiceTypeAndDescription(_arguments.Install, "Service Install");
            // Unknown means DetermineServiceTypeAndDescription has already reported the bad name
            // to the user.
            if (_appContext.Startup.ServiceType == AppServiceType.Unknown)
            {
                return false;
            }
        }
        else if (_arguments.Uninstall.Provided)
        {
            _appContext.Startup.Mode = ExecutionMode.Maintenance;
            _appContext.Startup.ServiceType = DetermineServiceType(_arguments.Uninstall, "Service Uninstall");
            if (_appContext.Startup.ServiceType == AppServiceType.Unknown)
            {
                return false;
            }
        }
        else if (_arguments.UpdateDescription.Provided)
        {
            _appContext.Startup.Mode = ExecutionMode.Maintenance;
            (_appContext.Startup.ServiceType, _appContext.Startup.ServiceDescription) = DetermineServiceTypeAndDescription(_arguments.UpdateDescription, "Update Service Description");
            if (_appContext.Startup.ServiceType == AppServiceType.Unknown)
            {
                return false;
            }
        }
        else if (_arguments.Service.Provided)
        {
            _appContext.Startup.ServiceType = DetermineServiceType(_arguments.Service, "Run Service");
            if (_appContext.Startup.ServiceType == AppServiceType.Unknown)
            {
                return false;
            }

            // Mode and the process-wide flags are set only after the type is known to be valid, so
            // a bad name leaves them untouched.
            _appContext.Startup.Mode = ExecutionMode.Server;
            Common.ApplicationInstance.RunningAsServiceOrConsole = true;
            // The application name comes from the base service name for the chosen type.
            Common.ApplicationInstance.SetServerApplicationName(
                new ServiceNameQueryService(_appContext.Startup.ServiceType).BaseServiceName());
        }
        else
        {
            // None of the four action switches was given, which is reported as false.
            return false;
        }
        return true;
    }

    private AppServiceType DetermineServiceType(PriraTor.Environment.CommandLine.ArgumentDetails server_argument, string operation_name)
    {
        // A switch given with no value defaults to Routing, so a bare -s runs the routing service.
        if (server_argument.Values.Count == 0)
        {
            return AppServiceType.Routing;

        }
        string str = server_argument.Values.FirstOrDefault() ?? string.Empty;
        AppServiceType result = ConvertServiceTypeNameToType(str);
        if (result == AppServiceType.Unknown)
        {
            string message = "Invalid Service Type: " + str;
            _logger.LogWarning(message);
            // With a console the message is printed, and otherwise it goes to a message box;
            // either way the Unknown result is returned.
            if (_appContext.HasConsole)
            {
                Console.WriteLine(message);
                return result;
            }
            else 
                ShowFailureMessageBox(message, operation_name + " Failed");
        }
        return result;
    }

    /// <summary>
    /// If the first value is not a type name and is the only value, it is taken as a description
    /// for Routing. For example, -i "My server" gives (Routing, "My server"), while -i bogus desc
    /// has two values and is rejected as an invalid type.
    /// </summary>
    private (AppServiceType ServiceType, string ServiceDescription) DetermineServiceTypeAndDescription(PriraTor.Environment.CommandLine.ArgumentDetails server_argument, string operation_name)
    {
        if (server_argument.Values.Count == 0)
        {
            return (AppServiceType.Routing, string.Empty);
        }
        string str = server_argument.Values.FirstOrDefault() ?? string.Empty;
        AppServiceType service_type = ConvertServiceTypeNameToType(str);
        if (service_type == AppServiceType.Unknown)
        {
            if (server_argument.Values.Count > 1)
            {
                string message = "Invalid Service Type: " + str;
                _logger.LogWarning(message);
                if (_appContext.HasConsole)
                {
                    Console.WriteLine(message);
                }
                else
                    ShowFailureMessageBox(message, operation_name + " Failed");
                return (AppServiceType.Unknown, string.Empty);
            }
            else
            {
                return (AppServiceType.Routing, str);
            }
        }

        // The second value, if present, is the description, so -i Integration gives (Integration,
        // "").
        string desc = server_argument.Values.Skip(1).FirstOrDefault() ?? string.Empty;
        return (service_type, desc);
    }

    /// <summary>
    /// Kept in its own method so the callers compile without Windows Forms where it is not
    /// available; it runs only when there is no console.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowFailureMessageBox(string message, string caption) =>
        System.Windows.Forms.MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

    private static AppServiceType ConvertServiceTypeNameToType(string service_type_name)
    {
        // The match ignores case, so "ROUTING" and "routing" both map to Routing.
        switch (service_type_name.ToLowerInvariant())
        {
            case "integration":
                return AppServiceType.Integration;
            case "routing":
                return AppServiceType.Routing;
            default:
                return AppServiceType.Unknown;
        }
    }
}
