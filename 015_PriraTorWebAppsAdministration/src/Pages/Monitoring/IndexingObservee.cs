/*
 * Describes a monitored indexing source of type "indexing" that names a page and, optionally, a
 * queue type and a queue.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Monitoring
{
    public class IndexingObservee : IObservee
    {
        public Guid Id { get; set; }
        
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type => "indexing";

        public bool AllowDownloadingFiles { get; set; }

        /// <summary>
        /// Deleting files is always off for this source and has no setter, unlike the directory
        /// source.
        /// </summary>
        public bool AllowDeletingFiles => false;

        public string[] ExcludedFileExtensions { get; set; } = Array.Empty<string>();

        public string[] IncludedFileExtensions { get; set; } = Array.Empty<string>();

        public bool Enabled { get; set; }

        public string PageId { get; set; }
        public Guid? QueueTypeId { get; set; }
        public Guid? QueueId { get; set; }
    }
}
