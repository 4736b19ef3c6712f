/*
 * Presents a SharingLink as an IFormLink by forwarding each property to the wrapped link. Each
 * read goes to the link at the moment it is read, so nothing is copied or cached here.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

public class LegacyFormLink : IFormLink
{
    private readonly SharingLink _sharingLink;

    public LegacyFormLink(SharingLink sharingLink)
    {
        _sharingLink = sharingLink;
    }

    public Guid Id => _sharingLink.Id;
    public string Name => _sharingLink.Name;
    public string Alias => _sharingLink.Alias;
    /// <summary>
    /// Referrer is served from the link's ReferrerCheck; IsEnabled and IsPublic below likewise
    /// rename Enabled and Public.
    /// </summary>
    public string Referrer => _sharingLink.ReferrerCheck;
    public bool RequireToken => _sharingLink.RequireToken;
    public bool IsEnabled => _sharingLink.Enabled;
    public bool IsPublic => _sharingLink.Public;
    public string CustomCss => _sharingLink.CustomCss;
    public string Title => _sharingLink.Title;
    public string Favicon => _sharingLink.Favicon;
    public DateTimeOffset? Expiry => _sharingLink.Expiry;

    /// <summary>
    /// Footer and header each pair an optional template id with a content type, both passed through
    /// unchanged, a null id included.
    /// </summary>
    public Guid? FooterHtmlTemplateId => _sharingLink.FooterHtmlTemplateId;

    public HtmlContentType FooterHtmlType => _sharingLink.FooterHtmlType;

    public Guid? HeaderHtmlTemplateId => _sharingLink.HeaderHtmlTemplateId;

    public HtmlContentType HeaderHtmlType => _sharingLink.HeaderHtmlType;
}
