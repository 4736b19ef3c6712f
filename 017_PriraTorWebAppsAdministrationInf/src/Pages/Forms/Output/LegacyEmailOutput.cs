/*
 * Email output record for a form, with recipient, sender, subject, HTML content and items
 * assignable only within this assembly, while the id, enabled flag, template id and body type stay
 * publicly settable.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyEmailOutput : IEmailOutput
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public string Address { get; internal set; }
        public string Subject { get; internal set; }
        public string HtmlContent { get; internal set; }
        public IEnumerable<IOutputItem> Items { get; internal set; }
        public string From { get; internal set; }
        public string FromName { get; internal set; }
        /// <summary>
        /// EmailTemplateId is nullable and starts as null; BodyType holds its enum's zero value
        /// until set.
        /// </summary>
        public Guid? EmailTemplateId { get; set; }
        public EmailBodyType BodyType { get; set; }
    }
}
