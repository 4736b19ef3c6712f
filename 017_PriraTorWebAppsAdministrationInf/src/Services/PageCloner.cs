// Missing from the shipped part: the non-generic IPageCloner that the page service (LegacyPageService)
// and the administration API's clone handlers take. It hands each page to the typed cloners
// (FormsPageCloner, IndexingPageCloner), each of which yields null for a page type it does not clone.
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class PageCloner : IPageCloner
{
    private readonly IEnumerable<IPageCloner<IAppPage>> _cloners;

    public PageCloner(IEnumerable<IPageCloner<IAppPage>> cloners)
    {
        _cloners = cloners;
    }

    /// <summary>
    /// The copy made by the first cloner for the page's type, or null when none clones it.
    /// </summary>
    public IAppPage Clone(IAppPage page) =>
        _cloners.Select(cloner => cloner.Clone(page)).FirstOrDefault(cloned => cloned != null);
}
