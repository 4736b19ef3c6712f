/*
 * Stage settings for download links found through a placeholder, with a domain whitelist that
 * starts empty and optional note and metadata reporting for links that fail.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class DownloadLinkProcessor : StageProcessor
{
    public const string ProcessorId = "downloadLink";
    public override string Id => ProcessorId;

    public DownloadLinkTypeModel Action { get; set; }
    public string DownloadLinkPlaceholder { get; set; }
    public string[] DomainWhitelist { get; set; } = [];
    public bool CreateNoteForFailedLinks { get; set; }
    public string FailedLinkMetadataTarget { get; set; }
}
