/*
 * Describes a processing stage that sends output to the server under a fixed display name. Target,
 * route, output selection, naming and metadata export are set once through the constructor; the
 * upload type, queue, id, alias and flag properties remain settable afterwards.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class PriraTorServerStage : IProcessorStage
    {
        public PriraTorServerStage(Guid? targetId, Guid? routeId, string routeName, OutputSelection selected, UploadNamingSettings naming = null, MetadataExportConfig metadataExportConfig = null)
        {
            TargetId = targetId;
            RouteId = routeId;
            RouteName = routeName;
            Selected = selected;

            RouteName = routeName;

            // Falls back to a new UploadNamingSettings, so Naming is never null after
            // construction; MetadataExportConfig stays null when it is omitted.
            Naming = naming ?? new UploadNamingSettings();
            MetadataExportConfig = metadataExportConfig;
        }

        public Guid? TargetId { get; }
        public Guid? RouteId { get; }
        public string RouteName { get; }
        public OutputSelection Selected { get; }
        public UploadNamingSettings Naming { get; }
        public MetadataExportConfig MetadataExportConfig { get; }
        public Processing.PriraTorServerUploadType? Type { get; set; }
        public Guid? DocumentQueueId { get; set; }
        public Guid Id { get; set; }
        public string Name => "Send to PriraTor Server";

        public string Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
