/*
 * Base for serialised page descriptions: the constructor copies a page's URL name into Id and the
 * name of its PageType member into Type.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.API.Models.Pages;

[DataContract]
public abstract class PageDetail
{
    protected PageDetail(IAppPage page)
    {
        Id = page.UrlName;
        // Enum.GetName yields null when the value matches no defined PageType member.
        Type = System.Enum.GetName(typeof(PageType), page.PageType);
    }

    [DataMember]
    public string Id { get; internal set; }

    [DataMember]
    public string Type { get; internal set; }
}
