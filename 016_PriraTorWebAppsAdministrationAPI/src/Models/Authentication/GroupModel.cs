/*
 * Describes one page group: an optional id, its name and icon, the move-items options, and its
 * pages.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Authentication
{
    public class GroupModel
    {
        public Guid? Id { get; set; }

        public string GroupName { get; set; }

        public bool EnableMoveItems { get; set; }

        public bool SingleMenuItem { get; set; }

        public string MoveItemsName { get; set; }
        public string Icon { get; set; }

        /// <summary>
        /// Starts empty, so a group built without pages serializes as an empty list rather than
        /// null.
        /// </summary>
        public List<GroupPageModel> Pages { get; set; } = new List<GroupPageModel>();
    }
}
