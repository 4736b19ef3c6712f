/*
 * Processor settings for download links: the link type, a placeholder, a domain list, and how
 * failed links are recorded, through a note flag and a metadata target.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class DownloadLinkPreProcessorStage : StageProcessor
{
    public DownloadLinkType Action { get; set; }
    public string DownloadLinkPlaceholder { get; set; }
    public string[] DomainWhitelist { get; set; }
    public bool CreateNoteForFailedLinks { get; set; }
    public string FailedLinkMetadataTarget { get; set; }
}
