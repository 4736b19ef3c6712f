/*
 * Describes one observee: identity, description, type, enabled flag, whether files may be
 * downloaded or deleted, and included and excluded file extensions.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Monitoring
{
    public interface IObservee
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        string Type { get; }
        bool AllowDownloadingFiles { get; }
        string[] ExcludedFileExtensions { get; }
        string[] IncludedFileExtensions { get; }
        bool Enabled { get; }
        bool AllowDeletingFiles { get; }
    }
}
