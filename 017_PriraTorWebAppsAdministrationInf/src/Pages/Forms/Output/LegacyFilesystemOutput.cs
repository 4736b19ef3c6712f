/*
 * Filesystem output record holding an id, enabled flag, target path and the items to write; every
 * member is publicly settable and starts at its default.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyFilesystemOutput : IFilesystemOutput
    {
        public Guid Id { get; set; }

        public bool Enabled { get; set; }
        
        public string Path { get; set; }
        
        public IEnumerable<IOutputItem> Items { get; set; }
    }
}
