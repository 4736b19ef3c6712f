/*
 * Abstract base for import sources, holding shared naming, extension filtering, scheduling,
 * cleanup, target and metadata settings. XmlInclude registers the file-system, Azure blob and
 * Microsoft email subtypes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports
{
    [XmlInclude(typeof(FileSystemImportConfiguration))]
    [XmlInclude(typeof(AzureBlobImportConfiguration))]
    [XmlInclude(typeof(MicrosoftEmailImportConfiguration))]
    public abstract class ImportConfiguration
    {
        /// <summary>
        /// Fresh Guid per new instance, replaced by a stored Id when deserialized.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
        
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<string> FileExtensions { get; set; } = new List<string>();

        public bool Enabled { get; set; } = true;
        
        /// <summary>
        /// Null unless set; its concrete type comes from CleanupConfiguration's XmlInclude list.
        /// </summary>
        public Cleanups.CleanupConfiguration Cleanup { get; set; }
        
        public TargetConfiguration TargetConfiguration { get; set; }
        
        /// <summary>
        /// No default, so a new configuration has 0 here.
        /// </summary>
        public int FrequencyMinutes { get; set; }

        public string MetadataXPath { get; set; }
        
        public bool RequireImportMetadata { get; set; }

    }
}
