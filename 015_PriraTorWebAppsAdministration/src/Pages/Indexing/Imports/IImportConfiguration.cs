/*
 * Holds an import's settable settings: id, name, enabled flag, cleanup, target configuration, file
 * extensions, frequency in minutes, a metadata XPath, and whether import metadata is required.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports
{
    public interface IImportConfiguration
    {
        Guid Id { get; set; }
        string Name { get; set; }
        bool Enabled { get; set; }
        IImportCleanup Cleanup { get; set; }
        TargetConfiguration TargetConfiguration { get; set; }
        List<string> FileExtensions { get; set; }
        int FrequencyMinutes { get; set; }
        string MetadataXPath { get; set; }
        bool RequireImportMetadata { get; set; }
    }

}
