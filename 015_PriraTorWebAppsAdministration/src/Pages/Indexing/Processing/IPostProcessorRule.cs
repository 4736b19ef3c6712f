namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    /// <summary>
    /// Exposes a settable export configuration to processing rules that export metadata.
    /// </summary>
    public interface IMetadataExport
    {
        MetadataExportConfig MetadataExportConfig { get; set; }
    }

    public enum AppendOptions
    {
        Append,
        Prepend,
        NoAction,
        // The attachment-merge stage's (056) names: the attachment's pages added after the
        // subject's, and put before them.
        AttachmentFirst = Append,
        AttachmentLast = Prepend
    }
}
