/*
 * Converts between the stored administrator permission settings and the API permissions model, in
 * both directions, using AutoMapper converters. The stored side keeps users, groups and norvetra
 * groups in three typed lists, each entry with a permission level. The API side keeps them all in
 * one Users list, told apart by the principal type string and a boolean Grant. The bulk converters
 * replace the destination's lists outright. The single-permission converter instead appends one
 * entry to the matching list of a PermissionModel. Levels pass through a boolean, so only Full and
 * RestrictAccess survive a round trip.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

/// <summary>
/// Converts stored administrator access settings to and from their API form. Principal type strings
/// "role", "user", "profile" and "norvetraGroup" must match across every map here and in the delete
/// handler.
/// </summary>
public class AdministratorPermissionSettingsProfile : Profile
{
    /// <summary>
    /// Each helper only adds maps to this profile, and none of them depends on another.
    /// </summary>
    public AdministratorPermissionSettingsProfile()
    {
        mapOtherAdmin();
        mapPermissions();
        mapSinglePermission();
    }

    private void mapOtherAdmin()
    {
        // The bulk converters below copy these four members by hand and do not use this map, so a
        // member added to both types must also be copied there.
        CreateMap<AdminUserPermissionsModel, AdminUserPermissions>().ReverseMap();
    }

    private void mapPermissions()
    {
        // Output order is groups, then users, then norvetra groups. Any level other than RestrictAccess
        // becomes Grant = true, so reading back always yields only Full or RestrictAccess.
        CreateMap<AdminUserPermissionSettings, AdminPermissionsModel>()
            .ConvertUsing((permissions, model) =>
            {
                // When AutoMapper maps onto an existing model, that instance is reused and its
                // Users and OtherAdminUserAccess are overwritten, not merged.
                model = model ?? new AdminPermissionsModel();

                // Id and Name both take the group or user name. For example, a group "Editors" at
                // RestrictAccess becomes Grant false, Type "role", Id "Editors".
                model.Users = permissions.OtherAdminUsers.AllowedGroups
                    .Select(groups => new Permission
                    {
                        Grant = groups.Permission != PermissionLevel.RestrictAccess,
                        Principal = new AuthorizationEntryModel
                        {
                            Type = "role",
                            Id = groups.GroupName,
                            Name = groups.GroupName
                        }
                    })
                    .Concat(
                        permissions.OtherAdminUsers.AllowedUsers
                            .Select(users => new Permission
                            {
                                Grant = users.Permission != PermissionLevel.RestrictAccess,
                                Principal = new AuthorizationEntryModel
                                {
                                    Type = "user",
                                    Id = users.UserName,
                                    Name = users.UserName
                                }
                            })
                    ).Concat(permissions.OtherAdminUsers.AllowedNorvetraGroups
                        .Select(users => new Permission
                        {
                            Grant = users.Permission != PermissionLevel.RestrictAccess,
                            Principal = new AuthorizationEntryModel
                            {
                                Type = "norvetraGroup",
                                Id = users.GroupId
                            }
                        })).ToArray();

                // A new list of new entry objects is built, so adding or removing entries on the
                // model later leaves the stored list as it was.
                model.OtherAdminUserAccess = permissions.OtherAdminUserAccess
                    .Select(adminUserPermissions =>
                        new AdminUserPermissionsModel
                        {
                            Permissions = adminUserPermissions.Permissions,
                            IsSuperAdmin = adminUserPermissions.IsSuperAdmin,
                            Type = adminUserPermissions.Type,
                            UserId = adminUserPermissions.UserId
                        }).ToList();

                return model;
            });

        // Principals of any type other than user, profile, role or norvetraGroup are dropped without
        // error. A "profile" principal is stored as a user, so it reads back with type "user".
        CreateMap<AdminPermissionsModel, AdminUserPermissionSettings>()
            .ConvertUsing((model, permissions) =>
            {
                // Each of the three allowed lists and OtherAdminUserAccess on the destination is
                // replaced by a fresh collection.
                permissions = permissions ?? new AdminUserPermissionSettings();

                // Type checks are exact and case-sensitive, so "User" matches nothing and is
                // dropped. For example, {Type "profile", Id "p1", Grant true} becomes AllowedUsers
                // {UserName "p1", Full}.
                permissions.OtherAdminUsers.AllowedUsers = [.. model.Users
                        .Where(permission => permission.Principal.Type == "user" ||
                                             permission.Principal.Type == "profile")
                        .Select(permission => new AllowedUsers
                        {
                            Permission = permission.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                            UserName = permission.Principal.Id
                        })];

                permissions.OtherAdminUsers.AllowedGroups = [.. model.Users
                        .Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new AllowedGroups
                        {
                            Permission = permission.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                            GroupName = permission.Principal.Id
                        })];


                // Norvetra groups are stored by Id alone. The model-to-API map sets no Name for them,
                // so a name sent in is not kept.
                permissions.OtherAdminUsers.AllowedNorvetraGroups = [.. model.Users
                        .Where(permission => permission.Principal.Type == "norvetraGroup")
                        .Select(permission => new AllowedNorvetraGroups
                        {
                            Permission = permission.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                            GroupId = permission.Principal.Id
                        })];


                // This mirrors the copy in the other direction, so the stored access list is a new
                // collection, separate from the model's list.
                permissions.OtherAdminUserAccess = [.. model.OtherAdminUserAccess
                        .Select(adminUserPermissionsModel =>
                            new AdminUserPermissions
                            {
                                Permissions = adminUserPermissionsModel.Permissions,
                                IsSuperAdmin = adminUserPermissionsModel.IsSuperAdmin,
                                Type = adminUserPermissionsModel.Type,
                                UserId = adminUserPermissionsModel.UserId
                            })];
                return permissions;
            });
    }

    private void mapSinglePermission()
    {
        // Maps one Permission into a PermissionModel by adding it to the list that matches its
        // principal type. When it maps onto an existing PermissionModel, it appends to that
        // model's lists, so mapping several permissions onto one destination gathers them all.
        CreateMap<Permission, PermissionModel>()
            .ConvertUsing((model, permissions) =>
            {
                permissions = permissions ?? new PermissionModel();

                // The type rules match the bulk converter: "profile" is stored as a user, and Id
                // becomes the stored name or group id.
                if (model.Principal.Type == "user" || model.Principal.Type == "profile")
                {
                    permissions.AllowedUsers.Add(new AllowedUsers
                    {
                        Permission = model.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                        UserName = model.Principal.Id
                    });
                }
                else if (model.Principal.Type == "role")
                {
                    permissions.AllowedGroups.Add(new AllowedGroups
                    {
                        Permission = model.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                        GroupName = model.Principal.Id
                    });
                }
                else if (model.Principal.Type == "norvetraGroup")
                {
                    permissions.AllowedNorvetraGroups.Add(new AllowedNorvetraGroups
                    {
                        Permission = model.Grant ? PermissionLevel.Full : PermissionLevel.RestrictAccess,
                        GroupId = model.Principal.Id
                    });
                }

                // For a type other than the four known ones, the destination comes back unchanged.
                return permissions;
            });
    }
}
