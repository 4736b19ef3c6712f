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

        // The body source and template the e-mail output sends (the legacy e-mail output holds them).
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType BodyType { get; }
        System.Guid? EmailTemplateId { get; }
    }
}
