/*
 * Registers AutoMapper maps that convert an upload page between the nested UploadsPage shape and
 * the flat FUAPage shape, in both directions. Going one way, UploadsPage members map by name, and
 * then an after-map step copies the nested Settings onto the same FUAPage. Going back, the whole
 * FUAPage is mapped into a new Settings object, and the fields pass through a separate static
 * mapper. Helper methods called from the constructor register the settings, output destination and
 * permission maps that the page maps use. Permissions are reshaped between per-principal level
 * lists and Users/Owners grant lists, keyed on the Read and Administer levels.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Upload
{
    internal partial class AdministrationUploadsPageProfile : Profile
    {
        private readonly ILogger _logger = Log.ForContext<AdministrationUploadsPageProfile>();
        /// <summary>
        /// A single mapper built once for the type from FieldModelProfile alone. The Fields member
        /// mapping uses it, so field conversion draws only on that profile's maps and not on the
        /// configuration this profile belongs to.
        /// </summary>
        private static readonly IMapper FieldMapper = new MapperConfiguration(expression =>
            {
                expression.AddProfile<FieldModelProfile>();
            })
            .CreateMapper();

        public AdministrationUploadsPageProfile()
        {
            // Home page display settings map both ways by matching member names.
            CreateMap<HomePageDisplay, HomePageDisplayModel>()
                .ReverseMap();

            // MemberList.Source makes configuration validation check that each UploadsPage member
            // is mapped, not each FUAPage member.
            CreateMap<UploadsPage, FUAPage>(MemberList.Source)
                .ForMember(page => page.Permissions, cfg =>
                {
                    // A page posted without permissions gets empty ones, as a forms page does.
                    cfg.MapFrom(page => page.Permissions ?? new Permissions());
                })
                .AfterMap((page, bcgPage, ctx) =>
                {
                    // Runs after the member pass and maps page.Settings into the same destination
                    // instance with the Settings-to-FUAPage map from mapSettings, so the nested
                    // settings become flat FUAPage members. Any member set both ways ends up with
                    // the Settings value.
                    ctx.Mapper.Map(page.Settings, bcgPage);
                })
                ;

            // Fields is the one member routed through the static FieldMapper into Field[]. All
            // other members go by name.
            CreateMap<FUAPage, UploadsPage>()
                .ForMember(model => model.Fields, opts => opts.MapFrom(page => FieldMapper.Map<Field[]>(page.Fields)))
                .ForMember(model => model.Settings, cfg =>
                {
                    // Passing the whole page makes AutoMapper apply the FUAPage-to-Settings map,
                    // which rebuilds the nested Settings from the flat members. For example,
                    // page.OutputFileName becomes model.Settings.OutputFileName.
                    cfg.MapFrom(page => page);
                })
                ;

            // These calls register the settings, output and permission maps that the two page maps
            // above depend on.
            mapSettings();
            mapFields();
            mapOutputs();
            mapPermissions();
        }

        private void mapOutputs()
        {
            // The server upload configuration and its type map both ways by matching member names.
            CreateMap<PriraTorOutputConfigurationModel, PriraTorServerUploadConfiguration>()
                .ReverseMap();
            CreateMap<PriraTorOutputConfigurationTypeModel, PriraTorServerUploadType>()
                .ReverseMap();

            // Base pair that each of the three derived pairs below names with IncludeBase.
            CreateMap<FUAOutputConfiguration, FUAOutputDestination>()
                .ReverseMap();

            // IncludeBase makes the derived map inherit the base pair's member configuration, and
            // lets a mapping requested on the base types choose this map from the runtime type.
            // The second IncludeBase does the same for the reversed direction.
            CreateMap<FUAAzureBlobStorageOutputConfiguration, FUAAzureBlobStorageOutputDestination>()
                .IncludeBase<FUAOutputConfiguration, FUAOutputDestination>()
                .ReverseMap()
                .IncludeBase<FUAOutputDestination, FUAOutputConfiguration>();

            CreateMap<FUAPriraTorServerOutputConfiguration, FUAPriraTorServerOutputDestination>()
                .IncludeBase<FUAOutputConfiguration, FUAOutputDestination>()
                .ReverseMap()
                .IncludeBase<FUAOutputDestination, FUAOutputConfiguration>();

            CreateMap<FUAFileSystemOutputConfiguration, FUAFileSystemOutputDestination>()
                .IncludeBase<FUAOutputConfiguration, FUAOutputDestination>()
                .ReverseMap()
                .IncludeBase<FUAOutputDestination, FUAOutputConfiguration>();
        }

        private void mapSettings()
        {
            // Each Settings member is named explicitly from the same-named FUAPage member. The
            // Settings member mapping in the FUAPage-to-UploadsPage map depends on this map.
            CreateMap<FUAPage, Settings>()
                .ForMember(setting => setting.AuditLogFilePath, cfg =>
                {
                    cfg.MapFrom(page => page.AuditLogFilePath);
                })
                .ForMember(setting => setting.CompletedDirectory, cfg =>
                {
                    cfg.MapFrom(page => page.CompletedDirectory);
                })
                .ForMember(setting => setting.OutputFileName, cfg =>
                {
                    cfg.MapFrom(page => page.OutputFileName);
                })
                .ForMember(setting => setting.RestrictFileCount, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileCount);
                })
                .ForMember(setting => setting.RestrictFileCountAmount, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileCountAmount);
                })
                .ForMember(setting => setting.RestrictFileSize, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileSize);
                })
                .ForMember(setting => setting.RestrictFileSizeAmount, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileSizeAmount);
                })
                .ForMember(setting => setting.OutputButtonText, cfg =>
                {
                    cfg.MapFrom(page => page.OutputButtonText);
                })
                .ForMember(setting => setting.RestrictFileTypes, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileTypes);
                })
                .ForMember(setting => setting.RestrictFileTypesRegex, cfg =>
                {
                    cfg.MapFrom(page => page.RestrictFileTypesRegex);
                })
                .ForMember(setting => setting.SessionsDirectory, cfg =>
                {
                    cfg.MapFrom(page => page.SessionsDirectory);
                });

                // Mirror of the map above, used by the after-map step when building FUAPage. With
                // MemberList.Source, validation reports any Settings member that has no mapping
                // here.
                CreateMap<Settings, FUAPage>(MemberList.Source)
                .ForMember(page => page.AuditLogFilePath, cfg =>
                {
                    cfg.MapFrom(settings => settings.AuditLogFilePath);
                })
                .ForMember(page => page.CompletedDirectory, cfg =>
                {
                    cfg.MapFrom(settings => settings.CompletedDirectory);
                })
                .ForMember(page => page.OutputFileName, cfg =>
                {
                    cfg.MapFrom(settings => settings.OutputFileName);
                })
                .ForMember(page => page.RestrictFileCount, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileCount);
                })
                .ForMember(page => page.RestrictFileCountAmount, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileCountAmount);
                })
                .ForMember(page => page.RestrictFileSize, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileSize);
                })
                .ForMember(page => page.RestrictFileSizeAmount, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileSizeAmount);
                })
                .ForMember(page => page.OutputButtonText, cfg =>
                {
                    cfg.MapFrom(settings => settings.OutputButtonText);
                })
                .ForMember(page => page.RestrictFileTypes, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileTypes);
                })
                .ForMember(page => page.RestrictFileTypesRegex, cfg =>
                {
                    cfg.MapFrom(settings => settings.RestrictFileTypesRegex);
                })
                .ForMember(page => page.SessionsDirectory, cfg =>
                {
                    cfg.MapFrom(settings => settings.SessionsDirectory);
                })
                ;
        }

        private void mapPermissions()
        {
            CreateMap<PermissionModel, Permissions>()
                .ConvertUsing((permissions, model) =>
                {
                    // When mapping into an existing Permissions, that object is reused and its
                    // Users and Owners are replaced. Otherwise a new one is created.
                    model = model ?? new Permissions();
                    // Builds the stored Users list (page use) from every principal whose level is
                    // exactly Read; entries at any other level never appear here. Groups become
                    // "role" entries and users become "user" entries, both keyed and named by
                    // their name. Norvetra groups become "norvetraGroup" entries with only an Id, so their
                    // Name is left unset.
                    model.Users = permissions.AllowedGroups.Where(p => p.Permission == PermissionLevel.Read).Select(g => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = g.GroupName, Name = g.GroupName, Type = "role" } })
                        .Concat(permissions.AllowedUsers.Where(p => p.Permission == PermissionLevel.Read).Select(u => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = u.UserName, Name = u.UserName, Type = "user" } }))
                        .Concat(permissions.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Read).Select(u => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = u.GroupId, Type = "norvetraGroup" } }))
                        .ToArray();

                    // Builds Owners the same way but takes only Administer entries. A principal
                    // listed once at Read and once at Administer appears in both arrays. A level
                    // that is neither Read nor Administer is dropped from both. Example: group "A"
                    // at Administer gives one Owners entry with Id "A", Name "A" and Type "role".
                    model.Owners = permissions.AllowedGroups.Where(p => p.Permission == PermissionLevel.Administer).Select(g => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = g.GroupName, Name = g.GroupName, Type = "role" } })
                        .Concat(permissions.AllowedUsers.Where(p => p.Permission == PermissionLevel.Administer).Select(u => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = u.UserName, Name = u.UserName, Type = "user" } }))
                        .Concat(permissions.AllowedNorvetraGroups.Where(p => p.Permission == PermissionLevel.Administer).Select(u => new Permission { Grant = true, Principal = new AuthorizationEntryModel { Id = u.GroupId, Type = "norvetraGroup" } }))
                        .ToArray();

                    return model;
                })
                ;

            // Inverse conversion: each Users entry becomes Read and each Owners entry becomes
            // Administer, or None when Grant is false. Users and Owners must be non-null, because
            // Where is called on them directly.
            CreateMap<Permissions, PermissionModel>()
                .ConvertUsing((model, permissions) =>
                {
                    permissions = permissions ?? new PermissionModel();
                    // Group entries from Users come first, then those from Owners, with no
                    // merging, so a principal present in both arrays yields two AllowedGroups
                    // items.
                    permissions.AllowedGroups = model.Users.Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new AllowedGroups { GroupName = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None })
                        .Concat(model.Owners.Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups { GroupName = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Administer : PermissionLevel.None }))
                        .ToList();
                    // Norvetra group entries carry only the Id, matching the forward map, which
                    // stores no Name for them.
                    permissions.AllowedNorvetraGroups = model.Users.Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups
                                { GroupId = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None })
                            .Concat(model.Owners.Where(permission => permission.Principal.Type == "norvetraGroup")
                                .Select(permission => new AllowedNorvetraGroups { GroupId = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Administer : PermissionLevel.None }))
                            .ToList();
                    // Both "user" and "profile" principals become AllowedUsers keyed by Id. An
                    // entry whose Type matches none of "role", "norvetraGroup", "user" or
                    // "profile" is dropped. Example: a "profile" entry with Grant true becomes a
                    // Read user, and mapping back forward turns it into a "user" entry.
                    permissions.AllowedUsers = model.Users.Where(permission =>
                                permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                        .Select(permission => new AllowedUsers { UserName = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Read : PermissionLevel.None })
                        .Concat(model.Owners.Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                                .Select(permission => new AllowedUsers { UserName = permission.Principal.Id, Permission = permission.Grant ? PermissionLevel.Administer : PermissionLevel.None }))
                                .ToList();

                    // The same instance passed in is returned when one was supplied, so callers
                    // mapping onto an existing PermissionModel see its three lists replaced.
                    return permissions;
                })
                ;
        }
    }
}
