/*
 * Exposes the current page to filter evaluation by adding a "page" object member to a filter
 * context builder. The IPage overload adds id and name strings; the IAppPage overload also adds
 * the page type. A null page leaves the builder unchanged, so the call can sit in a chain.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Administration.Infrastructure.Filters;

public static class PageContextBuilderExtensions
{
    public static FilterContextBuilder AddPage(this FilterContextBuilder builder, IPage page)
    {
        if (page == null)
        {
            return builder;
        }

        var data = new List<FilterPrimitive<string>>
        {
            new FilterPrimitive<string>("id", page.Id),
            new FilterPrimitive<string>("name", page.Name)
        };
        
        return builder.AddMember(new FilterObjectData("page", data));
    }
    
    public static FilterContextBuilder AddPage(this FilterContextBuilder builder, IAppPage page)
    {
        if (page == null)
        {
            return builder;
        }

        var data = new List<FilterPrimitive<string>>
        {
            new FilterPrimitive<string>("id", page.Id),
            new FilterPrimitive<string>("name", page.Name),
            new FilterPrimitive<string>("type", page.PageType.ToString())
        };
        
        return builder.AddMember(new FilterObjectData("page", data));
    }
}
