/*
 * Carries the output folder and checkbox options read by LoadSettings and passed to the download
 * step.
 */
namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

internal class DownloadFentaZoOutputSettings
{
    public string OutputFolder { get; set; } = string.Empty;

    public bool OutputImportedIndexFile { get; set; }

    public bool SkipDownloadingExistingAttachments { get; set; }

    public bool OutputNonEml { get; set; } = false;

    public bool DownloadSignatures { get; set; } = false;
}
