/*
 * Decides whether the current user may run a custom action on an indexing page. GuardAction finds
 * the page in the cached settings and the action on that page, then picks a check from the
 * action's permission mode. The "simple" mode maps one access-level string to a role check or an
 * authorization-service check. The "advanced" mode walks explicit user, group and configured-group
 * lists, and any other mode allows the action. The bulk flag selects the bulk variant of each
 * setting, and the injected user, authorization service and settings are shared by every check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Indexing.Services
{
    public class CustomActionPermissionService : ICustomActionPermissionService
    {
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly SettingsManager _settings;

        public CustomActionPermissionService(IPermissionsService authz, IPrincipal user, SettingsManager settings)
        {
            _authz = authz;
            _user = user;
            _settings = settings;
        }

        /// <summary>
        /// Throws KeyNotFoundException when pageId matches no cached app page; the action is then
        /// matched by Id among that page's own actions.
        /// </summary>
        public bool GuardAction(IActionConfiguration action, string pageId, System.Guid queueId, bool isBulkAction)
        {
            var page =
                _settings.Cached.AppPages.Where(y => y.Id == pageId).Cast<RIAPage>()
                    .FirstOrDefault();
            if (page == null)
            {
                throw new KeyNotFoundException("Unable to find page with id " + pageId);
            }

            var pageAction = page.Actions.Where(y => y.Id == action.Id).FirstOrDefault();
            switch (pageAction.Permissions.ActionPermissionMode)
            {
                case "simple":
                    return guardBasic(pageAction, page, queueId, isBulkAction);
                case "advanced":
                    return guardAdvanced(pageAction, page, queueId, isBulkAction);
            }
            // A mode other than "simple" or "advanced" places no restriction on the action.
            return true;
        }

        /// <summary>
        /// "managers" needs the overview operation on the page resource, "administrators" needs the
        /// administrator role, and "none" always denies. "users" and any unrecognised value need
        /// view access on the queue.
        /// </summary>
        private bool guardBasic(CustomAction action, RIAPage page, System.Guid queueId, bool isBulkAction)
        {
            var permission = isBulkAction ? action.Permissions.BulkActionAccess : action.Permissions.ActionAccess;
            switch (permission)
            {
                case "managers":
                    return _authz.Authorize(_user,
                        IndexingResource.ForPage(page.Id),
                        "http://webapps.prirator.com/authorization/operations/indexing/page#overview");
                case "administrators":
                    return _user.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator");
                case "none":
                    return false;
                case "users":
                default:
                    return _authz.Authorize(_user,
                        IndexingResource.ForQueue(queueId),
                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view");
            }
        }

        private bool guardAdvanced(CustomAction action, RIAPage page, System.Guid queueId, bool isBulkAction)
        {
            // Administrators, and edit-owner administrators who may edit this page, pass before
            // any list is consulted.
            if (_user.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator")) return true;
            if (_user?.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorEditOwner") == true &&
                _authz.Authorize(_user, AppPageOwnerResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/page#edit")) return true;

            var permissions = isBulkAction ? action.Permissions.BulkActionPermissions : action.Permissions.ActionPermissions;

            // When all three lists are empty, the action is unrestricted.
            if (!permissions.AllowedGroups.Any() && !permissions.AllowedUsers.Any() && !permissions.AllowedNorvetraGroups.Any()) return true;

            // Prohibitions are checked before any allow entry, so a user allowed by name but in a
            // prohibited group is denied.
            if (permissions.AllowedUsers.Any(
                    (user) =>
                        user.UserName == IdentityHelper.GetUserId(_user) &&
                        user.Permission == PermissionLevel.Prohibit))  
            {
                return false;
            }

            if (permissions.AllowedGroups.Any(
                (group) => _user.IsInRole(@group.GroupName) &&
                          @group.Permission == PermissionLevel.Prohibit))
            {
                return false;
            }

            // Any level other than Prohibit counts as an allow.
            if (permissions.AllowedUsers.Any(
                   (user) =>
                       user.UserName == IdentityHelper.GetUserId(_user) &&
                       user.Permission != PermissionLevel.Prohibit))
            {
                return true;
            }

            if (permissions.AllowedGroups.Any(
                (group) => _user.IsInRole(@group.GroupName) &&
                          @group.Permission != PermissionLevel.Prohibit))
            {
                return true;
            }

            // Configured groups are checked last, only when no direct user or group entry has
            // decided the result.
            if (permissions.AllowedNorvetraGroups.Any())
            {
                if (hasNorvetraGroupPermissions(permissions.AllowedNorvetraGroups)) return true;
            }
            
            return false;
        }

        /// <summary>
        /// A configured group matches when its member's email or user id equals the current user's,
        /// ignoring case; empty email or id values never match. A Prohibit level on a matching
        /// group denies at once.
        /// </summary>
        private bool hasNorvetraGroupPermissions(List<AllowedNorvetraGroups> groupPermissions)
        {
            var result = false;
            foreach (var permission in groupPermissions)
            {
                var norvetraGroup = _settings.Cached.UserGroupConfiguration.Groups.FirstOrDefault(y => y.Id.ToString() == permission.GroupId);
                // A group id missing from the configuration returns false, even if an earlier
                // group already matched.
                if (norvetraGroup == null) return false;

                if (norvetraGroup.Users.Any(
                   (user) =>
                        !string.IsNullOrEmpty(user.Email) && string.Equals(user.Email, IdentityHelper.GetEmail(_user), System.StringComparison.InvariantCultureIgnoreCase) ||
                        !string.IsNullOrEmpty(user.UserId) && string.Equals(user.UserId, IdentityHelper.GetUserId(_user), System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (permission.Permission == PermissionLevel.Prohibit) return false;
                    result = true;
                }
            }
            // True only when at least one group matched and none of them prohibited.
            return result;
        }


    }
}
