/*
 * Registers AutoMapper maps between the API's quick-link and home-page models and the
 * Infrastructure page models. The constructor registers the home-page display and quick-link page
 * maps, then calls mapPermissions to add two permission converters. On the QLAPage side a page's
 * address is held as the Target of a UrlQuickLink, and it is read back from there. For
 * permissions, three stored lists, one per principal kind and each entry carrying a level, are
 * flattened into Users (View) and Owners (SuperUser). The reverse converter splits them again by
 * principal type, so a round trip can reorder entries and change principal types.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;
using QuickLinkPage = PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks.QuickLinkPage;
using Permissions = PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks.Permissions;
using HomePageDisplayModel = PriraTor.WebApps.Administration.API.Models.Pages.HomePageDisplayModel;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.QuickLinks;

/// <summary>
/// AutoMapper collects the maps registered in this constructor when a configuration is built from
/// the profile.
/// </summary>
internal class AdministrationQuickLinkPageProfile : Profile
{
    public AdministrationQuickLinkPageProfile()
    {
        // ReverseMap also registers the HomePageDisplayModel to HomePageDisplay direction, with
        // members matched by name.
        CreateMap<Infrastructure.Models.Pages.HomePageDisplay, HomePageDisplayModel>()
            .ReverseMap();

        // MemberList.Source makes configuration validation check QuickLinkPage's members. Address
        // has no same-named member on QLAPage, so it is wrapped instead: Address "a" gives Link =
        // UrlQuickLink { Target = "a" }.
        CreateMap<QuickLinkPage, QLAPage>(MemberList.Source)
            .ForMember(page => page.Link, expression =>
                expression.MapFrom(page => new UrlQuickLink {Target = page.Address}));

        // MemberList.Destination makes validation check QuickLinkPage's members. Address is read
        // back from the Link, and the as-cast yields null when Link is not a UrlQuickLink; the !
        // only silences the nullable warning and adds no runtime check.
        CreateMap<QLAPage, QuickLinkPage>(MemberList.Destination)
            .ForMember(page => page.Address, expression =>
                expression.MapFrom(page => (page.Link as UrlQuickLink)!.Target));
        
        // The permission maps are registered from the constructor so they belong to this profile
        // with the maps above.
        mapPermissions();

    }

    /// <summary>
    /// Each converter receives the destination AutoMapper passes in, which is null when mapping to
    /// a new object, and fills it. A supplied destination keeps its other members, but its lists
    /// are replaced.
    /// </summary>
    private void mapPermissions()
    {
        // Role and user entries use the stored name as both Id and Name. norvetraGroup entries carry
        // only the GroupId, so their Name stays unset.
        CreateMap<Infrastructure.Models.Pages.PermissionModel, Permissions>()
            .ConvertUsing(( 
            permissions, model) =>
            {
                // A new Permissions is created only when no destination is supplied; an existing
                // one has Users and Owners overwritten rather than merged.
                model ??= new Permissions();
                // Viewers are every View-level entry: roles first, then users, then norvetraGroups.
                // Each is marked Grant = true. Entries at any other level go into neither list.
                model.Users = permissions.AllowedGroups
                        .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                        .Select(g => new API.Models.Shared.Permissions.Models.Permission()
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(permissions.AllowedUsers
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user",
                                }
                            }))
                        .Concat(permissions.AllowedNorvetraGroups
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            }))
                        .ToArray();
                
                // Owners are built the same way as viewers, from SuperUser-level entries in the
                // same role, user, norvetraGroup order. A principal stored at both View and
                // SuperUser appears in both arrays.
                model.Owners = permissions.AllowedGroups
                        .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.SuperUser)
                        .Select(g => new API.Models.Shared.Permissions.Models.Permission
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(permissions.AllowedUsers
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.SuperUser)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user",
                                }
                            }))
                        .Concat(permissions.AllowedNorvetraGroups
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.SuperUser)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            }))
                        .ToArray();
                // ToArray has already run each query, so the returned arrays stay as they are if
                // the source lists change later.
                return model;
            });

        // Each stored list is rebuilt from matching Users entries first, then matching Owners
        // entries. The type tests are exact, case-sensitive string comparisons, so a principal
        // typed "Role" is dropped.
        CreateMap<Permissions, Infrastructure.Models.Pages.PermissionModel>()
            .ConvertUsing((model, permissions)
                =>
            {
                // As in the forward converter, a supplied destination keeps its other members
                // while its three lists are replaced.
                permissions ??= new Infrastructure.Models.Pages.PermissionModel();

                // A Grant of false is stored at level None. The reverse map keeps only View and
                // SuperUser entries, so None entries never come back as viewers or owners.
                // Principals whose type is not "role", "norvetraGroup", "user" or "profile" are
                // dropped.
                permissions.AllowedGroups = model.Users.Where(permission => permission.Principal.Type == "role").Select(
                        permission => new Infrastructure.Models.Pages.AllowedGroups
                        {
                            GroupName = permission.Principal.Id,
                            Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None,
                        })
                    .Concat(model.Owners.Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new Infrastructure.Models.Pages.AllowedGroups
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.SuperUser : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                    .ToList();

                // For norvetraGroup principals, only Principal.Id is stored, as GroupId; Name is
                // never read, which matches the forward converter never setting it.
                permissions.AllowedNorvetraGroups = model.Users.Where(permission => permission.Principal.Type == "norvetraGroup").Select(
                            permission => new Infrastructure.Models.Pages.AllowedNorvetraGroups()
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None,
                            })
                    .Concat(model.Owners.Where(permission => permission.Principal.Type == "norvetraGroup")
                        .Select(permission => new Infrastructure.Models.Pages.AllowedNorvetraGroups
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.SuperUser : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                    .ToList();

                // "profile" principals are stored as users, so a round trip turns them into type
                // "user". A Users entry {Type "profile", Id "p", Grant true} becomes AllowedUsers
                // {UserName "p", View} and maps back as {Type "user", Id "p", Name "p", Grant
                // true}. Only Id is kept, so a Name that differs from the Id is lost.
                permissions.AllowedUsers = model.Users.Where(permission =>
                            permission.Principal.Type == "user" || permission.Principal.Type == "profile").Select(
                        permission => new Infrastructure.Models.Pages.AllowedUsers()
                        {
                            UserName = permission.Principal.Id,
                            Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None,
                        })
                    .Concat(model.Owners.Where(permission =>
                            permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                        .Select(permission => new Infrastructure.Models.Pages.AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.SuperUser : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                    .ToList();

                // The three lists are fully built by ToList before the model is returned.
                return permissions;
            });
    }
}
