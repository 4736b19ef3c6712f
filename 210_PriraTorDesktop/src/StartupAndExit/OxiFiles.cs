// Written for the build: the first commit calls OxiFiles.Combine (the -MergeOxis command-line tool) but ships no
// code that reads or writes an OXI file, and no part of the build knows the format. The merge therefore reports that
// it cannot be done here and fails (the tool then says "Merge OXIs failed" and exits with 1); README names the gap.
using PriraTor.Core.Common.Notifications;

namespace PriraTor.Desktop.StartupAndExit;

internal static class OxiFiles
{
    /// <summary>Would merge the OXI files into the output folder; always false here (see the file's header).</summary>
    public static bool Combine(IReadOnlyList<string> file_paths, string output_folder_path, IEventNotifier event_notifier, ILogger logger)
    {
        var message = $"Unable to merge {file_paths.Count} OXI file(s) into '{output_folder_path}': the OXI file format is not available in this build.";
        logger.LogError(message);
        event_notifier.NotifyError(new NotificationEvent(message, "Merge OXIs"));
        return false;
    }
}
