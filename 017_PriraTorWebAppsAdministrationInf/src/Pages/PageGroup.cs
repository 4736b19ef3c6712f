/*
 * Exposes a stored page Group through IPageGroup as read-through properties, so changes to the
 * underlying Group show up on each read.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public class PageGroup : IPageGroup
    {
        private readonly Group _pageGroup;

        public PageGroup(Group pageGroup)
        {
            _pageGroup = pageGroup;
        }

        /// <summary>
        /// Only page identifiers are exposed, evaluated lazily from the group's current page list.
        /// </summary>
        public IEnumerable<string> Pages => _pageGroup.Pages.Select(page => page.Identifier);
        public string Name => _pageGroup.GroupName;
        /// <summary>
        /// Enabled reflects the group's EnableMoveItems flag, and ControlName reflects
        /// MoveItemsName.
        /// </summary>
        public bool Enabled => _pageGroup.EnableMoveItems;
        public bool SingleMenuItem => _pageGroup.SingleMenuItem;
        public string ControlName => _pageGroup.MoveItemsName;
        public string Icon => _pageGroup.Icon;
    }
}
