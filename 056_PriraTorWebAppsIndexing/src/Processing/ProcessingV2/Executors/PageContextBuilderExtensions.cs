/*
 * Adds a page to a filter context as an object member named "page" with string fields "id" and
 * "name", so filters can read the page's Id and Name.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors
{
    public static class PageContextBuilderExtensions
    {
        public static FilterContextBuilder AddPage(this FilterContextBuilder builder, IPage page)
        {
            return builder.AddMember(new FilterObjectData("page", new List<FilterPrimitive<string>>()
            {
                new FilterPrimitive<string>("id", page.Id),
                new FilterPrimitive<string>("name", page.Name),
            }));
        }
    }
}
