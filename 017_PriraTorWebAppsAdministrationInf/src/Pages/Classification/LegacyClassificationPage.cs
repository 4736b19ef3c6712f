/*
 * Wraps a DCAPage as an IClassificationPage, taking shared page behaviour from LegacyPage and
 * adapting each of the page's classification categories.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Pages.Classification;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Classification
{
    public class LegacyClassificationPage : LegacyPage<DCAPage>, IClassificationPage
    {
        private readonly DCAPage _page;

        public LegacyClassificationPage(DCAPage page) : base(page)
        {
            _page = page;
        }

        /// <summary>
        /// Select is deferred, so each enumeration builds fresh LegacyClassificationCategory
        /// wrappers over the page's current list.
        /// </summary>
        public IEnumerable<IClassificationCategory> Classifications =>
            _page.Classifications.Select(y => new LegacyClassificationCategory(y));
    }
}
