/*
 * Observee of type "directory": a path, plus flags for deleting files and skipping subfolders.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class DirectoryObservee : Observee
{
    public override string Type => "directory";
    public string? Path { get; set; }
    public bool AllowDeletingFiles { get; set; }
    public bool ExcludeSubFolders { get; set; }
}
