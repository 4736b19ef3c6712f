/*
 * Settings for a folder import: the job, plus flags for other-source downloads, subfolder and
 * next-file prompts, and continued polling.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Jobs.Managers
{
    public class ImportFolderOptions
    {
        public bool DownloadFromOtherSources { get; set; }

        public bool PromptForSubFolder { get; set; }

        public JobConfiguration Job { get; set; }

        public bool PromptForNextFile { get; set; }

        public bool KeepPolling { get; set; }
    }
}
