/*
 * Adds the site address as "siteUrl", always ending in a slash so templates can append paths
 * directly: "site/app" becomes "site/app/". A blank value adds no member.
 */
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class SiteURLBuilderExtensions
{
    public static FilterContextBuilder AddSiteUrl(this FilterContextBuilder filter, string siteUrl)
    {
        if (siteUrl.IsNullOrWhitespace())
        {
            return filter;
        }

        if (!siteUrl.EndsWith("/"))
        {
            siteUrl += "/";
        }

        filter.AddMember(new FilterPrimitive<string>("siteUrl", siteUrl));

        return filter;
    }
}
