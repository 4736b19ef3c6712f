/*
 * Upload step for the indexing processor. It holds the upload function settings, the naming
 * settings and the chosen output, all passed in through the constructor, and exposes a fixed
 * identity.
 */
using System;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Server;
using PriraTor.WebApps.Framework.File;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Administration.API;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class UploadProcessorStage : IProcessorStage
    {
        public UploadProcessorStage(UploadFunctionSettings settings, OutputSelection selected,
            UploadNamingSettings naming)
        {
            Settings = settings;
            Selected = selected;
            Naming = naming;
        }

        public UploadFunctionSettings Settings { get; set; }
        public UploadNamingSettings Naming { get; set; }
        public OutputSelection Selected { get; set; }

        /// <summary>
        /// Recomputed from the constant string "UploadProcessorStage" on each read, so every
        /// instance passes the same input.
        /// </summary>
        public Guid Id => GuidHelper.GenerateGuidFromString(nameof(UploadProcessorStage));

        public string Name => "Upload file";

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public ClientAuthorisation Authorization { get; set; }
    }
}
