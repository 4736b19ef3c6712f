/*
 * Declares the server-only switches on a shared ArgumentParser: install, uninstall, run-service
 * and update-description, each taking an optional service type name, plus a -WithoutWorker flag.
 * The constructor does the registration. The returned ArgumentDetails objects are what
 * ServerCommandLineArgumentMapper and ServerMaintenance later read through Provided and Values.
 */
using PriraTor.Environment.CommandLine;

namespace PriraTor.Core.StartupAndExit;

/// <summary>
/// The server command line arguments.
/// </summary>
public class ServerCommandLineOnlyArguments
{
    /// <summary>
    /// Gets the install argument.
    /// </summary>
    public ArgumentDetails Install { get; private set; } = default!;

    /// <summary>
    /// Gets the uninstall argument.
    /// </summary>
    public ArgumentDetails Uninstall { get; private set; } = default!;

    /// <summary>
    /// Gets the service argument.
    /// </summary>
    public ArgumentDetails Service { get; private set; } = default!;

    /// <summary>
    /// Gets the update description argument.
    /// </summary>
    public ArgumentDetails UpdateDescription { get; private set; } = default!;

    /// <summary>
    /// Gets the without worker argument.
    /// </summary>
    public ArgumentDetails WithoutWorker { get; }

    /// <summary>
    /// Install and UpdateDescription name two values (service_name, service_description), while
    /// Uninstall and Service name only service_name. The mapper reads the first value as the type
    /// name and the second as the description.
    /// </summary>
    public ServerCommandLineOnlyArguments(ArgumentParser parser)
    {
        var server_type = "Routing or Integration";
        Install = parser.AddComplex("installservice",
            ArgumentSwitch.CreateList("-i,-I", "-InstallService,-InstallServer"),
            $"Install the service type: {server_type}", "", 0, 2,
            ["service_name", "service_description"]);
        Uninstall = parser.AddComplex("uninstallservice",
            ArgumentSwitch.CreateList("-u,-U", "-UninstallService,-UninstallServer"),
            $"Uninstall the service type: {server_type}", "", 0, 1, ["service_name"]);
        Service = parser.AddComplex("runservice", ArgumentSwitch.CreateList("-s,-S", "-Service"),
            $"Run the service type: {server_type}", "", 0, 1,
            ["service_name"]);
        // Passing null gives this switch no short form, leaving only the two long names.
        UpdateDescription = parser.AddComplex("updateservicedescription",
            ArgumentSwitch.CreateList(null, "-UpdateServiceDescription,-UpdateServiceDesc"),
            $"Update the description for the service type: {server_type}", "", 0, 2,
            ["service_name", "service_description"]);
        // A plain flag with no values; the mapper reads it only when install is requested.
        WithoutWorker = parser.AddSwitch("-WithoutWorker",
            "Optional switch when installing to specify the service should not use a separate worker process");
    }
}
