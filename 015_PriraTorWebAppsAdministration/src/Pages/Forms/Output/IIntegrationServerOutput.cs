/*
 * Describes a form output that passes its output items to an integration server, using upload
 * function settings.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IIntegrationServerOutput : IOutput
    {
        UploadFunctionSettings Settings { get; set; }
        
        IEnumerable<IOutputItem> Items { get; }
    }
}
