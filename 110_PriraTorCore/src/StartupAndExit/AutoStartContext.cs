/*
 * Holds an auto-start request: the action to perform and the job, upload, upload index path and
 * route it targets.
 */
namespace PriraTor.Core.StartupAndExit;

public class AutoStartContext
{
    public AutoStartActions Action { get; set; }

    public string JobName { get; set; } = string.Empty;
    public string UploadName { get; set; } = string.Empty;
    public string UploadIndexPath { get; set; } = string.Empty;
    public string RouteName { get; set; } = string.Empty;

    public int JobButtonIndex { get; set; } = -1;
}
