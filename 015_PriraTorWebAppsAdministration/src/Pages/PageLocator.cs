/*
 * Resolves a page id by asking the general page locators first and the form page locators second.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Pages.Forms;

namespace PriraTor.WebApps.Administration.Pages
{
    public class PageLocator : IPageLocator
    {
        private readonly IEnumerable<IPageLocator<IPage>> _locators;
        private readonly IEnumerable<IPageLocator<IFormsPage>> _formLocators;

        public PageLocator(IEnumerable<IPageLocator<IPage>> locators, IEnumerable<IPageLocator<IFormsPage>> formLocators)
        {
            _locators = locators;
            _formLocators = formLocators;
        }

        /// <summary>
        /// Locators are queried lazily one after another, and the search stops at the first
        /// non-null page. Form locators are asked only when no general locator found a page, and
        /// null is returned if none does.
        /// </summary>
        public IPage GetPage(string id)
        {
            var result = _locators.Select(locator => locator.GetPage(id)).FirstOrDefault(located => located != null);
            return result ?? _formLocators.Select(locator => locator.GetPage(id)).FirstOrDefault(located => located != null);
        }
    }
}
