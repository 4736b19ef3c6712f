/*
 * Splits pages into named groups plus pages that belong to no group. The constructor starts both
 * lists empty, so callers can add to them without null checks.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Authentication
{
    public class AdminAppPageGroupsModel
    {
        public List<GroupPageModel> UngroupedPages { get; set; }
        public List<GroupModel> Groups { get; set; }

        public AdminAppPageGroupsModel()
        {
            UngroupedPages = new List<GroupPageModel>();
            Groups = new List<GroupModel>();
        }
    }
}
