/*
 * Describes a form output that writes its output items under a filesystem path.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IFilesystemOutput : IOutput
    {
        string Path { get; }
        
        IEnumerable<IOutputItem> Items { get; }
    }
}
