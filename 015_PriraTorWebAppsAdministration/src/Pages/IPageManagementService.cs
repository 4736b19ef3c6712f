/*
 * Reads pages singly by id, optionally typed, or all at once, and reads groups, which leave out
 * their pages unless loadPages is set and include ungrouped pages unless told not to.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages
{
    public interface IPageManagementService
    {
        IEnumerable<IPage> GetPages();

        TPage GetPage<TPage>(string id);

        IPage GetPage(string id);

        IEnumerable<IGroup> GetGroups(bool loadPages = false, bool includeUngrouped = true);

        IEnumerable<IPage> GetGroupPages(string id = null);
    }
}
