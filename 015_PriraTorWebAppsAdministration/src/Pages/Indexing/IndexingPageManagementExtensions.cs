/*
 * Returns the first indexing page whose queue types include one with the given id, or null when no
 * page matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{

    public static class IndexingPageManagementExtensions
    {

        public static IIndexingPage GetPageWithQueueType(this IEnumerable<IPage> pages, Guid typeId)
        {
            return pages.GetPage<IIndexingPage>(page => page.QueueTypes.Any(type => type.Id == typeId));
        }

    }
}
