using System;

namespace PriraTor.WebApps.Administration.Fields
{
    public class HtmlField : Field
    {
        // Where the field's HTML comes from: the content itself, a template or a file (administration API, 016).
        public Pages.Shared.HtmlContentType ContentType { get; set; }

        /// <summary>
        /// Starts with sample text and IsHtml set to true, so a new field renders placeholder HTML.
        /// </summary>
        public string Value { get; set; } = "Sample Help Field Text";
        public bool IsHtml { get; set; } = true;
        /// <summary>
        /// The HTML template the field shows, when it uses one instead of Value.
        /// </summary>
        public Guid? HtmlTemplateId { get; set; }
    }
}
