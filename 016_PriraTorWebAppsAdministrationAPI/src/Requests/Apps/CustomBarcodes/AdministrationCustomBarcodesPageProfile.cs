/*
 * An AutoMapper profile that converts between CustomBarcodesPage and CBGPage in both directions.
 * Going to CBGPage, the nested Settings object is flattened onto the page; going back, Settings is
 * rebuilt from the whole page. mapPermissions adds converters between PermissionModel, which keeps
 * per-kind lists of groups, users and GroupId groups each with a level, and Permissions, which
 * keeps flat Users and Owners grant lists tagged by principal type. The two private helpers only
 * register maps, so the constructor must call them.
 */
using System;
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using Permission = PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models.Permission;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes;

class AdministrationCustomBarcodesPageProfile : Profile
{
    /// <summary>
    /// A separate configuration holding only FieldModelProfile. Because the field is static, it is
    /// built once per process rather than once per profile instance.
    /// </summary>
    private static readonly IMapper FieldMapper =
        new MapperConfiguration(expression => { expression.AddProfile<FieldModelProfile>(); }).CreateMapper();

    private readonly ILogger _logger = Log.ForContext<AdministrationCustomBarcodesPageProfile>();

    public AdministrationCustomBarcodesPageProfile()
    {
        // ReverseMap registers the opposite direction as well, so both directions match members by
        // name.
        CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();

        // MemberList.Source makes configuration validation require that every source member is
        // mapped, rather than every destination member.
        CreateMap<CustomBarcodesPage, CBGPage>(MemberList.Source)
            .ForMember(page => page.Permissions, cfg =>
            {
                // This goes through whatever map the configuration holds for the two Permissions
                // types, such as the converters registered in mapPermissions.
                cfg.MapFrom(page => page.Permissions);
            })
            .AfterMap((page, bcgPage, ctx) =>
            {
                // This runs after the member mapping and writes into the same destination instance
                // through the Settings-to-CBGPage map. Any value it sets therefore overwrites one
                // that member mapping already set. If Settings is null, the page keeps its
                // member-mapped values.
                ctx.Mapper.Map(page.Settings, bcgPage);
            });

        CreateMap<CBGPage, CustomBarcodesPage>()
            .ForMember(model => model.Settings, cfg =>
            {
                // The whole page is the source here, so the CBGPage-to-Settings map in mapSettings
                // picks AuditLogFilePath and SupportedBarcodeTypes from the page's own members.
                cfg.MapFrom(page => page);
            });

        // CreateMap only registers maps while the profile is being built, so these helpers have to
        // be called from the constructor.
        mapSettings();
        mapPermissions();
    }

    private void mapSettings()
    {
        CreateMap<CBGPage, Settings>()
            .ForMember(setting => setting.AuditLogFilePath, cfg =>
            {
                cfg.MapFrom(page => page.AuditLogFilePath);
            })
            .ForMember(setting => setting.SupportedBarcodeTypes, cfg =>
            {
                cfg.MapFrom(page => page.SupportedBarcodeTypes);
            });

        // Source-list validation again: only the members of Settings must all be accounted for.
        CreateMap<Settings, CBGPage>(MemberList.Source)
            .ForMember(page => page.AuditLogFilePath, cfg =>
            {
                cfg.MapFrom(setting => setting.AuditLogFilePath);
            })
            .ForMember(page => page.SupportedBarcodeTypes, cfg =>
            {
                cfg.MapFrom(setting => setting.SupportedBarcodeTypes);
            });
    }

