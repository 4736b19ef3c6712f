/*
 * Provides lookups that return the first page of a given type matching either an id or a
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PriraTor.WebApps.Administration.Pages
{
    public static class PageManagementExtensions
    {

        /// <summary>
        /// A null pages or id argument throws ArgumentException naming that argument; otherwise the
        /// call goes to the predicate overload.
        /// </summary>
        public static TPage GetPage<TPage>(this IEnumerable<IPage> pages, string id) where TPage : IPage
        {
            if (pages == null) throw new ArgumentException("pages");
            if (id == null) throw new ArgumentException("id");
            return pages.GetPage<TPage>(page => page.Id == id);
        }

        public static TPage GetPage<TPage>(this IEnumerable<IPage> pages, Expression<Func<TPage, bool>> expr) where TPage : IPage
        {

            if (pages == null)
                throw new ArgumentException("pages");

            // Compiles the expression on every call and skips pages that are not TPage; returns
            // default when nothing matches.
            return pages.OfType<TPage>().FirstOrDefault(expr.Compile());

        }

    }
}
