/*
 * Settings for a stage that exports items to a file path. The primary constructor's arguments
 * become read-only properties. Naming falls back to a new UploadNamingSettings when none is
 * passed, and IncludeMetadata defaults to true.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class ExportFileProcessorStage(
        string path,
        OutputSelection selected,
        UploadNamingSettings? naming = null,
        bool includeMetadata = true,
        MetadataExportConfig? metadataExportConfig = null)
        : IProcessorStage
    {
        /// <summary>
        /// Defaults to true and stays settable after construction, unlike the constructor-fed
        /// properties.
        /// </summary>
        public bool Unique { get; set; } = true;
        public OutputSelection Selected { get; } = selected;
        public UploadNamingSettings Naming { get; } = naming ?? new UploadNamingSettings();
        public Guid Id { get; set; }
        /// <summary>
        /// Constant name, so every export stage reports "Export file".
        /// </summary>
        public string Name => "Export file";
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public string Path { get; } = path;
        public bool IncludeMetadata { get; } = includeMetadata;
        public MetadataExportConfig? MetadataExportConfig { get; } = metadataExportConfig;
        public bool Disabled { get; set; }
    }
}
