using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop.Logging;
using PriraTor.Environment.CommandLine;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.StartupAndExit;

/// <summary>
/// Parses client command line arguments and applies them to the startup context.
/// </summary>
internal class ClientCommandArguments
{
    /// <summary>
    /// Gets the command line argument details for closing other application instances.
    /// </summary>
    public ArgumentDetails CloseOtherInstances { get; }

    /// <summary>
    /// Gets the command line argument details for running an import folder job.
    /// </summary>
    public ArgumentDetails RunImportFolder { get; }

    /// <summary>
    /// Gets the command line argument details for showing the scan tab.
    /// </summary>
    public ArgumentDetails ShowScanTab { get; }

    /// <summary>
    /// Gets the command line argument details for running a route.
    /// </summary>
    public ArgumentDetails RunRoute { get; }

    /// <summary>
    /// Gets the command line argument details for running an upload.
    /// </summary>
    public ArgumentDetails RunUpload { get; }

    /// <summary>
    /// Gets the command line argument details for specifying an upload index file.
    /// </summary>
    public ArgumentDetails UploadIndex { get; }

    /// <summary>
    /// Gets the command line argument details for running a job button.
    /// </summary>
    public ArgumentDetails RunJobButton { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientCommandArguments"/> class.
    /// </summary>
    /// <param name="parser">The argument parser.</param>
    public ClientCommandArguments(ArgumentParser parser)
    {
        // The trailing string of each switch and the And call register extra accepted spellings,
        // e.g. "-CloseOther" alongside "-CloseOtherInstances".
        CloseOtherInstances = parser.AddSwitch("-CloseOtherInstances", "Close any other instances of PriraTor", "", true).And("-CloseOther");
        RunImportFolder = parser.AddParameterSwitch("-Import", "job name", "Run the selected import folder job", "", true).And("Import");
        ShowScanTab = parser.AddParameterSwitch("-Scan", "job name", "Show the scan form for the selected job", "", true).And("Scan");
        RunRoute = parser.AddParameterSwitch("-Route", "route name", "Run the selected Route", "", true).And("Route");
        RunUpload = parser.AddParameterSwitch("-Upload", "upload name", "Run the selected Upload", "", true).And("Upload");
        // No alias is registered, and this value is read only together with -Upload.
        UploadIndex = parser.AddParameterSwitch("-UploadIndex", "index file path", "Specify the index file to use with the selected Upload", "", true);
        RunJobButton = parser.AddParameterSwitch("-Button", "button number", "Run the selected Job Button", "", true).And("Button");
    }

    /// <summary>
    /// Updates the startup context with non-default values.
    /// </summary>
    /// <param name="context">The startup context.</param>
    /// <param name="logger">The logger.</param>
    /// <returns>True if successful, false otherwise.</returns>
    public bool ApplyToContext(StartupContext context, ILogger logger)
    {
        // Returns false on any invalid value or exception so startup can stop instead of running a
        // partial auto-start.
        try
        {
            // CloseOtherInstances can combine with any one auto-start action.
            if (CloseOtherInstances.Provided)
            {
                context.CloseOtherInstances = true;
            }
            // Actions are exclusive, checked in the order Import, Scan, Route, Upload, Button;
            // only the first one provided is applied.
            if (RunImportFolder.Provided)
            {
                context.AutoStart.Action = AutoStartActions.RunImportFolderJob;
                context.AutoStart.JobName = RunImportFolder.Values.First();
                // Only Import rejects an empty job name; Scan, Route and Upload accept whatever
                // value was given.
                if (string.IsNullOrEmpty(context.AutoStart.JobName))
                {
                    LoggingNotification.LogWarningAndShowUser("A valid Job name is required to run import folder on startup", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return false;
                }
            }
            else if (ShowScanTab.Provided)
            {
                context.AutoStart.Action = AutoStartActions.ShowScanForm;
                context.AutoStart.JobName = ShowScanTab.Values.First();
            }
            else if (RunRoute.Provided)
            {
                context.AutoStart.Action = AutoStartActions.RunRoute;
                context.AutoStart.RouteName = RunRoute.Values.First();
            }
            else if (RunUpload.Provided)
            {
                context.AutoStart.Action = AutoStartActions.RunUpload;
                context.AutoStart.UploadName = RunUpload.Values.First();
                if (UploadIndex.Provided)
                {
                    context.AutoStart.UploadIndexPath = UploadIndex.Values.First();
                }
            }
            else if (RunJobButton.Provided)
            {
                context.AutoStart.Action = AutoStartActions.RunJobButton;
                // The value must parse as an int, e.g. "3"; text such as "three" warns the user
                // and aborts.
                if (int.TryParse(RunJobButton.Values.First(), out int button_index))
                {
                    context.AutoStart.JobButtonIndex = button_index;
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Invalid Job Button number '" + RunJobButton.Values.First() + "'", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }
}
