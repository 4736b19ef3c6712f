/*
 * Holds a single settable flag, DownloadFromOtherSources, and has no behaviour of its own.
 */
namespace PriraTor.Core.Routing.Managers
{
    public class ImportFolderOptions
    {
        public bool DownloadFromOtherSources { get; set; }
    }
}
