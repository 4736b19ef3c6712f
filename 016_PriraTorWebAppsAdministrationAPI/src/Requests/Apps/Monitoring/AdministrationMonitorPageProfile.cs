/*
 * Translates monitor pages, their observees and their permissions between the infrastructure
 * storage models and the API models, in both directions, using one AutoMapper profile. The two
 * page converters set scalar members themselves and hand every nested object back to ctx.Mapper.
 * Because of that, the observee, home page display and permission maps further down must be
 * registered in the same configuration, or the page maps fail at run time. Observees are
 * polymorphic: base-to-base maps include all derived maps, and As redirects send each concrete
 * type to its counterpart. Permissions are reshaped between lists grouped by role and lists
 * grouped by principal kind, each entry carrying a level.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;

/// <summary>
/// Holds no state; every map is declared in the constructor, so adding a new observee kind means
/// adding its base redirect, concrete map and reverse converter here.
/// </summary>
class AdministrationMonitorPageProfile : Profile
{
    public AdministrationMonitorPageProfile()
    {
        // Convention-based in both directions, so members pair up by matching names and any member
        // that has no same-named partner is left unset.
        CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();
        // ConvertUsing replaces AutoMapper's member-by-member mapping entirely, so a new
        // MonitorPage member stays at its default unless it is assigned here; when the caller
        // passes an existing destination it is filled in place instead of allocating.
        CreateMap<MTFPage, Models.Apps.Monitoring.MonitorPage>()
            .ConvertUsing((page, model, ctx) =>
            {
                model = model ?? new Models.Apps.Monitoring.MonitorPage();
                model.AutoRefreshInterval = page.AutoRefreshPageSeconds;
                // Folder entries are used only when Observees is null; each MonitorFolder goes
                // through the MonitorFolder map below and becomes a DirectoryObservee model, while
                // a non-null Observees (even empty) causes FoldersToMonitor to be ignored.
                model.Observee = page.Observees == null ? ctx.Mapper.Map<Models.Apps.Monitoring.Observee[]>(page.FoldersToMonitor) : ctx.Mapper.Map<Models.Apps.Monitoring.Observee[]>(page.Observees);
                model.Id = page.Id;
                model.Name = page.Name;
                model.Description = page.Description;
                // page.Permissions is a PermissionModel, so this call runs the
                // PermissionModel-to-Permissions converter near the end of the constructor.
                model.Permissions = ctx.Mapper.Map<Permissions>(page.Permissions);
                model.MenuItemHidden = page.MenuItemHidden;
                model.HomePageDisplay = ctx.Mapper.Map<HomePageDisplayModel>(page.HomePageDisplay);
                return model;
            });
        // The reverse direction writes only Observees and never touches FoldersToMonitor, so a
        // page that was read from folder entries is written back with those folders as directory
        // observees.
        CreateMap<Models.Apps.Monitoring.MonitorPage, MTFPage>()
            .ConvertUsing((model, page, ctx) =>
            {
                page = page ?? new MTFPage();
                page.AutoRefreshPageSeconds = model.AutoRefreshInterval;
                // Each element is mapped by its runtime type through the base map with
                // IncludeAllDerived, landing in the matching concrete converter below.
                page.Observees = ctx.Mapper.Map<Observee[]>(model.Observee);
                page.Id = model.Id;
                page.Name = model.Name;
                page.Description = model.Description;
                // Uses the Permissions-to-PermissionModel converter, which regroups principals by
                // kind.
                page.Permissions = ctx.Mapper.Map<PermissionModel>(model.Permissions);
                page.MenuItemHidden = model.MenuItemHidden;
                page.HomePageDisplay = ctx.Mapper.Map<HomePageDisplay>(model.HomePageDisplay);
                return page;
            });

        // IncludeAllDerived lets a request for the base observee type pick up the maps of derived
        // pairs, so a mixed array keeps each element's concrete type.
        CreateMap<Observee, Models.Apps.Monitoring.Observee>().IncludeAllDerived();
        // Same as the line above, for the API-to-infrastructure direction.
        CreateMap<Models.Apps.Monitoring.Observee, Observee>().IncludeAllDerived();

        // Indexing monitoring mappings
        CreateMap<IndexingObservee, Models.Apps.Monitoring.Observee>().As<Models.Apps.Monitoring.IndexingObservee>();
        // Plain convention map, which is also the target of the As redirect on the line above.
        CreateMap<IndexingObservee, Models.Apps.Monitoring.IndexingObservee>();
        // Redirects a base-typed request for an API indexing observee to the custom converter that
        // follows.
        CreateMap<Models.Apps.Monitoring.IndexingObservee, Observee>().As<IndexingObservee>();
        CreateMap<Models.Apps.Monitoring.IndexingObservee, IndexingObservee>()
            .ConvertUsing((model, obs, ctx) =>
            {
                obs = obs ?? new IndexingObservee();
                // A null, empty or non-GUID Id yields a brand new random Guid, so a model saved
                // without an id gets a new identity on every mapping; for example "abc" gives a
                // fresh Guid each time, while a valid GUID string keeps its value.
                obs.Id = Guid.TryParse(model.Id, out var _) ? Guid.Parse(model.Id) : Guid.NewGuid();
                obs.Name = model.Name;
                obs.Description = model.Description;
                obs.Enabled = model.Enabled;
                obs.ExcludedFileExtensions = model.ExcludedFileExtensions;
                obs.IncludedFileExtensions = model.IncludedFileExtensions;
                obs.AllowDownloadingFiles = model.AllowDownloadingFiles;
                // PageId is copied unchanged, without any parsing or validation.
                obs.PageId = model.PageId;
                // Unlike Id, an unparsable QueueId becomes null rather than a new Guid;
                // QueueTypeId on the next line follows the same rule.
                obs.QueueId = Guid.TryParse(model.QueueId, out var queueId) ? queueId : null;
                obs.QueueTypeId = Guid.TryParse(model.QueueTypeId, out var queueTypeId) ? queueTypeId : null;

                return obs;
            });

        // Directory monitoring mappings
        CreateMap<DirectoryObservee, Models.Apps.Monitoring.Observee>().As<Models.Apps.Monitoring.DirectoryObservee>();
        // Plain convention map for the concrete directory observee, used by the As redirect on the
        // line above.
        CreateMap<DirectoryObservee, Models.Apps.Monitoring.DirectoryObservee>();
        // Base-typed requests for an API directory observee are sent to the converter below.
        CreateMap<Models.Apps.Monitoring.DirectoryObservee, Observee>().As<DirectoryObservee>();
        // Copies the shared fields plus Path, ExcludeSubFolders and AllowDeletingFiles; any other
        // member keeps its default or existing value.
        CreateMap<Models.Apps.Monitoring.DirectoryObservee, DirectoryObservee>()
            .ConvertUsing((model, obs, ctx) =>
            {
                obs = obs ?? new DirectoryObservee();
                // The Id rule is the same as for indexing observees: an invalid or missing id
                // produces a new random Guid.
                obs.Id = Guid.TryParse(model.Id, out var _) ? Guid.Parse(model.Id) : Guid.NewGuid();
                obs.Name = model.Name;
                obs.Description = model.Description;
                obs.Enabled = model.Enabled;
                obs.Path = model.Path;
                obs.ExcludeSubFolders = model.ExcludeSubFolders;
                obs.AllowDeletingFiles = model.AllowDeletingFiles;
                obs.AllowDownloadingFiles = model.AllowDownloadingFiles;
                obs.ExcludedFileExtensions = model.ExcludedFileExtensions;
                obs.IncludedFileExtensions = model.IncludedFileExtensions;
                return obs;
            });

        // Azure Blob Storage monitoring mappings
        CreateMap<AzureBlobStorageObservee, Models.Apps.Monitoring.Observee>().As<Models.Apps.Monitoring.AzureBlobStorageObservee>();
        // Convention map used when a base observee resolves to the blob storage kind.
        CreateMap<AzureBlobStorageObservee, Models.Apps.Monitoring.AzureBlobStorageObservee>();
        // Base-typed requests for an API blob storage observee go to the converter below.
        CreateMap<Models.Apps.Monitoring.AzureBlobStorageObservee, Observee>().As<AzureBlobStorageObservee>();
        // Covers the same shared fields as the directory converter, plus Container and
        // ExternalConnectionId.
        CreateMap<Models.Apps.Monitoring.AzureBlobStorageObservee, AzureBlobStorageObservee>()
            .ConvertUsing((model, obs, ctx) =>
            {
                obs = obs ?? new AzureBlobStorageObservee();
                // A missing or invalid Id produces a new random Guid, the same rule as the other
                // observee kinds.
                obs.Id = Guid.TryParse(model.Id, out var _) ? Guid.Parse(model.Id) : Guid.NewGuid();
                obs.Name = model.Name;
                obs.Description = model.Description;
                obs.Enabled = model.Enabled;
                obs.Container = model.Container;
                obs.ExternalConnectionId = model.ExternalConnectionId;
                obs.AllowDownloadingFiles = model.AllowDownloadingFiles;
                obs.AllowDeletingFiles = model.AllowDeletingFiles;
                obs.Path = model.Path;
                obs.ExcludedFileExtensions = model.ExcludedFileExtensions;
                obs.IncludedFileExtensions = model.IncludedFileExtensions;
                return obs;
            });

        CreateMap<IndexingObservee, Models.Apps.Monitoring.IndexingObservee>();
        // Lets a folder entry be mapped wherever a base API observee is requested, such as the
        // page converter's fallback path, and always produces a directory observee.
        CreateMap<MonitorFolder, Models.Apps.Monitoring.Observee>().As<Models.Apps.Monitoring.DirectoryObservee>();
        CreateMap<MonitorFolder, Models.Apps.Monitoring.DirectoryObservee>()
            .ConvertUsing((folder, observee, ctx) =>
            {
                observee = observee ?? new Models.Apps.Monitoring.DirectoryObservee();
                // The Id comes from FolderName, not from DisplayName, and is stored as a string;
                // the flags (Enabled, deletion and download permissions, extension filters) are
                // not set and keep their defaults.
                observee.Id = GuidHelper.GenerateGuidFromString(folder.FolderName).ToString();
                observee.Name = folder.DisplayName;
                observee.Path = folder.FolderLocation;
                return observee;
            });

        // Always builds a new PermissionModel and ignores any existing destination, unlike the
        // other converters here; Users, Managers and Owners must all be non-null, because Where on
        // a null sequence throws.
        CreateMap<Permissions, PermissionModel>()
            .ConvertUsing((permissions, model, ctx) =>
            {
                var perm = new PermissionModel();

                // Role principals are taken from Users, Managers and Owners in that order, at
                // levels Read, Edit and Owner, with Grant false turning any of them into None. A
                // principal that appears in several lists gets one entry per list. For example,
                // role "Admins" granted in Users and in Owners yields two entries, Read then
                // Owner. Type matching is exact and case-sensitive.
                perm.AllowedGroups = permissions.Users.Where(permission => permission.Principal.Type == "role")
                    .Select(permission => new AllowedGroups
                    {
                        GroupName = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    }).Concat(
                        permissions.Managers.Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Edit : PermissionLevel.None
                            })
                    ).Concat(
                        permissions.Owners.Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                            })
                    ).ToList();

                // "user" and "profile" principals are merged into one list, so the distinction
                // between the two is lost here; principals of any other type, outside role, user,
                // profile and norvetraGroup, are dropped.
                perm.AllowedUsers = permissions.Users.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                    .Select(permission => new AllowedUsers
                    {
                        UserName = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    }).Concat(
                        permissions.Managers.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                            .Select(permission => new AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Edit : PermissionLevel.None
                            })
                    ).Concat(
                        permissions.Owners.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                            .Select(permission => new AllowedUsers
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                            })
                    ).ToList();

                // Group entries of this kind keep the principal Id as GroupId; the principal Name
                // is not carried over.
                perm.AllowedNorvetraGroups = permissions.Users.Where(permission => permission.Principal.Type == "norvetraGroup")
                    .Select(permission => new AllowedNorvetraGroups
                    {
                        GroupId = permission.Principal.Id,
                        Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None
                    }).Concat(
                        permissions.Managers.Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Edit : PermissionLevel.None
                            })
                    ).Concat(
                        permissions.Owners.Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant ? PermissionLevel.Owner : PermissionLevel.None
                            })
                    ).ToList();

                return perm;
            });

        // Renames members between the two permission shapes: Allow becomes Grant, and Agent
        // becomes Principal.Id.
        CreateMap<PriraTor.WebApps.Administration.Infrastructure.Models.Shared.Permission, Models.Shared.Permissions.Models.Permission>()
            .ConvertUsing((permission, model, ctx) =>
            {
                model = model ?? new Models.Shared.Permissions.Models.Permission();
                model.Grant = permission.Allow;
                // A new principal is always created, so a caller's existing Principal object on
                // the destination is replaced rather than updated.
                model.Principal = new AuthorizationEntryModel
                {
                    Type = permission.Type,
                    Id = permission.Agent,
                    Name = permission.Name
                };

                return model;
            });

        // Principal must be non-null, because its members are read without a check.
        CreateMap<Models.Shared.Permissions.Models.Permission, PriraTor.WebApps.Administration.Infrastructure.Models.Shared.Permission>()
            .ConvertUsing((model, permission, ctx) =>
            {
                permission = permission ?? new PriraTor.WebApps.Administration.Infrastructure.Models.Shared.Permission();
                permission.Allow = model.Grant;
                permission.Type = model.Principal.Type;
                permission.Agent = model.Principal.Id;
                permission.Name = model.Principal.Name;
                return permission;
            });

        // Reverses the grouping: Edit entries become Managers, Owner entries become Owners, and
        // Read and None entries become Users, with Grant true only for Read. All three source
        // lists must be non-null. Entries written to Managers and Owners always have Grant true.
        CreateMap<PermissionModel, Permissions>()
            .ConvertUsing((model, permissions, ctx) =>
            {
                var perm = new Permissions
                {
                    Managers = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Edit).Select(g => new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new AuthorizationEntryModel
                        {
                            Id = g.GroupName,
                            Name = g.GroupName,
                            Type = "role"
                        }
                    })
                        .Concat(model.AllowedUsers.Where(p => p.Permission == PermissionLevel.Edit).Select(u => new Models.Shared.Permissions.Models.Permission
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = u.UserName,
                                Name = u.UserName,
                                Type = "user"
                            }
                        }))
                        .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Edit).Select(u => new Models.Shared.Permissions.Models.Permission
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = u.GroupId,
                                Type = "norvetraGroup"
                            }
                        }))
                        .ToArray(),

                    Owners = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Owner).Select(g => new Models.Shared.Permissions.Models.Permission
                    {
                        Grant = true,
                        Principal = new AuthorizationEntryModel
                        {
                            Id = g.GroupName,
                            Name = g.GroupName,
                            Type = "role"
                        }
                    })
                        .Concat(model.AllowedUsers.Where(p => p.Permission == PermissionLevel.Owner).Select(u => new Models.Shared.Permissions.Models.Permission
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = u.UserName,
                                Name = u.UserName,
                                Type = "user"
                            }
                        }))
                        .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Owner).Select(u => new Models.Shared.Permissions.Models.Permission
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = u.GroupId,
                                Type = "norvetraGroup"
                            }
                        }))
                        .ToArray(),

                    Users = model.AllowedGroups.Where(p => p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.None)
                        .Select(g => new Models.Shared.Permissions.Models.Permission
                        {
                            Grant = g.Permission == PermissionLevel.Read,
                            Principal = new AuthorizationEntryModel
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(model.AllowedUsers.Where(p => p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.None)
                            .Select(u => new Models.Shared.Permissions.Models.Permission
                            {
                                Grant = u.Permission == PermissionLevel.Read,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user"
                                }
                            }))
                        .Concat(model.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Read || p.Permission == PermissionLevel.None)
                            .Select(u => new Models.Shared.Permissions.Models.Permission
                            {
                                Grant = u.Permission == PermissionLevel.Read,
                                Principal = new AuthorizationEntryModel
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            }))
                        .ToArray()
                };

                return perm;
            });
    }
}
