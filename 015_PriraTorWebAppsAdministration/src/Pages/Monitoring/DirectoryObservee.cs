/*
 * Describes a monitored directory of type "directory", with download and delete permissions,
 * sub-folder exclusion and extension filters.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Monitoring
{
    public class DirectoryObservee : IObservee
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        public string Type => "directory";

        public bool AllowDownloadingFiles { get; set; }

        public bool AllowDeletingFiles { get; set; }

        public bool ExcludeSubFolders { get; set; }

        /// <summary>
        /// Both extension lists start empty rather than null, so they can be enumerated without a
        /// null check unless a caller assigns null.
        /// </summary>
        public string[] ExcludedFileExtensions { get; set; } = Array.Empty<string>();

        public string[] IncludedFileExtensions { get; set; } = Array.Empty<string>();
        public bool Enabled { get; set; }

        public string Path { get; set; }
    }
}
