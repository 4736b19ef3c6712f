/*
 * Immutable download settings that DocumentDownload.LoadSettings builds from action settings.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

internal record DocumentDownloadSettings
{
    public string ImportFilePath { get; init; }
    public bool DeleteOnDownload { get; init; }
}
