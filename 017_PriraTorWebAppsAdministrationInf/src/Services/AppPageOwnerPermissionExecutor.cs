using System.Security.Principal;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    /// <summary>
    /// Decides who may edit a page in the administration (AppPageOwnerResource.ForPage with
    /// AppPageOwnerOperations.Edit, asked by the administration API's page handlers, 016). The
    /// built-in admin and super-admins edit every page; admins that may only edit their own pages
    /// (AdminPermissionService.CanOnlyEditOwner, or the edit-owner role LegacyPageService filters on)
    /// edit the pages that list them at the Owner level; other admins need apppages.pages.editall.
    /// </summary>
    public class AppPageOwnerPermissionExecutor : PermissionExecutorBase<AppPageOwnerPermissionExecutor.Instance>
    {
        private const string EditOwnerRole = "http://norvetra.prirator.com.au/security/roles/administratorEditOwner";

        private readonly SettingsManager _settings;
        private readonly IAdminPermissionService _adminPermissionService;

        public AppPageOwnerPermissionExecutor(SettingsManager settings, IAdminPermissionService adminPermissionService)
        {
            _settings = settings;
            _adminPermissionService = adminPermissionService;
        }

        public override bool Handles(string resource, string operation)
        {
            return operation == AppPageOwnerOperations.Edit && Instance.GetPageId(resource) != null;
        }

        protected override Instance createInstance()
        {
            return new Instance(_settings, _adminPermissionService);
        }

        public class Instance : ExecutorInstanceBase
        {
            private readonly SettingsManager _settings;
            private readonly IAdminPermissionService _adminPermissionService;

            public Instance(SettingsManager settings, IAdminPermissionService adminPermissionService)
            {
                _settings = settings;
                _adminPermissionService = adminPermissionService;
            }

            public override bool Authorize(IPrincipal principal, string resource, string operation)
            {
                var pageId = GetPageId(resource);
                if (principal == null || pageId == null || operation != AppPageOwnerOperations.Edit)
                    return false;

                if (_adminPermissionService.UserIsSuperAdmin(principal))
                    return true;

                if (_adminPermissionService.CanOnlyEditOwner(principal) || principal.IsInRole(EditOwnerRole))
                    return owns(principal, _settings.Cached.AppPages.FirstOrDefault(p => p.Id == pageId));

                return _adminPermissionService.IsOtherAdmin(principal) &&
                       _adminPermissionService.GetUserPermissions(principal).Contains("apppages.pages.editall");
            }

            /// <summary>
            /// The page's owners named by user entries; owners by role or group are not expanded.
            /// </summary>
            public override IEnumerable<UserSummary> Authorized(string resource, string operation)
            {
                var pageId = GetPageId(resource);
                var page = _settings.Cached.AppPages.FirstOrDefault(p => p.Id == pageId);
                if (page?.Permissions == null || operation != AppPageOwnerOperations.Edit)
                    return Enumerable.Empty<UserSummary>();

                return page.Permissions.AllowedUsers
                    .Where(u => u.Permission == PermissionLevel.Owner)
                    .Select(u => new UserSummary { Id = u.UserName })
                    .ToList();
            }

            /// <summary>
            /// A page is owned by a user listed at the Owner level by id or email (ignoring case), by a
            /// role the user holds, or by a web-app group the user belongs to.
            /// </summary>
            private bool owns(IPrincipal principal, AppPage page)
            {
                if (page?.Permissions == null)
                    return false;

                var userId = principal.GetUserId();
                var email = principal.GetEmail();
                bool same(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);

                return page.Permissions.AllowedUsers.Any(u => u.Permission == PermissionLevel.Owner && (same(u.UserName, userId) || same(u.UserName, email)))
                       || page.Permissions.AllowedGroups.Any(g => g.Permission == PermissionLevel.Owner && principal.IsInRole(g.GroupName))
                       || page.Permissions.AllowedNorvetraGroups.Any(g => g.Permission == PermissionLevel.Owner &&
                           _settings.Cached.UserGroupConfiguration.Groups.Any(group => group.Id.ToString() == g.GroupId &&
                               group.Users.Any(u => same(u.Email, email) || same(u.UserId, userId))));
            }

            /// <summary>
            /// The page id after "page#" in ".../resource/admin/edit/page#{id}", or null.
            /// </summary>
            protected internal static string GetPageId(string resource)
            {
                if (resource == null)
                    return null;

                var match = Regex.Match(resource, @"^http:\/\/webapps\.prirator\.com\/resource\/admin\/edit\/page#(.+)$");
                return match.Success ? match.Groups[1].Value : null;
            }
        }
    }
}
