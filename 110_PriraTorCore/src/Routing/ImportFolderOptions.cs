/*
 * A single option flag used when importing from a folder.
 */
using PriraTor.IO.Layouts;

namespace PriraTor.Core.Routing
{
    public class ImportFolderOptions
    {
        public bool DownloadFromOtherSources { get; set; }
    }
}
