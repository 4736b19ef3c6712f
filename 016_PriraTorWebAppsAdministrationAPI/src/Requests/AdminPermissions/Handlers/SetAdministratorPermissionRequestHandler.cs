/*
 * Applies one administrator permission change to the cached settings and persists it, as a MediatR
 * handler. Handle normalises the target principal's type and stamps the target's id and type onto
 * the requested access entry. It then runs guard against the acting user, injected as IPrincipal,
 * before any mutation. Next it dispatches to mapUser, mapRole or mapGroup, each of which replaces
 * or appends the entry in OtherAdminUserAccess and adds the principal to the matching allowed list
 * if it is absent. The settings are then saved, and the indexing permission cache is cleared only
 * when a new access entry was appended.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class SetAdministratorPermissionRequestHandler : IRequestHandler<SetAdministratorPermissionRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IIndexingPermissionCache _indexingPermissionCache;

    /// <summary>
    /// The acting user, whose own permissions limit what may be granted or removed. This is a
    /// different principal from the target principal in the request.
    /// </summary>
    private readonly IPrincipal _user;

    /// <summary>
    /// Mapper built per instance from the permission settings profile. It turns request models into
    /// stored AdminUserPermissions and PermissionModel entries.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(expression =>
    {
        expression.AddProfile<AdministratorPermissionSettingsProfile>();
    }).CreateMapper();
    
    
    public SetAdministratorPermissionRequestHandler(SettingsManager settingsManager,
        IAdminPermissionService adminPermissionService, IPrincipal user,  IIndexingPermissionCache indexingPermissionCache)
    {
        _settingsManager = settingsManager;
        _adminPermissionService = adminPermissionService;
        _user = user;
        _indexingPermissionCache = indexingPermissionCache;
    }

    public async Task Handle(SetAdministratorPermissionRequest request, CancellationToken cancellationToken)
    {
        var principal = request.UserPermission.User.Principal;
        var access = request.UserPermission.OtherAdminUserAccess;

        // Profiles and users collapse into the single stored type "user", so a principal sent once
        // as "profile" and later as "user" reaches the same entry. Any other unlisted type yields
        // null.
        string? accessType = principal.Type switch
        {
            "profile" or "user" => "user",
            "role" => "role",
            "norvetraGroup" => "norvetraGroup",
            _ => null
        };

        // For an unrecognised type, the access entry keeps whatever UserId and Type the request
        // sent.
        if (accessType != null)
        {
            access.UserId = principal.Id;
            access.Type = accessType;
        }

        // Guard runs after UserId and Type are stamped, so its lookup uses the same key the map
        // methods use. It also runs before any mutation, so a thrown AccessViolationException
        // leaves the cached settings unchanged.
        guard(access);

        bool clearPermissions = false;
        // Switches on the raw type rather than accessType, so "profile" and "user" both go to
        // mapUser. An unknown type matches no case: nothing is mapped and clearPermissions stays
        // false, but the save below still runs.
        switch (request.UserPermission.User.Principal.Type)
        {
            case "profile":
            case "user":
            {
                mapUser(request, out clearPermissions);
                break;
            }
            case "role":
            {
                mapRole(request, out clearPermissions);
                break;
            }
            case "norvetraGroup":
            {
                mapGroup(request, out clearPermissions);
                break;
            }
        }

        // The map methods only change the cached settings object in place, and this call persists
        // it. The cache is cleared only after the save completes, so a save that throws leaves the
        // indexing cache untouched.
        await _settingsManager.Save(true);

        if (clearPermissions)
        {
            await _indexingPermissionCache.ClearPermissions();
        }
    }

    private void mapUser(SetAdministratorPermissionRequest request, out bool clearPermissions)
    {
        clearPermissions = false;
        // An allowed user matches when its UserName equals either the principal's id or its email,
        // ignoring case, so an entry stored under either value counts as already registered.
        var user = _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers.Where(y => string.Equals(y.UserName, request.UserPermission.User.Principal.Id,
                                                                                                StringComparison.InvariantCultureIgnoreCase) || string.Equals(y.UserName, request.UserPermission.User.Principal.Email,
                                                                                                                                                              StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

        // The existing access entry is found by UserId, ignoring case, together with the exact
        // type "user".
        var savedOtherUserPermissions = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Where(y => string.Equals(y.UserId, request.UserPermission.User.Principal.Id,
                                                                                                        StringComparison.InvariantCultureIgnoreCase) && 
                                                                                                                    y.Type == "user").FirstOrDefault();

        var updatedUserPermissions = _mapper.Map<AdminUserPermissions>(request.UserPermission.OtherAdminUserAccess);
        // The stored entry's type is set to "user" whatever the mapping produced.
        updatedUserPermissions.Type = "user";

        // Only a first-time entry sets clearPermissions. Replacing an existing entry at its index
        // keeps the list order and leaves the indexing cache alone.
        if (savedOtherUserPermissions == null)
        {
            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Add(updatedUserPermissions);
            clearPermissions = true;
        }
        else
        {
            var index = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.IndexOf(savedOtherUserPermissions);

            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess[index] = updatedUserPermissions;
        }   

        if (user == null)
        {
            // Maps the request user to a PermissionModel and takes its first AllowedUsers entry.
            // First throws InvalidOperationException if that list is empty.
            var allowedUser = _mapper.Map<PermissionModel>(request.UserPermission.User).AllowedUsers.First();

            _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers.Add(allowedUser);
        }
    }

    /// <summary>
    /// Same flow as mapUser for "norvetraGroup" principals, matched by GroupId in AllowedNorvetraGroups.
    /// </summary>
    private void mapGroup(SetAdministratorPermissionRequest request, out bool clearPermissions)
    {
        // Groups match on GroupId, ignoring case, with no email fallback. Unlike mapUser, this
        // method does not reassign the mapped entry's Type.
        clearPermissions = false;
        var user = _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedNorvetraGroups.Where(y => string.Equals(y.GroupId, request.UserPermission.User.Principal.Id,
                                                                                                StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

        var savedPermissions = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Where(y => string.Equals(y.UserId, request.UserPermission.User.Principal.Id,
                                                                                                    StringComparison.InvariantCultureIgnoreCase) &&
                                                                                                                    y.Type == "norvetraGroup").FirstOrDefault();

        var updatedUserPermissions = _mapper.Map<AdminUserPermissions>(request.UserPermission.OtherAdminUserAccess);

        if (savedPermissions == null)
        {
            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Add(updatedUserPermissions);
            clearPermissions = true;
        }
        else
        {
            var index = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.IndexOf(savedPermissions);

            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess[index] = updatedUserPermissions;
        }


        if (user == null)
        {
            var allowedUser = _mapper.Map<PermissionModel>(request.UserPermission.User).AllowedNorvetraGroups.First();

            _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedNorvetraGroups.Add(allowedUser);
        }
    }

    private void mapRole(SetAdministratorPermissionRequest request, out bool clearPermissions)
    {
        clearPermissions = false;
        // Roles are matched by GroupName in AllowedGroups against the principal id, ignoring case,
        // and saved entries are matched by type "role". The replace-or-append and registration
        // steps mirror mapUser.
        var user = _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedGroups.Where(y => string.Equals(y.GroupName, request.UserPermission.User.Principal.Id,
                                                                                                StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

        var savedPermissions = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Where(y => string.Equals(y.UserId, request.UserPermission.User.Principal.Id,
                                                                                                StringComparison.InvariantCultureIgnoreCase) &&
                                                                                                            y.Type == "role").FirstOrDefault();

        var updatedUserPermissions = _mapper.Map<AdminUserPermissions>(request.UserPermission.OtherAdminUserAccess);

        if (savedPermissions == null)
        {
            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Add(updatedUserPermissions);
            clearPermissions = true;
        }
        else
        {
            var index = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.IndexOf(savedPermissions);

            _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess[index] = updatedUserPermissions;
        }

        if (user == null)
        {
            var allowedUser = _mapper.Map<PermissionModel>(request.UserPermission.User).AllowedGroups.First();

            _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedGroups.Add(allowedUser);
        }
    }

    /// <summary>
    /// The checks run only when the service reports that the acting user has permissions. When
    /// HasPermissions is false, none of the checks below run.
    /// </summary>
    private void guard(AdminUserPermissionsModel permissions)
    {
        if (_adminPermissionService.HasPermissions(_user))
        {
            var userPermissions = _adminPermissionService.GetUserPermissions(_user);

            // A user who passes the HasPermissions check may never grant super admin, whatever
            // their own permission list holds.
            if (permissions.IsSuperAdmin)
            {
                throw new AccessViolationException("Unable to set super admin without permission");
            }

            guardAddPermissions(permissions, userPermissions);

            guardDeletePermissions(permissions, userPermissions);
        }
    }

    private void guardAddPermissions(AdminUserPermissionsModel permissions, List<string> actioningUsersPermissions)
    {
        // Finds the stored entry by the UserId and Type stamped in Handle, so the comparison is
        // made against the target's current permissions.
        var savedPermissions = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Where(y => string.Equals(y.UserId, permissions.UserId, StringComparison.InvariantCultureIgnoreCase) && y.Type == permissions.Type).FirstOrDefault();

        if (savedPermissions == null)
        {
            // For a new entry, the actor must hold every requested permission. An empty request
            // passes because All returns true on an empty sequence.
            if (!permissions.Permissions.All(page => actioningUsersPermissions.Contains(page)))
            {
                throw new AccessViolationException("Attempting to add a permission the actioning user doesn't have permission to");
            }

            return;
        }

        // For an existing entry, only additions are checked. For example, with saved {A,B} and
        // requested {A,B,C}, only C is checked, so an actor who holds C but not A passes.
        if (!permissions.Permissions.Where(y => !savedPermissions.Permissions.Contains(y)).ToList().All(y => actioningUsersPermissions.Contains(y)))
        {
            throw new AccessViolationException("Attempting to add a permission the actioning user doesn't have permission to");
        }
    }
    private void guardDeletePermissions(AdminUserPermissionsModel permissions, List<string> actioningUsersPermissions)
    {
        // A target with no stored entry has nothing to remove, so the check returns.
        var savedPermissions = _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.Where(y => string.Equals(y.UserId, permissions.UserId, StringComparison.InvariantCultureIgnoreCase) && y.Type == permissions.Type).FirstOrDefault();

        if (savedPermissions == null)
        {
            return;
        }

        var updatedPermissions = permissions.Permissions;

        // Removals are the saved permissions missing from the request. For example, with saved
        // {A,B} and requested {A}, B is being removed, and the call throws unless the actor holds
        // B.
        if (!savedPermissions.Permissions.Where(y => !updatedPermissions.Contains(y)).ToList().All(y => actioningUsersPermissions.Contains(y)))
        {
            throw new AccessViolationException("Attempting to remove a permission the actioning user doesn't have permission to");
        }
    }
}
