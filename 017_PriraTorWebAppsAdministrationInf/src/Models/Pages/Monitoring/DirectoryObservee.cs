/*
 * Settings for watching a filesystem path, with switches for deleting files and skipping
 * subfolders.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;

[Serializable]
public class DirectoryObservee : Observee
{
    public string Path { get; set; }
    public bool AllowDeletingFiles { get; set; }
    public bool ExcludeSubFolders { get; set; }
}
