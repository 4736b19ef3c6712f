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
        NoAction
    }
}
