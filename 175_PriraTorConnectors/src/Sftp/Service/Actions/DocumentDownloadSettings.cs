/*
 * Parsed download option: whether the server file is deleted after download.
 */
namespace PriraTor.Connectors.Sftp.Service.Actions;

internal record DocumentDownloadSettings
{
    public bool DeleteOnDownload { get; init; }
}
