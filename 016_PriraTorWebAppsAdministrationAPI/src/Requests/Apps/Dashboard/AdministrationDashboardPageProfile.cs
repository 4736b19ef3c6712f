/*
 * Defines the AutoMapper profile that converts dashboard pages and their permissions between the
 * API models and the stored page models. The constructor registers the page and home-page-display
 * maps, then calls helper methods that add the field, data panel and permission maps to the same
 * profile. The two permission converters turn the stored per-principal lists (groups, users,
 * norvetraGroups, each with a level) into API Users and Owners arrays of grant entries, and back.
 * The page map relies on the permission maps to fill Permissions, so they must be part of the same
 * configuration.
 */
using System;
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.Converter;
using Field = PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.Field;
using DPDPage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard.DPDPage;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard
{
    internal partial class AdministrationDashboardPageProfile : Profile
    {
        /// <summary>
        /// Serilog logger whose events carry this profile's type as their source context; each
        /// profile instance gets its own.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<AdministrationDashboardPageProfile>();

        /// <summary>
        /// Two static mappers, each built once from a single profile and shared by every instance
        /// of this profile; they sit apart from the mapper configuration this profile is added to.
        /// </summary>
        private static readonly IMapper
            FieldMapper = new MapperConfiguration(expression =>
                            expression.AddProfile<FieldModelProfile>()).CreateMapper(),
                        DataPanelMapper = new MapperConfiguration(expression =>
                            expression.AddProfile<DataPanelProfile>()).CreateMapper();

        /// <summary>
        /// Every map is registered here, because AutoMapper reads a profile's maps when the profile
        /// is constructed and added to a configuration.
        /// </summary>
        public AdministrationDashboardPageProfile()
        {

            // ReverseMap creates the opposite map too, so home page display settings convert in
            // both directions by matching member names.
            CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();
            // MemberList.Source makes configuration validation require every DashboardPage member
            // to be used. The explicit Permissions member map goes through the
            // PermissionModel-to-Permissions direction registered in mapPermissions.
            CreateMap<DashboardPage, DPDPage>(MemberList.Source)
                .ForMember(page => page.Permissions, cfg => cfg.MapFrom(page => page.Permissions));
            // MemberList.Destination makes validation require every DashboardPage member to be
            // filled. Fields are mapped from a FindFieldConverterDecorator wrapped around
            // page.Fields instead of from page.Fields directly, so the configuration must be able
            // to turn that decorator into the Fields type.
            CreateMap<DPDPage, DashboardPage>(MemberList.Destination)
                .ForMember(model => model.Fields, cfg => cfg.MapFrom(page => new FindFieldConverterDecorator(page.Fields)));

            // These calls add the rest of the maps to this same profile, so a single configuration
            // that loads this profile gets all of them.
            mapFields();
            mapDataPanels();
            mapPermissions();
        }

        /// <summary>
        /// Registers both permission directions as full custom converters. AutoMapper runs none of
        /// its member matching here, so every target property is set by the lambdas alone.
        /// </summary>
        private void mapPermissions()
        {
            CreateMap<PermissionModel, Models.Apps.Dashboard.Permissions>()
                .ConvertUsing((permissions, model) =>
                {
                    // The destination may be null when this map runs on its own, so a fresh
                    // Permissions object is created; otherwise the given instance is overwritten.
                    // AllowedGroups, AllowedUsers and AllowedNorvetraGroups must be non-null, or the
                    // Where calls throw.
                    model = model ?? new Models.Apps.Dashboard.Permissions();
                    // Only View and Owner levels are projected, and every entry produced is a
                    // grant. Any other stored level, None included, is left out of both arrays.
                    // Roles are listed first, then users, then norvetraGroups, and each type keeps its
                    // stored order.
                    model.Users = permissions.AllowedGroups.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                                      .Select(g => new Models.Shared.Permissions.Models.Permission()
                                      {
                                          Grant = true,
                                          Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                          {
                                              Id = g.GroupName,
                                              Name = g.GroupName,
                                              Type = "role"
                                          }
                                      })
                                      .Concat(permissions.AllowedUsers.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                                                         .Select(u => new Models.Shared.Permissions.Models.Permission()
                                                         {
                                                             Grant = true,
                                                             Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                                             {
                                                                 Id = u.UserName,
                                                                 Name = u.UserName,
                                                                 Type = "user"
                                                             }
                                                         }))
                                      .Concat(permissions.AllowedNorvetraGroups.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.View)
                                                         .Select(u => new Models.Shared.Permissions.Models.Permission()
                                                         {
                                                             Grant = true,
                                                             Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                                             {
                                                                 Id = u.GroupId,
                                                                 Type = "norvetraGroup"
                                                             }
                                                         }))
                                      .ToArray();
                    // Owners follows the same steps as Users but keeps only Owner entries. For
                    // example, groups [admins:Owner, staff:View] and users [ann:View] give Users =
                    // [role staff, user ann] and Owners = [role admins].
                    model.Owners = permissions.AllowedGroups.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                                      .Select(g => new Models.Shared.Permissions.Models.Permission()
                                      {
                                          Grant = true,
                                          Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                          {
                                              Id = g.GroupName,
                                              Name = g.GroupName,
                                              Type = "role"
                                          }
                                      })
                                      .Concat(permissions.AllowedUsers.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                                                         .Select(u => new Models.Shared.Permissions.Models.Permission()
                                                         {
                                                             Grant = true,
                                                             Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                                             {
                                                                 Id = u.UserName,
                                                                 Name = u.UserName,
                                                                 Type = "user"
                                                             }
                                                         }))
                                      .Concat(permissions.AllowedNorvetraGroups.Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                                                         .Select(u => new Models.Shared.Permissions.Models.Permission()
                                                         {
                                                             Grant = true,
                                                             Principal = new Models.Shared.Permissions.Models.AuthorizationEntryModel()
                                                             {
                                                                 Id = u.GroupId,
                                                                 Type = "norvetraGroup"
                                                             }
                                                         }))
                                      .ToArray();

                    // The destination instance is returned, so when one was supplied its other
                    // properties stay as they were and only Users and Owners are replaced.
                    return model;
                });

            // Reverse converter from the API model to the stored model. Users, Owners and each
            // entry's Principal must be non-null, or the Where and Select calls throw.
            CreateMap<Models.Apps.Dashboard.Permissions, PermissionModel>()
                .ConvertUsing((model, permissions) =>
                {
                    // As in the forward direction, a missing destination gets a new
                    // PermissionModel. A supplied one keeps its other properties, but all three
                    // lists are replaced.
                    permissions = permissions ?? new PermissionModel();

                    // Viewer entries come first and owner entries follow, and nothing removes
                    // duplicates. A role listed in both Users and Owners is stored twice, once at
                    // View and once at Owner. A principal of any type other than role, norvetraGroup,
                    // user or profile is dropped without notice.
                    permissions.AllowedGroups = model.Users.Where(permission => permission.Principal.Type == "role")
                                                     .Select(permission => new AllowedGroups()
                                                     {
                                                         GroupName = permission.Principal.Id,
                                                         Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None
                                                     })
                                                     .Concat(model.Owners.Where(permission => permission.Principal.Type == "role")
                                                                 .Select(permission => new AllowedGroups()
                                                                 {
                                                                     GroupName = permission.Principal.Id,
                                                                     Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.Owner : Infrastructure.Models.Pages.PermissionLevel.None
                                                                 }))
                                                     .ToList();

                    // Group grants key on the group's id and user grants on the user name, because
                    // both directions use these identifiers. An norvetraGroup principal carries only an
                    // Id, so on the way back its GroupId comes from Principal.Id.
                    permissions.AllowedNorvetraGroups = model.Users.Where(permission => permission.Principal.Type == "norvetraGroup")
                                                     .Select(permission => new AllowedNorvetraGroups()
                                                     {
                                                         GroupId = permission.Principal.Id,
                                                         Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None
                                                     })
                                                     .Concat(model.Owners.Where(permission => permission.Principal.Type == "norvetraGroup")
                                                                 .Select(permission => new AllowedNorvetraGroups()
                                                                 {
                                                                     GroupId = permission.Principal.Id,
                                                                     Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.Owner : Infrastructure.Models.Pages.PermissionLevel.None
                                                                 }))
                                                     .ToList();


                    // Both "user" and "profile" principals become AllowedUsers keyed by
                    // Principal.Id, so a profile entry comes back as type "user" after a round
                    // trip. An entry with Grant false is stored at level None, and the forward
                    // converter then drops it because it only projects View and Owner.
                    permissions.AllowedUsers = model.Users.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                                                    .Select(permission => new AllowedUsers()
                                                    {
                                                        UserName = permission.Principal.Id,
                                                        Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.View : Infrastructure.Models.Pages.PermissionLevel.None
                                                    })
                                                    .Concat(model.Owners.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                                                                 .Select(permission => new AllowedUsers()
                                                                 {
                                                                     UserName = permission.Principal.Id,
                                                                     Permission = permission.Grant ? Infrastructure.Models.Pages.PermissionLevel.Owner : Infrastructure.Models.Pages.PermissionLevel.None
                                                                 }))
                                                    .ToList();


                    // The stored model holds three fresh lists. NorvetraGroup principals keep only
                    // their Id, so any Name on such a principal is lost and reads back unset.
                    return permissions;
                });

        }
    }
}
