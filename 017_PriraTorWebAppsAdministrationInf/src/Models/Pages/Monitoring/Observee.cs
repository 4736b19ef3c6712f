/*
 * Abstract base for observees, with id, name, description, an enabled flag, included and excluded
 * extension lists, and a download flag. XmlInclude registers the directory, indexing and Azure
 * blob subtypes. Both extension arrays start empty rather than null, and Enabled starts false.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring
{
    [XmlInclude(typeof(DirectoryObservee))]
    [XmlInclude(typeof(IndexingObservee))]
    [XmlInclude(typeof(AzureBlobStorageObservee))]
    public abstract class Observee
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public string[] ExcludedFileExtensions { get; set; } = Array.Empty<string>();
        public string[] IncludedFileExtensions { get; set; } = Array.Empty<string>();
        public bool AllowDownloadingFiles { get; set; }
    }
}
