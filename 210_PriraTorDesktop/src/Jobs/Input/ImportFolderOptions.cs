/*
 * Flags that select how ImportFolderManager.ExecuteAsync gets a batch: subfolder prompt, file
 * prompt, connector download and polling.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.Input;

public class ImportFolderOptions
{
    public bool DownloadFromOtherSources { get; set; }
    public bool PromptForSubFolder { get; set; }
    public required JobConfiguration JobConfiguration { get; init; }
    public bool PromptForNextFile { get; set; }
    public bool KeepPolling { get; set; }
}