    private void mapPermissions()
    {
        CreateMap<PermissionModel, Permissions>()
            .ConvertUsing((permissions, model) =>
            {
                // AutoMapper passes the existing destination when mapping onto an object, and null
                // otherwise, so a fresh Permissions is created only in the second case.
                model ??= new Permissions();
                // Read grants are gathered in a fixed order: groups as "role", then users, then
                // groups keyed by GroupId as "norvetraGroup". Entries at any level other than Read or
                // Owner appear in neither list, so a None entry is lost when mapping back.
                model.Users = permissions.AllowedGroups
                    .Where(p => p.Permission == PermissionLevel.Read)
                    .Select(g => new Permission
                    {
                        Grant = true,
                        Principal = new()
                        {
                            Id = g.GroupName,
                            Name = g.GroupName,
                            Type = "role"
                        }
                    })
                    .Concat(permissions.AllowedUsers
                        .Where(p => p.Permission == PermissionLevel.Read)
                        .Select(u => new Permission
                        {
                            Grant = true,
                            Principal = new()
                            {
                                Id = u.UserName,
                                Name = u.UserName,
                                Type = "user"
                            }
                        }))
                    .Concat(permissions.AllowedNorvetraGroups
                        .Where(p => p.Permission == PermissionLevel.Read)
                        .Select(u => new Permission
                        {
                            Grant = true,
                            Principal = new()
                            {
                                Id = u.GroupId,
                                Type = "norvetraGroup"
                            }
                        }))
                    .ToArray();
                // Owners is built the same way and in the same order, keeping only Owner-level
                // entries. GroupId groups get no Name in either list.
                model.Owners = permissions.AllowedGroups
                    .Where(p => p.Permission == PermissionLevel.Owner)
                    .Select(g => new Permission
                    {
                        Grant = true,
                        Principal = new()
                        {
                            Id = g.GroupName,
                            Name = g.GroupName,
                            Type = "role"
                        }
                    })
                    .Concat(permissions.AllowedUsers
                        .Where(p => p.Permission == PermissionLevel.Owner)
                        .Select(u => new Permission
                        {
                            Grant = true,
                            Principal = new()
                            {
                                Id = u.UserName,
                                Name = u.UserName,
                                Type = "user"
                            }
                        }))
                    .Concat(permissions.AllowedNorvetraGroups
                        .Where(p => p.Permission == PermissionLevel.Owner)
                        .Select(u => new Permission
                        {
                            Grant = true,
                            Principal = new()
                            {
                                Id = u.GroupId,
                                Type = "norvetraGroup"
                            }
                        }))
                    .ToArray();

                // The result has exactly two lists, so an entry whose principal appears in both
                // Read and Owner form produces one grant in each.
                return model;
            });

        CreateMap<Permissions, PermissionModel>()
            .ConvertUsing((model, permissions) =>
            {
                // Same rule as above: reuse the destination when one is given.
                permissions ??= new PermissionModel();

                // Example: a Users grant {Type "role", Id "admins", Grant true} becomes
                // AllowedGroups {GroupName "admins", Read}. The same grant with Grant false
                // becomes None. An Owners grant becomes Owner. Principal.Name is ignored; Id alone
                // supplies GroupName.
                permissions.AllowedGroups = model.Users
                    .Where(permission => permission.Principal.Type == "role")
                    .Select(permission => new AllowedGroups
                    {
                        GroupName = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    })
                    .Concat(model.Owners.Where(permission => permission.Principal.Type == "role").Select(permission =>
                        new AllowedGroups
                        {
                            GroupName = permission.Principal.Id,
                            Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                        })).ToList();

                // Only "norvetraGroup" principals land here. Users entries come before Owners
                // entries, so the same GroupId can appear twice with different levels.
                permissions.AllowedNorvetraGroups = model.Users
                    .Where(permission => permission.Principal.Type == "norvetraGroup")
                    .Select(permission => new AllowedNorvetraGroups
                    {
                        GroupId = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    })
                    .Concat(model.Owners.Where(permission => permission.Principal.Type == "norvetraGroup").Select(permission =>
                        new AllowedNorvetraGroups
                        {
                            GroupId = permission.Principal.Id,
                            Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                        })).ToList();

                // Both "user" and "profile" principals become users. Mapping back then tags them
                // all as "user", so the "profile" type does not survive a round trip. Principals
                // of any other type are dropped from every list.
                permissions.AllowedUsers = model.Users
                    .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                    .Select(permission => new AllowedUsers
                    {
                        UserName = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    })
                    .Concat(model.Owners
                        .Where(permission => permission.Principal.Type == "user" ||
                                             permission.Principal.Type == "profile").Select(permission =>
                            new AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                            })).ToList();

                // The three lists are replaced outright, not merged, so any entries the
                // destination held before are lost.
                return permissions;
            });
    }
}
