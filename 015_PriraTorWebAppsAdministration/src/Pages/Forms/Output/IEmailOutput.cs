using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    /// <summary>
    /// Output that emails the items. From and FromName set the sender.
    /// </summary>
    public interface IEmailOutput : IOutput
    {
        string Address { get; }
        string Subject { get; }
        string HtmlContent { get; }
        
        IEnumerable<IOutputItem> Items { get; }
        
        string From { get; }
        string FromName { get; }
    }
}
