/*
 * Holds a menu group of LegacyGroupPage entries under an id, with an optional icon and a
 * single-menu-item flag, all fixed at construction; the pages sequence is stored as given, not
 * copied.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public class LegacyGroup : IGroup
    {
        public LegacyGroup(string id, IEnumerable<LegacyGroupPage> pages, string icon = null, bool singleMenuitem = false)
        {
            Id = id;
            Pages = pages;
            Icon = icon;
            SingleMenuItem = singleMenuitem;
        }

        public string Id { get; }
        public string Icon { get; }
        public bool SingleMenuItem { get; }
        public IEnumerable<IGroupPage> Pages { get; }
    }
}
