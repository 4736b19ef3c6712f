/*
 * Removes one principal's administrator permissions from the cached settings and saves them, but
 * only for callers whose HasPermissions check is false. The principal type picks which allowed
 * list to prune, and the matching entries in OtherAdminUserAccess are removed as well. The lists
 * are changed in place on the cached settings before Save is called.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class DeleteAdminPermissionsRequestHandler : IRequestHandler<DeleteAdminPermissionsRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPrincipal _user;

    public DeleteAdminPermissionsRequestHandler(SettingsManager settingsManager,
        IAdminPermissionService adminPermissionService, IPrincipal user)
    {
        _settingsManager = settingsManager;
        _adminPermissionService = adminPermissionService;
        _user = user;
    }

    /// <inheritdoc />
    public async Task Handle(DeleteAdminPermissionsRequest request, CancellationToken cancellationToken)
    {
        // The guard runs first, so when it throws, nothing in the cached settings has been
        // changed.
        guard();

        // Types are matched exactly. Any other type, including "profile", removes nothing, but the
        // settings are still saved.
        switch (request.User.Principal.Type)
        {
            case "user":
                // A stored user goes if its name equals either the Id or the Email, ignoring case.
                // For example, "JDoe" is removed for Id "jdoe".
                _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers
                    .RemoveAll(y => string.Equals(y.UserName, request.User.Principal.Id,
                                        StringComparison.InvariantCultureIgnoreCase)
                                    || string.Equals(y.UserName, request.User.Principal.Email,
                                        StringComparison.InvariantCultureIgnoreCase));

                // Access entries are matched on both UserId and Type, so a role and a user with
                // the same id only lose their own entry.
                _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.RemoveAll(y =>
                    string.Equals(y.UserId, request.User.Principal.Id, StringComparison.InvariantCultureIgnoreCase)
                    && y.Type == "user");
                break;
            case "role":
                _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedGroups.RemoveAll(y =>
                    string.Equals(y.GroupName, request.User.Principal.Id, StringComparison.InvariantCultureIgnoreCase));

                _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.RemoveAll(y =>
                    string.Equals(y.UserId, request.User.Principal.Id, StringComparison.InvariantCultureIgnoreCase)
                    && y.Type == "role");
                break;
            case "norvetraGroup":
                _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedNorvetraGroups.RemoveAll(y =>
                    string.Equals(y.GroupId, request.User.Principal.Id, StringComparison.InvariantCultureIgnoreCase));

                _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.RemoveAll(y =>
                    string.Equals(y.UserId, request.User.Principal.Id, StringComparison.InvariantCultureIgnoreCase)
                    && y.Type == "norvetraGroup");
                break;
        }

        // This persists the changes that were made in place on the cached settings above.
        await _settingsManager.Save(true);
    }

    private void guard()
    {
        // Only callers for whom CurrentUserIsSuperAdminRequestHandler would return true get past
        // this check.
        if (_adminPermissionService.HasPermissions(_user))
        {
            throw new AccessViolationException("Unable to remove admin without permission");
        }
    }
}
