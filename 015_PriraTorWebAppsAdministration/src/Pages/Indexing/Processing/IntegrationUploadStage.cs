/*
 * Settings for a stage that uploads output through an integration: upload function settings,
 * naming, an output selection, an optional metadata export config and client authorisation. The
 * constructor takes the required parts. MetadataExportConfig has no setter, so only the
 * constructor can supply it, while Authorization must be set afterwards.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Core.Models;
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class IntegrationUploadStage: IProcessorStage
    {
        public UploadFunctionSettings Settings { get; set; }
        public UploadNamingSettings? Naming { get; set; }
        public MetadataExportConfig? MetadataExportConfig { get; }
        public OutputSelection Selected { get; set; }

        public Guid Id { get; set; }
        /// <summary>
        /// Constant name shared by every upload stage.
        /// </summary>
        public string Name => "Upload file";
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public ClientAuthorisation Authorization { get; set; }
        public bool Disabled { get; set; }

        public IntegrationUploadStage(UploadFunctionSettings settings, OutputSelection selected, UploadNamingSettings naming, MetadataExportConfig? metadataExportConfig = null)
        {
            Settings = settings;
            Selected = selected;
            Naming = naming;
            MetadataExportConfig = metadataExportConfig;
        }
    }
}
