using System;

namespace PriraTor.WebApps.Administration.Pages.Forms
{
    /// <summary>
    /// Published link to a form, with alias, token and visibility options.
    /// </summary>
    public interface IFormLink
    {
        Guid Id { get; }
        string Name { get; }
        string Alias { get; }
        string Referrer { get; }
        bool RequireToken { get; }
        bool IsEnabled { get; }
        bool IsPublic { get; }
        string CustomCss { get; }
        string Title { get; }
        // When the link stops opening the form; null for never (read by the web app's form page, 089).
        DateTimeOffset? Expiry { get; }

        // The link page's header and footer (read by the administration API, 016): a template
        // (by id) or an HTML file.
        Shared.HtmlContentType HeaderHtmlType { get; }
        Guid? HeaderHtmlTemplateId { get; }
        Shared.HtmlContentType FooterHtmlType { get; }
        Guid? FooterHtmlTemplateId { get; }
    }
}
