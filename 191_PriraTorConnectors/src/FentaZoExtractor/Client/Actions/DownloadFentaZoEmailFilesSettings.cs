/*
 * Holds the response id regex that LoadSettings compiles for each document.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

internal class DownloadFentaZoEmailFilesSettings
{
    public Regex ResponseIdPattern { get; set; } = null!;
}
