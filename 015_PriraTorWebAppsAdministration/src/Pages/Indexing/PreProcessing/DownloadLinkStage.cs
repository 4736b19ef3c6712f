/*
 * Settings for a download-link preprocessing stage: a DownloadLinkType action, a placeholder
 * string, a domain whitelist, and options for recording failed links as a note or in a metadata
 * target. Id is set by the constructor, and Worker returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class DownloadLinkStage : IPreProcessorStage
{
    public DownloadLinkStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.DownloadLinkStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public DownloadLinkType Action { get; set; }
    public string? DownloadLinkPlaceholder { get; set; }
    /// <summary>
    /// Not initialized, so it is null until assigned.
    /// </summary>
    public string[] DomainWhitelist { get; set; }
    public bool CreateNoteForFailedLinks { get; set; }
    public string? FailedLinkMetadataTarget { get; set; }
    public bool SkipOnFailure { get; set; }
}
