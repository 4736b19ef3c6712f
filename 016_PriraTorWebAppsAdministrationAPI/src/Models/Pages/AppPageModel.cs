/*
 * API view of an application page, flattened from IAppPage so the client gets the group name and
 * permission counts directly.
 */
using System;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class AppPageModel
    {
        public string? Id { get; set; }
        public PageType Type { get; set; }
        public string? Name { get; set; }
        public string? Url { get; set; }
        public string? GroupName { get; set; }
        public string? Description { get; set; }
        public bool Enabled { get; set; }
        public int? UserPermissionCount { get; set; }
        public int? ManagerPermissionCount { get; set; }
        public int? OwnerPermissionCount { get; set; }

        /// <summary>
        /// Renames UrlName to Url and PageType to Type; GroupName is null when Group is null, and
        /// each count is null when Permissions is null, so a page without Permissions gives three
        /// nulls, not zeros.
        /// </summary>
        public static AppPageModel ConvertToAppPageModel(IAppPage appPage) =>
            new AppPageModel
            {
                Id = appPage.Id,
                Description = appPage.Description,
                Name = appPage.Name,
                Type = appPage.PageType,
                Url = appPage.UrlName,
                Enabled = appPage.Enabled,
                GroupName = appPage.Group?.GroupName,
                UserPermissionCount = appPage?.Permissions?.UserPermissionCount,
                ManagerPermissionCount = appPage?.Permissions?.ManagerPermissionCount,
                OwnerPermissionCount = appPage?.Permissions?.OwnerPermissionCount,
            };
    }
}
