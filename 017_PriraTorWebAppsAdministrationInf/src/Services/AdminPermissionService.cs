/*
 * Works out what a signed-in user may do in the admin area from the cached admin permission
 * settings. Each public check goes through GetAdminUserPermissions, which returns the permission
 * entries that match the user in three ways: by user id or email, by role membership, or by
 * membership in a configured group. HasAccess, GetUserPermissions and CanOnlyEditOwner read the
 * page names in those entries. HasPermissions and UserIsSuperAdmin return opposite answers, and
 * the user id "admin" is handled separately.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    public class AdminPermissionService : IAdminPermissionService
    {
        private readonly SettingsManager _settingsManager;

        public AdminPermissionService(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public bool HasAccess(IPrincipal user, string controller)
        {
            var userPermissions = GetAdminUserPermissions(user);
            // The controller is compared to page names without regard to case. If the user matches
            // no entries, the result is false.
            return userPermissions.Any(y => y.Permissions.Any(page => string.Equals(page, controller, System.StringComparison.InvariantCultureIgnoreCase)));
        }

        public List<string> GetUserPermissions(IPrincipal user)
        {
            var userPermissions = GetAdminUserPermissions(user);
            // Merges the pages from every matching entry. Distinct compares strings by exact case,
            // so "Pages" and "pages" both stay in the list.
            return userPermissions.SelectMany(p => p.Permissions).Distinct().ToList();
        }

        public bool UserIsSuperAdmin(IPrincipal user)
        {
            // A user with no matching entries is not a super admin, because All over an empty
            // sequence is true and HasPermissions then returns true.
            return !HasPermissions(user);
        }

        public bool HasPermissions(IPrincipal user)
        {
            if (user.GetUserId() == "admin") // admin is always a super admin
            {
                return false;
            }

            var userPermissions = GetAdminUserPermissions(user);
            // One matching entry with IsSuperAdmin set is enough to make this false, even if other
            // matching entries are restricted.
            return userPermissions.All(y => y.IsSuperAdmin == false);
        }

        // Determines if the user is any Admin other than the 'admin' user
        public bool IsOtherAdmin(IPrincipal user)
        {
            if (user.GetUserId() == "admin") // 'admin' user is always an admin
            {
                return true;
            }

            // Any stops at the first entry the iterator yields, so the later lookups may never
            // run.
            return GetAdminUserPermissions(user).Any();
        }

        public bool CanOnlyEditOwner(IPrincipal user)
        {
            var permissions = GetUserPermissions(user);

            // Comparison is exact-case. With only editowner the result is true, with editowner and
            // editall it is false, and with neither it is false.
            if (permissions.Any(p => p == "apppages.pages.editowner"))
            {
                // if edit all is found, can edit all
                if (!permissions.Any(p => p == "apppages.pages.editall"))
                {
                    return true;
                }
            }

            return false;
        }

        private IEnumerable<AdminUserPermissions> GetAdminUserPermissions(IPrincipal user)
        {
            var adminUsers = _settingsManager.Cached.AdminPermissions;
            // Is there any other admins in the list, that are not the 'admin'
            if (adminUsers.OtherAdminUsers.AllowedUsers.Any(y => string.Equals(y.UserName, user.GetUserId(), System.StringComparison.InvariantCultureIgnoreCase) || string.Equals(y.UserName, user.GetEmail(), System.StringComparison.InvariantCultureIgnoreCase)))
            {
                // Only the first Type "user" entry whose UserId matches the id or email is used. A
                // user in AllowedUsers with no such entry gets nothing from this step.
                var foundAdmin = adminUsers.OtherAdminUserAccess.FirstOrDefault(y => (string.Equals(y.UserId, user.GetUserId(), System.StringComparison.InvariantCultureIgnoreCase) || string.Equals(y.UserId, user.GetEmail(), System.StringComparison.InvariantCultureIgnoreCase)) && y.Type == "user");
                if (foundAdmin != null)
                {
                    yield return foundAdmin;
                }
            }

            if (adminUsers.OtherAdminUsers.AllowedGroups.Any())
            {
                var roleAdmins = adminUsers.OtherAdminUsers.AllowedGroups.Where(y => user.IsInRole(y.GroupName)).ToList();
                if (roleAdmins.Any())
                {
                    // Role group names are compared with exact case here, unlike user names above.
                    var userRoleAdminGroups = adminUsers.OtherAdminUserAccess.Where(y => roleAdmins.Any(r => r.GroupName == y.UserId) && y.Type == "role").ToList();
                    foreach (var userRoleAdminGroup in userRoleAdminGroups)
                    {
                        yield return userRoleAdminGroup;
                    }
                }
            }

            if (adminUsers.OtherAdminUsers.AllowedNorvetraGroups.Any())
            {
                // Each allowed group triggers its own scan of the configured groups.
                var groupAdmins = adminUsers.OtherAdminUsers.AllowedNorvetraGroups.Where(y => isUserInNorvetraGroup(y, user)).ToList();
                if (groupAdmins.Any())
                {
                    var userAdminGroups = adminUsers.OtherAdminUserAccess.Where(y => groupAdmins.Any(g => g.GroupId == y.UserId) && y.Type == "norvetraGroup").ToList();
                    foreach (var userRoleAdminGroup in userAdminGroups)
                    {
                        yield return userRoleAdminGroup;
                    }
                }
            }
        }

        private bool isUserInNorvetraGroup(AllowedNorvetraGroups norvetraGroup, IPrincipal user)
        {
            // The configured group's Id is turned into a string and compared to GroupId with exact
            // case. A GroupId with no matching configured group gives false.
            var group = _settingsManager.Cached.UserGroupConfiguration.Groups.FirstOrDefault(group => group.Id.ToString() == norvetraGroup.GroupId);
            if (group == null)
            {
                return false;
            }

            // Membership matches by email or by user id, ignoring case.
            return group.Users.Any(u => string.Equals(u.Email, user.GetEmail(), System.StringComparison.InvariantCultureIgnoreCase) || string.Equals(u.UserId, user.GetUserId(), System.StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
