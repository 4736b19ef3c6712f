/*
 * Registers AutoMapper type maps that convert classification page data between API models and
 * infrastructure or page types, most of them in both directions. Simple shapes rely on
 * AutoMapper's name-based member matching, while permissions get hand-written converters. The page
 * map passes its Permissions member to whichever registered map fits that member's types.
 * MapPermissions supplies converters between a reader/manager/owner list shape and a shape of
 * group, user and workgroup lists tagged with a PermissionLevel. It also supplies a one-to-one
 * converter for single permission entries in each direction.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using PriraTor.WebApps.Administration.API.Models.Shared;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

using ClassificationCategory = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification.ClassificationCategory;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification;

/// <summary>
/// Every map is registered in the constructor, so all of them exist as soon as an instance of this
/// profile is added to a mapper configuration.
/// </summary>
class AdministrationClassificationPageProfile : Profile
{
    public AdministrationClassificationPageProfile()
    {
        // ReverseMap also registers the model-to-display direction, matching members by name both
        // ways.
        CreateMap<Infrastructure.Models.Pages.HomePageDisplay, HomePageDisplayModel>().ReverseMap();
        // MemberList.Source makes configuration validation report any ClassificationPage member
        // that no DCAPage member receives; Permissions is mapped explicitly so its conversion goes
        // through a registered type map rather than a plain assignment.
        CreateMap<ClassificationPage, DCAPage>(MemberList.Source)
            .ForMember(page => page.Permissions, cfg => cfg.MapFrom(page => page.Permissions));
        // This direction is declared on its own instead of through ReverseMap, so it validates
        // against destination members: any ClassificationPage member that no DCAPage member fills
        // is reported. It has no explicit Permissions rule, so that member is matched by name.
        CreateMap<DCAPage, ClassificationPage>(MemberList.Destination);

        // ClassificationCategory here is the aliased Infrastructure type, not a same-named type
        // from the other imported namespaces.
        CreateMap<ClassificationCategoryModel, ClassificationCategory>().ReverseMap();
        CreateMap<QueueLookupModel, QueueLookup>().ReverseMap();
        CreateMap<PageTargetModel, PageTarget>().ReverseMap();

        // The full name pins the destination to the Processing type, so the map does not depend on
        // which imported namespace a bare QueueTarget would resolve to.
        CreateMap<QueueTargetModel, PriraTor.WebApps.Administration.Pages.Indexing.Processing.QueueTarget>().ReverseMap();

        CreateMap<QueueTypeTargetModel, PriraTor.WebApps.Administration.Pages.Indexing.Processing.QueueTypeTarget>().ReverseMap();

        // Registration order inside a profile does not matter here, because AutoMapper resolves
        // member maps when the configuration is built, not when CreateMap runs.
        MapPermissions();
    }

    /// <summary>
    /// Registers four converters with ConvertUsing, which replaces AutoMapper's member-by-member
    /// mapping for those type pairs. Adding a member to any of these types therefore needs a
    /// matching change here. The list converters build their Permission objects themselves and do
    /// not go through the single-entry converters.
    /// </summary>
    private void MapPermissions()
    {
        // Splits each of the readers, managers and owners lists into three outputs by principal
        // type. "role" entries become groups, "user" and "profile" entries become users, and
        // "norvetraGroup" entries become workgroup entries. Entries of any other type are dropped. In
        // each output, readers come first, then managers, then owners. A principal listed in
        // several lists yields several entries.
        CreateMap<API.Models.Apps.Classification.Permissions, PermissionModel>().ConvertUsing((permissions, model, ctx) => new PermissionModel
        {
            AllowedGroups = permissions.Users
                .Where(permission => permission.Principal.Type == "role")
                .Select(permission => new AllowedGroups
                {
                    GroupName = permission.Principal.Id,
                    Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.Unprotected
                })
                .Concat(permissions.Managers
                    .Where(permission => permission.Principal.Type == "role")
                    .Select(permission => new AllowedGroups
                        {
                            GroupName = permission.Principal.Id,
                            Permission = permission.Grant ? PermissionLevel.Manage : PermissionLevel.Unprotected
                        }
                    )
                )
                .Concat(
                    permissions.Owners
                        .Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new AllowedGroups
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Security : PermissionLevel.Unprotected
                            }
                        )
                )
                .ToList(),
            AllowedUsers = permissions.Users
                .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                .Select(permission => new AllowedUsers
                {
                    UserName = permission.Principal.Id,
                    Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.Unprotected
                })
                .Concat(permissions.Managers
                    .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                    .Select(permission => new AllowedUsers
                        {
                            UserName = permission.Principal.Id,
                            Permission = permission.Grant ? PermissionLevel.Manage : PermissionLevel.Unprotected
                        }
                    )
                )
                .Concat(
                    permissions.Owners
                        .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                        .Select(permission => new AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Security : PermissionLevel.Unprotected
                            }
                        )
                )
                .ToList(),
            AllowedNorvetraGroups = permissions.Users
                .Where(permission => permission.Principal.Type == "norvetraGroup")
                .Select(permission => new AllowedNorvetraGroups
                {
                    GroupId = permission.Principal.Id,
                    Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.Unprotected
                })
                .Concat(permissions.Managers
                    .Where(permission => permission.Principal.Type == "norvetraGroup")
                    .Select(permission => new AllowedNorvetraGroups
                        {
                            GroupId = permission.Principal.Id,
                            Permission = permission.Grant ? PermissionLevel.Manage : PermissionLevel.Unprotected
                        }
                    )
                )
                .Concat(
                    permissions.Owners
                        .Where(permission => permission.Principal.Type == "norvetraGroup")
                        .Select(permission => new AllowedNorvetraGroups
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Security : PermissionLevel.Unprotected
                            }
                        )
                )
                .ToList()
        });

        // Converts a stored permission entry to the API shape: Allow becomes Grant, and Type,
        // Agent and Name become the principal's Type, Id and Name.
        CreateMap<Infrastructure.Models.Shared.Permission, Models.Shared.Permissions.Models.Permission>()
            .ConvertUsing((permission, model, ctx) =>
            {
                // When Map is called with an existing destination, that object is updated and
                // returned; with no destination, a new one is created.
                model ??= new Models.Shared.Permissions.Models.Permission();

                model.Grant = permission.Allow;
                // Principal is always replaced by a new entry, so any principal already on a
                // reused destination is discarded rather than edited.
                model.Principal = new AuthorizationEntryModel
                {
                    Type = permission.Type,
                    Id = permission.Agent,
                    Name = permission.Name
                };

                return model;
            });

        // Inverse of the converter above; Principal must be set on the source, since its Type, Id
        // and Name are read directly.
        CreateMap<Models.Shared.Permissions.Models.Permission, Infrastructure.Models.Shared.Permission>()
            .ConvertUsing((model, permission, ctx) =>
            {
                // Reuses a destination object passed to Map, so mapping onto an existing entry
                // overwrites its four fields in place.
                permission ??= new Infrastructure.Models.Shared.Permission();

                permission.Allow = model.Grant;
                permission.Type = model.Principal.Type;
                permission.Agent = model.Principal.Id;
                permission.Name = model.Principal.Name;

                return permission;
            });
        
        // Rebuilds the three lists from PermissionLevel. Manage entries go to Managers and
        // Security entries to Owners, both with Grant true. Read and Unprotected entries go to
        // Users, granted only for Read, and other levels are dropped. Each list holds groups, then
        // users, then workgroups. Groups and users take both Id and Name from their name field, as
        // "role" and "user"; workgroups get only an Id. Example: a denied "profile" owner X
        // becomes an Unprotected user X, then comes back here as a denied "user" X under Users,
        // not Owners.
        CreateMap<PermissionModel, API.Models.Apps.Classification.Permissions>().ConvertUsing((model, permissions, ctx) => new API.Models.Apps.Classification.Permissions
        {
            Managers = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Manage)
                .Select(g => new Models.Shared.Permissions.Models.Permission
                {
                    Grant = true,
                    Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                    {
                        Id = g.GroupName, Name = g.GroupName,
                        Type = "role"
                    }
                })
                .Concat(model.AllowedUsers.Where(p =>
                        p.Permission == PermissionLevel.Manage).Select(u => new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.UserName, Name = u.UserName,
                            Type = "user"
                        }
                    }))
                .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Manage).Select(u =>
                    new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.GroupId, Type = "norvetraGroup"
                        }
                    }))
                .ToArray(),

            Owners = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Security)
                .Select(g => new Models.Shared.Permissions.Models.Permission
                {
                    Grant = true,
                    Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                    {
                        Id = g.GroupName, Name = g.GroupName,
                        Type = "role"
                    }
                })
                .Concat(model.AllowedUsers.Where(p =>
                        p.Permission == PermissionLevel.Security).Select(u => new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.UserName, Name = u.UserName,
                            Type = "user"
                        }
                    }))
                .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Security).Select(u =>
                    new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.GroupId, Type = "norvetraGroup"
                        }
                    }))
                .ToArray(),
            
            Users = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.Unprotected)
                .Select(g => new Models.Shared.Permissions.Models.Permission
                {
                    Grant = g.Permission == PermissionLevel.Read,
                    Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                    {
                        Id = g.GroupName, Name = g.GroupName,
                        Type = "role"
                    }
                })
                .Concat(model.AllowedUsers.Where(p =>
                        p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.Unprotected).Select(u => new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = u.Permission == PermissionLevel.Read,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.UserName, Name = u.UserName,
                            Type = "user"
                        }
                    }))
                .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.Unprotected).Select(u =>
                    new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = u.Permission == PermissionLevel.Read,
                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                        {
                            Id = u.GroupId,
                            Type = "norvetraGroup"
                        }
                    }))
                .ToArray()
        });
    }
}
