/*
 * Configures AutoMapper conversions between the nested barcode coversheet page (BarcodesPage, with
 * Fields, Settings and Permissions) and the flat BCGPage that holds every setting as its own
 * property. Going to BCGPage, members are copied first, then two after-map steps run: one copies
 * the nested Settings onto the page, and the next takes RequiresAuthentication from the
 * permissions. Going back, Settings is rebuilt from the whole flat page, the fields pass through
 * FindFieldConverterDecorator, and the authentication flag is put back into the permissions. The
 * helper maps for settings and permissions are registered by the constructor, and the page maps
 * use them when a mapping runs.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet;

using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Fields;
using Infrastructure.Models.Pages;
using Infrastructure.Models.Pages.BarcodeCoversheet;
using Models.Pages;
using Serilog;

    /// <summary>
    /// Apps/BarcodeCoversheet: Administration Barcode page profile.
    /// </summary>
    /// <seealso cref="Profile" />
    internal partial class AdministrationBarcodePageProfile : Profile
    {
        /// <summary>
        /// A separate static mapper built only from FieldModelProfile. It is shared by every
        /// instance and is independent of the configuration this profile is added to.
        /// </summary>
        private static readonly global::AutoMapper.IMapper FieldMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<Models.Shared.Fields.Converters.FieldModelProfile>();
        }).CreateMapper();

        /// <summary>
        /// Serilog logger whose source context is this profile type.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<AdministrationBarcodePageProfile>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationBarcodePageProfile"/> class.
        /// </summary>
        public AdministrationBarcodePageProfile()
        {
            // ReverseMap registers HomePageDisplayModel to HomePageDisplay as well, matching
            // members by name in both directions.
            CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();

            // MemberList.Source makes configuration validation require every BarcodesPage member
            // to be mapped. Settings is excluded from that check because it has no matching
            // destination member and is copied in the first AfterMap instead.
            CreateMap<BarcodesPage, BCGPage>(MemberList.Source)
                .ForSourceMember(page => page.Settings, opt => opt.DoNotValidate())
                .ForMember(
                    page => page.Permissions,
                    cfg => cfg.MapFrom(
                        page => page.Permissions))
                .AfterMap((page, bcgPage, ctx) =>
                {
                    // Maps into the existing bcgPage through the Settings to BCGPage map in
                    // mapSettings, so members already set on bcgPage and not targeted by that map
                    // keep their values.
                    ctx.Mapper.Map<Settings, BCGPage>(page.Settings, bcgPage);
                })
                .AfterMap((page, bcgPage) =>
                {
                    // Runs after the Settings copy, which also writes RequiresAuthentication, so
                    // the permissions flag wins. For example, Settings true and Permissions false
                    // leaves the page false.
                    bcgPage.RequiresAuthentication = page.Permissions.RequiresAuthentication;
                })
                ;
            // Validation is done against the destination, so every BarcodesPage member needs a
            // mapping. Members not listed here, such as Permissions, are matched by name and use
            // the converters in mapPermissions.
            CreateMap<BCGPage, BarcodesPage>(MemberList.Destination)
                .ForMember(
                    model => model.Fields,
                    cfg => cfg.MapFrom(page => new FindFieldConverterDecorator(page.Fields)))
                .ForMember(
                    model => model.Settings,
                    cfg => cfg.MapFrom(page => page))
                .AfterMap((bcgPage, page) =>
                {
                    // The Permissions to PermissionModel converter assigns only the three
                    // principal lists, so the flag is copied from the flat page here, after the
                    // member maps have run.
                    page.Permissions.RequiresAuthentication = bcgPage.RequiresAuthentication;
                })
                ;

            // These calls only register maps. The MapFrom and AfterMap lookups above find them
            // when mapping runs, so their order here has no effect.
            mapSettings();
            mapFields();
            mapPermissions();
        }

        /// <summary>
        /// Maps the settings.
        /// </summary>
        private void mapSettings()
        {
            // Default member-list validation is done against the destination, so every Settings
            // member must be covered. The reverse page map uses this map when it builds Settings
            // from the whole page.
            CreateMap<BCGPage, Settings>()
                .ForMember(
                    setting => setting.AuditLogFilePath,
                    cfg => cfg.MapFrom(
                        page => page.AuditLogFilePath))
                .ForMember(
                    setting => setting.BarcodeColumns, cfg => cfg.MapFrom(page => page.BarcodeColumns))
                .ForMember(
                    setting => setting.BarcodeDpi, cfg => cfg.MapFrom(page => page.BarcodeDpi))
                .ForMember(
                    setting => setting.BarcodeType, cfg => cfg.MapFrom(page => page.BarcodeType))
                .ForMember(
                    setting => setting.GeneratedByField,
                    cfg => cfg.MapFrom(page => page.GeneratedByField))
                .ForMember(
                    setting => setting.OutputFormat, cfg => cfg.MapFrom(page => page.OutputFormat))
                .ForMember(
                    setting => setting.DataFormat,
                    cfg => cfg.MapFrom(page => page.DataFormat))
                .ForMember(
                    setting => setting.RequiresAuthentication,
                    cfg => cfg.MapFrom(page => page.RequiresAuthentication))
                .ForMember(
                    setting => setting.GenerateButtonText,
                    cfg => cfg.MapFrom(page => page.GenerateButtonText))
                .ForMember(
                    setting => setting.BarcodeDataLabel,
                    cfg => cfg.MapFrom(page => page.BarcodeDataLabel))
                .ForMember(
                    setting => setting.AutomaticallyPrint,
                    cfg => cfg.MapFrom(page => page.AutomaticallyPrint))
                .ForMember(
                    setting => setting.FooterText,
                    cfg => cfg.MapFrom(page => page.FooterText))
                ;

            // MemberList.Source validates only the Settings side, so BCGPage members outside
            // Settings, such as Fields and Permissions, need no mapping here. The first AfterMap
            // of the BarcodesPage map runs this map into an existing page, which overwrites the
            // twelve listed members.
            CreateMap<Settings, BCGPage>(MemberList.Source)
                .ForMember(
                    page => page.AuditLogFilePath,
                    cfg => cfg.MapFrom(
                        setting => setting.AuditLogFilePath))
                .ForMember(
                    page => page.BarcodeColumns, cfg => cfg.MapFrom(setting => setting.BarcodeColumns))
                .ForMember(
                    page => page.BarcodeDpi, cfg => cfg.MapFrom(setting => setting.BarcodeDpi))
                .ForMember(
                    page => page.BarcodeType, cfg => cfg.MapFrom(setting => setting.BarcodeType))
                .ForMember(
                    page => page.GeneratedByField,
                    cfg => cfg.MapFrom(setting => setting.GeneratedByField))
                .ForMember(
                    page => page.OutputFormat, cfg => cfg.MapFrom(setting => setting.OutputFormat))
                .ForMember(
                    page => page.DataFormat,
                    cfg => cfg.MapFrom(setting => setting.DataFormat))
                .ForMember(
                    page => page.RequiresAuthentication,
                    cfg => cfg.MapFrom(setting => setting.RequiresAuthentication))
                .ForMember(
                    page => page.GenerateButtonText,
                    cfg => cfg.MapFrom(setting => setting.GenerateButtonText))
                .ForMember(
                    page => page.BarcodeDataLabel,
                    cfg => cfg.MapFrom(setting => setting.BarcodeDataLabel))
                .ForMember(
                    page => page.AutomaticallyPrint,
                    cfg => cfg.MapFrom(setting => setting.AutomaticallyPrint))
                .ForMember(
                    page => page.FooterText,
                    cfg => cfg.MapFrom(setting => setting.FooterText))
                ;
        }

        /// <summary>
        /// Maps the permissions.
        /// </summary>
        private void mapPermissions()
        {
            // Stored form has only Users (viewers) and Owners lists; each model entry goes to
            // exactly one of them by its PermissionLevel, and entries at any other level, such as
            // NONE, are dropped. Each stored list keeps its source order: groups first, then
            // users, then norvetraGroup entries.
            CreateMap<PermissionModel, Permissions>()
                .ConvertUsing((permissions, model) =>
                {
                    // When mapping into an existing Permissions, that instance is reused and only
                    // Users and Owners are replaced. Otherwise a new instance is created.
                    model ??= new Permissions();

                    // Every produced entry has Grant set to true. Groups and users use their name
                    // for both Id and Name. For example, groups G1 at VIEWER and G2 at OWNER, plus
                    // user u1 at NONE, give Users with one role entry for G1, Owners with one role
                    // entry for G2, and no entry for u1.
                    model.Users =
                        permissions.AllowedGroups.Where(p => p.Permission == PermissionLevel.VIEWER)
                            .Select(g => new Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                {
                                    Id = g.GroupName,
                                    Name = g.GroupName,
                                    Type = "role",
                                },
                            })
                            .Concat(
                                permissions.AllowedUsers.Where(p => p.Permission == PermissionLevel.VIEWER)
                                    .Select(u => new Models.Shared.Permissions.Models.Permission
                                    {
                                        Grant = true,
                                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                        {
                                            Id = u.UserName,
                                            Name = u.UserName,
                                            Type = "user",
                                        },
                                    }))
                            .Concat(
                                permissions.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.VIEWER)
                                    .Select(u => new Models.Shared.Permissions.Models.Permission
                                    {
                                        Grant = true,
                                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                        {
                                            Id = u.GroupId,
                                            Type = "norvetraGroup",
                                        },
                                    }))
                            .ToArray();

                    // Same building steps as Users, filtered on OWNER. A principal listed at both
                    // levels therefore appears in both arrays.
                    model.Owners =
                        permissions.AllowedGroups.Where(p => p.Permission == PermissionLevel.OWNER)
                            .Select(g => new Models.Shared.Permissions.Models.Permission
                            {
                                Grant = true,
                                Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                {
                                    Id = g.GroupName,
                                    Name = g.GroupName,
                                    Type = "role",
                                },
                            })
                            .Concat(
                                permissions.AllowedUsers.Where(p => p.Permission == PermissionLevel.OWNER)
                                    .Select(u => new Models.Shared.Permissions.Models.Permission
                                    {
                                        Grant = true,
                                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                        {
                                            Id = u.UserName,
                                            Name = u.UserName,
                                            Type = "user",
                                        },
                                    }))
                            .Concat(
                                permissions.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.OWNER)
                                    .Select(u => new Models.Shared.Permissions.Models.Permission
                                    {
                                        Grant = true,
                                        Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel
                                        {
                                            Id = u.GroupId,
                                            Type = "norvetraGroup",
                                        },
                                    }))
                            .ToArray();

                    // The converter returns the instance it filled, which is either the reused
                    // destination or the new one.
                    return model;
                });

            // Users and Owners are split back by Principal.Type. "role" goes to groups,
            // "norvetraGroup" to norvetra groups, and "user" or "profile" to users. Any other type
            // is dropped. In each list, the Users-derived entries come before the Owners-derived
            // ones.
            CreateMap<Permissions, PermissionModel>()
                .ConvertUsing((model, permissions) =>
                {
                    // Reuses a destination PermissionModel when one is supplied, but the three
                    // principal lists are always replaced, never merged.
                    permissions ??= new PermissionModel();
                    // Group names come from Principal.Id, not Name. An entry with Grant false
                    // becomes NONE, and the forward converter would then drop it, so denials do
                    // not survive a round trip.
                    permissions.AllowedGroups = model.Users.Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new AllowedGroups
                        {
                            GroupName = permission.Principal.Id,
                            Permission =
                                permission.Grant ? PermissionLevel.VIEWER : PermissionLevel.NONE,
                        })
                        .Concat(model.Owners.Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups
                            {
                                GroupName = permission.Principal.Id,
                                Permission =
                                    permission.Grant ? PermissionLevel.OWNER : PermissionLevel.NONE,
                            }))
                        .ToList();
                    // norvetraGroup entries store only GroupId; the forward map sets no Name for them,
                    // so Name is empty after any round trip.
                    permissions.AllowedNorvetraGroups = model.Users
                        .Where(permission => permission.Principal.Type == "norvetraGroup")
                        .Select(permission => new AllowedNorvetraGroups
                        {
                            GroupId = permission.Principal.Id,
                            Permission =
                                permission.Grant ? PermissionLevel.VIEWER : PermissionLevel.NONE,
                        })
                        .Concat(model.Owners.Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups
                            {
                                GroupId = permission.Principal.Id,
                                Permission =
                                    permission.Grant ? PermissionLevel.OWNER : PermissionLevel.NONE,
                            }))
                        .ToList();
                    // "profile" principals become users too, and the forward converter writes them
                    // back with type "user". A profile entry with Id p1 therefore returns as a
                    // user entry with Id and Name p1.
                    permissions.AllowedUsers = model.Users
                        .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                        .Select(permission => new AllowedUsers
                        {
                            UserName = permission.Principal.Id,
                            Permission =
                                permission.Grant ? PermissionLevel.VIEWER : PermissionLevel.NONE,
                        })
                        .Concat(model.Owners
                            .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                            .Select(permission => new AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission =
                                    permission.Grant ? PermissionLevel.OWNER : PermissionLevel.NONE,
                            }))
                        .ToList();

                    // Any members of a reused PermissionModel other than the three lists, such as
                    // RequiresAuthentication, are left as they were. The BCGPage to BarcodesPage
                    // map sets that flag afterwards.
                    return permissions;
                });
        }
    }
