/*
 * Registers the AutoMapper maps that turn a forms page from the nested API shape (FormsPage, with
 * its Permissions, Display, Sharing, Sessions, Output, Payments, Review, Verification and
 * Notifications sections) into the flat DFAPage, and back again. Going to DFAPage, the top map
 * copies a few members directly. It then runs AfterMap steps that map each section onto the same
 * DFAPage instance, so the section maps in the private helpers all write into one shared object.
 * Going back, each section is built by mapping the whole DFAPage into it. CSS and email HTML are
 * held Base64-encoded in DFAPage, SharingLink and EmailOutputConfiguration and decoded on the way
 * out. Sharing links are merged by Id rather than replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms.Artefacts;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms.Destinations;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms.OutputFiles;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Util.Encoding;
using Serilog;
using Permissions = PriraTor.WebApps.Administration.API.Models.Apps.Forms.Permissions;
using SettingValue = PriraTor.WebApps.Administration.API.Models.Features.Payments.SettingValue;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    internal partial class AdministrationFormsPageProfile : Profile
    {
        /// <summary>
        /// Serilog logger tagged with this profile as its source context. It is used for the Base64
        /// fallback warning and for verbose notes about removed links.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<AdministrationFormsPageProfile>();
        /// <summary>
        /// One helper instance shared by every Base64 transform registered below. The transforms
        /// are lambdas that capture this profile instance, so they run against this field when a
        /// mapping executes, not when the map is built.
        /// </summary>
        private EncodingHelper _encodingHelper = new EncodingHelper();

        /// <summary>
        /// AutoMapper runs this constructor once, when the profile is added to a configuration.
        /// Every CreateMap call below, including those inside the helper methods, must therefore
        /// happen here.
        /// </summary>
        public AdministrationFormsPageProfile()
        {
            // ReverseMap registers both directions with convention-based member matching.
            CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();

            // MemberList.Source makes configuration validation require every FormsPage member to
            // be used. The AfterMap steps count for that, because they hand whole sections to the
            // section maps defined in the helpers. Those steps run in the listed order after the
            // direct members are set, and each writes into the same dfaPage.
            // Permissions.RequiresAuthentication is copied up to the flat flag because the
            // permission conversion has no DFAPage target for it. Payments is mapped into the
            // existing dfaPage.Payments object rather than replacing it.
            CreateMap<FormsPage, DFAPage>(MemberList.Source)
                .ForMember(page => page.Permissions, cfg => cfg.MapFrom(page => page.Permissions))
                .ForMember(page => page.OutputSettings, cfg => cfg.MapFrom(page => page.Output))
                .ForMember(page => page.ControlPanelSettings, cfg => cfg.MapFrom(page => page.ControlPanel))
                .ForMember(page => page.NotificationSettings, cfg => cfg.MapFrom(page => page.Notifications))
                .AfterMap((page, dfaPage) => dfaPage.RequiresAuthentication = page.Permissions.RequiresAuthentication)
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Sharing, dfaPage))
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Display, dfaPage))
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Sessions, dfaPage))
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Payments, dfaPage.Payments))
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Review, dfaPage))
                .AfterMap((page, dfaPage, ctx) => ctx.Mapper.Map(page.Verification, dfaPage));
                
            // MemberList.Destination makes validation require every FormsPage member to be set.
            // Sections without a matching DFAPage property are filled by mapping the whole page,
            // as with MapFrom(page => page), into their section maps. Fields are wrapped in
            // FindFieldConverterDecorator, and whatever map is registered for that decorator type
            // produces the field models. The AfterMap copies the flat RequiresAuthentication flag
            // into the Permissions section after the permission conversion has built it. That
            // conversion creates a new object, so the flag must be set afterwards.
            CreateMap<DFAPage, FormsPage>(MemberList.Destination)
                .ForMember(model => model.Fields,
                    cfg => cfg.MapFrom(page => new FindFieldConverterDecorator(page.Fields)))
                .ForMember(model => model.Permissions, cfg => cfg.MapFrom(page => page.Permissions))
                .ForMember(model => model.Display, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.ControlPanel, cfg => cfg.MapFrom(page => page.ControlPanelSettings))
                .ForMember(model => model.Output, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.Sharing, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.Sessions, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.Payments, cfg => cfg.MapFrom(page => page.Payments))
                .ForMember(model => model.Review, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.Verification, cfg => cfg.MapFrom(page => page))
                .ForMember(model => model.Notifications, expression => expression.MapFrom(page => page.NotificationSettings))
                .AfterMap((dfaPage, page) => page.Permissions.RequiresAuthentication = dfaPage.RequiresAuthentication);

            // Control panel settings map both ways by member-name convention.
            CreateMap<ControlPanel, ControlPanelSettings>().ReverseMap();
                

            // These helpers only register maps, so their order does not change the result. The
            // maps they add must all exist before the configuration is validated or used.
            mapPermissions();
            mapDisplay();
            mapSharing();
            mapSessions();
            mapOutput();
            mapFields();
            mapPayments();
            mapReview();
            mapVerification();
            mapNotifications();
        }

        /// <summary>
        /// Verification keeps its own Enabled flag, which DFAPage stores as VerificationEnabled.
        /// </summary>
        private void mapVerification()
        {
            // Ignoring Enabled matters here. By convention Verification.Enabled would otherwise be
            // copied onto DFAPage.Enabled, and the AfterMap in the page map would overwrite the
            // page's own Enabled with the verification flag.
            CreateMap<Verification, DFAPage>()
                .ForMember(page => page.VerificationEnabled, expression => expression.MapFrom(verification => verification.Enabled))
                .ForMember(page => page.Enabled, expression => expression.Ignore());

            // Reverse direction. The remaining Verification members are matched by name on
            // DFAPage.
            CreateMap<DFAPage, Verification>()
                .ForMember(Verification => Verification.Enabled, expression => expression.MapFrom(page => page.VerificationEnabled));
        }


        private void mapNotifications()
        {
            // Notification settings map both ways by member-name convention. The page maps select
            // NotificationSettings and Notifications explicitly because the names differ.
            CreateMap<FormNotificationSettings, FormNotifications>().ReverseMap();
        }

        private void mapReview()
        {
            // The same pattern as verification applies. Review.Enabled goes to ReviewEnabled, and
            // DFAPage.Enabled is ignored so the review flag cannot overwrite the page's Enabled
            // flag during the AfterMap in the page map.
            CreateMap<Review, DFAPage>()
                .ForMember(page => page.ReviewEnabled, expression => expression.MapFrom(review => review.Enabled))
                .ForMember(page => page.Enabled, expression => expression.Ignore());

            // Rebuilds Review from the flat page, reading Enabled from ReviewEnabled.
            CreateMap<DFAPage, Review>()
                .ForMember(review => review.Enabled, expression => expression.MapFrom(page => page.ReviewEnabled)); 
        }

        private void mapPayments()
        {
            // The two directions are registered separately, not with ReverseMap, so each can
            // validate a different member list. Into the API model every destination member must
            // be filled, and out of it every source member must be used.
            CreateMap<PaymentsSettings, API.Models.Apps.Forms.Payments>(MemberList.Destination);
            CreateMap<API.Models.Apps.Forms.Payments, PaymentsSettings>(MemberList.Source);
            // ProviderSetting.Values goes to SettingValue.Value. On the way back
            // SettingValue.Value fills ProviderSetting.Values, and ProviderSetting.Value is
            // ignored. Without that ignore, convention would also copy the same value into it.
            CreateMap<ProviderSetting, SettingValue>()
                .ForMember(value => value.Value, expression => expression.MapFrom(setting => setting.Values))
                .ReverseMap()
                .ForMember(setting => setting.Value, expression => expression.Ignore())
                .ForMember(setting => setting.Values, expression => expression.MapFrom(value => value.Value));
            // Charges follow the same split validation as the payment settings: all PaymentsCharge
            // members filled going in, all PaymentsCharge members used coming out.
            CreateMap<Charge, PaymentsCharge>(MemberList.Destination);
            CreateMap<PaymentsCharge, Charge>(MemberList.Source);
        }
        
        private void mapOutput()
        {
            // The API Output section flattens DFAPage.OutputSettings. Artefacts keep their name,
            // while Outputs is exposed as Destinations. Each element is then mapped
            // polymorphically through the artefact and destination maps below.
            CreateMap<DFAPage, Output>(MemberList.Destination)
                .ForMember(output => output.Artefacts,
                    cfg => cfg.MapFrom(page => page.OutputSettings.Artefacts))
                .ForMember(output => output.Destinations,
                    cfg => cfg.MapFrom(page => page.OutputSettings.Outputs));

            // The whole Output is handed to the Output-to-OutputSettings map, which replaces
            // DFAPage.OutputSettings.
            CreateMap<Output, DFAPage>(MemberList.Source)
                .ForMember(page => page.OutputSettings, 
                    cfg => cfg.MapFrom(page => page));

            // Renames Destinations back to Outputs. The element maps below pick the concrete
            // configuration type from each destination's runtime type.
            CreateMap<Output, OutputSettings>(MemberList.Source)
                .ForMember(page => page.Artefacts,
                    cfg => cfg.MapFrom(output => output.Artefacts))
                .ForMember(page => page.Outputs,
                    cfg => cfg.MapFrom(output => output.Destinations));

            // Base map for artefacts. The derived artefact maps include it, so members shared by
            // all artefacts are configured once here.
            CreateMap<ArtefactConfiguration, GeneratedArtefact>().ReverseMap();

            // IncludeBase makes this map inherit the base artefact member settings. It also lets
            // an artefact of this runtime type, held in a base-typed list, map to its matching
            // derived type. The reverse direction repeats IncludeBase for the reversed base pair.
            CreateMap<PdfHtmlArtefactConfiguration, PdfHtmlGeneratorModel>()
                .IncludeBase<ArtefactConfiguration, GeneratedArtefact>().ReverseMap()
                .IncludeBase<GeneratedArtefact, ArtefactConfiguration>();
            
            // PDF artefacts rename two flags. AttachmentAppendix becomes AppendAttachments, and
            // IncludeUnmatchedMetadata becomes AppendUnmatchedMetadata. Because of the renames,
            // the reverse map is written out below instead of using ReverseMap.
            CreateMap<PdfArtefactConfiguration, PdfGeneratorModel>()
                .IncludeBase<ArtefactConfiguration, GeneratedArtefact>()
                .ForMember(model => model.AppendAttachments, cfg => cfg.MapFrom(configuration => configuration.AttachmentAppendix))
                .ForMember(
                    model => model.AppendUnmatchedMetadata,
                    expression => expression.MapFrom(configuration => configuration.IncludeUnmatchedMetadata));
            // Mirror of the map above. The renamed members must stay paired exactly, or the flags
            // would be lost on a round trip.
            CreateMap<PdfGeneratorModel, PdfArtefactConfiguration>()
                .IncludeBase<GeneratedArtefact, ArtefactConfiguration>()
                .ForMember(model => model.AttachmentAppendix, cfg => cfg.MapFrom(configuration => configuration.AppendAttachments))
                .ForMember(
                    configuration => configuration.IncludeUnmatchedMetadata,
                    expression => expression.MapFrom(model => model.AppendUnmatchedMetadata));
            
            // Base map for every output destination. Each concrete destination below includes it
            // in both directions, so a list of mixed destinations keeps each item's concrete type.
            CreateMap<OutputConfiguration, Destination>().ReverseMap();
            // Filesystem destination in one direction. The opposite direction is declared
            // separately with the reversed base pair.
            CreateMap<FilesystemOutputConfiguration, FilesystemDestination>()
                .IncludeBase<OutputConfiguration, Destination>();
                
            CreateMap<FilesystemDestination, FilesystemOutputConfiguration>()
                .IncludeBase<Destination, OutputConfiguration>();
            
            // SQL Server destination, registered like the filesystem one: two explicit maps, each
            // including its matching base map.
            CreateMap<SqlServerOutputConfiguration, SqlServerDestination>()
                .IncludeBase<OutputConfiguration, Destination>();
                
            CreateMap<SqlServerDestination, SqlServerOutputConfiguration>()
                .IncludeBase<Destination, OutputConfiguration>();
            
            // Indexing destination, registered the same way as the other concrete destinations.
            CreateMap<IndexingOutputConfiguration, IndexingDestination>()
                .IncludeBase<OutputConfiguration, Destination>();
                
            CreateMap<IndexingDestination, IndexingOutputConfiguration>()
                .IncludeBase<Destination, OutputConfiguration>();
            
            // Queue lookup models map both ways by convention.
            CreateMap<QueueLookupModel, QueueLookup>().ReverseMap();

            // Page and queue targets map both ways by member-name convention.
            CreateMap<PageTargetModel, PageTarget>().ReverseMap();
            CreateMap<QueueTargetModel, QueueTarget>().ReverseMap();
            CreateMap<QueueTypeTargetModel, QueueTypeTarget>().ReverseMap();
            CreateMap<QueueLookupModel, QueueLookup>().ReverseMap();

            // Dispatch destination, registered in both directions with its base map so it is
            // picked by runtime type inside mixed destination lists.
            CreateMap<DispatchOutputConfiguration, DispatchDesination>()
                .IncludeBase<OutputConfiguration, Destination>();

            CreateMap<DispatchDesination, DispatchOutputConfiguration>()
                .IncludeBase<Destination, OutputConfiguration>();

            // ReverseMap followed by IncludeBase with the swapped pair registers both directions
            // in one chain, with each direction inheriting its own base map.
            CreateMap<ApiEndpointOutputConfiguration, ApiEndpointDestination>()
                .IncludeBase<OutputConfiguration, Destination>()
                .ReverseMap()
                .IncludeBase<Destination, OutputConfiguration>();

            // Azure Blob Storage destination, registered in both directions like the API endpoint
            // one.
            CreateMap<AzureBlobStorageOutputConfiguration, AzureBlobStorageDestination>()
                .IncludeBase<OutputConfiguration, Destination>()
                .ReverseMap()
                .IncludeBase<Destination, OutputConfiguration>();

            // Endpoint headers and email body types map both ways by convention.
            CreateMap<ApiEndpointHeaderModel, ApiEndpointHeaderConfig>().ReverseMap();

            CreateMap<EmailBodyTypeModel, EmailBodyType>().ReverseMap();

            // Going from the configuration to the API destination, HtmlContent is decoded from
            // Base64. TryReadFromBase64 returns the value unchanged when it cannot be decoded, so
            // content that is already plain still maps.
            CreateMap<EmailOutputConfiguration, EmailDesination>()
                .IncludeBase<OutputConfiguration, Destination>()
                .ForMember(model => model.HtmlContent, expression => expression.AddTransform(val => TryReadFromBase64(val)));
            // Going back, HtmlContent is encoded to Base64 again. Over a full round trip, valid
            // Base64 content leaves the configuration as plain HTML and returns encoded.
            CreateMap<EmailDesination, EmailOutputConfiguration>()
                .IncludeBase<Destination, OutputConfiguration>()
                .ForMember(model => model.HtmlContent, expression => expression.AddTransform(val => _encodingHelper.ToBase64(val)));

            // Base map for output file items, included by each concrete item map below.
            CreateMap<OutputFileItem, OutputItem>().ReverseMap();

            CreateMap<ArtefactOutputFileItemConfiguration, ArtefactOutputItemConfiguration>().ReverseMap();

            // This map and the next both register artefact item maps in both directions. Together
            // they declare each direction twice.
            CreateMap<ArtefactOutputFileItem, ArtefactOutputItem>()
                .IncludeBase<OutputFileItem, OutputItem>()
                .ReverseMap();
            CreateMap<ArtefactOutputItem, ArtefactOutputFileItem>()
                .IncludeBase<OutputItem, OutputFileItem>()
                .ReverseMap();

            CreateMap<AttachmentOutputFileItemConfiguration, AttachmentOutputItemConfiguration>().ReverseMap();

            // Attachment items repeat the pattern of the artefact items: both directions, each
            // declared twice with its base map.
            CreateMap<AttachmentOutputItem, AttachmentOutputFileItem>().IncludeBase<OutputItem, OutputFileItem>().ReverseMap();
            CreateMap<AttachmentOutputFileItem, AttachmentOutputItem>().IncludeBase<OutputFileItem, OutputItem>().ReverseMap();

            // Bundle and metadata items use the single-chain form: forward with its base map, then
            // ReverseMap with the reversed base pair.
            CreateMap<BundleOutputFileItem, BundleOutputItem>()
                .IncludeBase<OutputFileItem, OutputItem>()
                .ReverseMap()
                .IncludeBase<OutputItem, OutputFileItem>();

            CreateMap<MetadataOutputFileItem, MetadataOutputItem>()
                .IncludeBase<OutputFileItem, OutputItem>()
                .ReverseMap()
                .IncludeBase<OutputItem, OutputFileItem>();

            CreateMap<MetadataJsonOutputFileItem, MetadataJsonOutputItem>()
                .IncludeBase<OutputFileItem, OutputItem>()
                .ReverseMap()
                .IncludeBase<OutputItem, OutputFileItem>();

            CreateMap<MetadataCsvOutputFileItem, MetadataCsvOutputItem>()
                .IncludeBase<OutputFileItem, OutputItem>()
                .ReverseMap()
                .IncludeBase<OutputItem, OutputFileItem>();


            // Server-upload destination, registered in both directions with its base map, like the
            // other destinations.
            CreateMap<PriraTorServerOutputConfiguration, PriraTorServerDestination>()
                .IncludeBase<OutputConfiguration, Destination>()
                .ReverseMap()
                .IncludeBase<Destination, OutputConfiguration>();
            
            // The upload configuration parts below map by convention in both directions.
            CreateMap<PriraTorOutputConfigurationModel, PriraTorServerUploadConfiguration>().ReverseMap();

            CreateMap<PriraTorOutputConfigurationTypeModel, PriraTorServerUploadType>().ReverseMap();

            CreateMap<UploadSettingsModel, UploadFunctionSettings>().ReverseMap();

            // IncludeAllDerived applies this map to every type derived from
            // UploadMetadataConfigurationModel. The reverse is declared separately so the derived
            // types of UploadMetadataConfiguration are covered too.
            CreateMap<UploadMetadataConfigurationModel, UploadMetadataConfiguration>().IncludeAllDerived();
            CreateMap<UploadMetadataConfiguration, UploadMetadataConfigurationModel>().IncludeAllDerived();

            CreateMap<UploadFieldConfigurationModel, UploadFieldConfiguration>().ReverseMap();

            CreateMap<UploadFieldSetConfigurationModel, UploadFieldSetConfiguration>().ReverseMap();

            CreateMap<NamingSettingsModel, UploadNamingSettings>().ReverseMap();

            // Integration settings map both ways by convention and feed the integration server
            // destination below.
            CreateMap<IntegrationSettingModel, IntegrationSetting>().ReverseMap();
            
            // Integration server destination, registered in both directions with its base map.
            CreateMap<IntegrationServerOutputConfiguration, IntegrationServerDestination>()
                .IncludeBase<OutputConfiguration, Destination>()
                .ReverseMap()
                .IncludeBase<Destination, OutputConfiguration>();
        }

        /// <summary>
        /// A separate mapper built from FieldModelProfile alone. It is static, so it is created
        /// once when the class is first used, and all instances of this profile share it.
        /// </summary>
        private static readonly IMapper FieldMapper = new MapperConfiguration(expression => expression.AddProfile<FieldModelProfile>()).CreateMapper();

        private void mapDisplay()
        {
            // Display has no counterpart in DFAPage. Each of its three subsections is produced by
            // mapping the whole flat page into it.
            CreateMap<DFAPage, Display>(MemberList.Destination)
                .ForMember(display => display.Generate, cfg => cfg.MapFrom(page => page))
                .ForMember(display => display.Styling, cfg => cfg.MapFrom(page => page))
                .ForMember(display => display.Templating, cfg => cfg.MapFrom(page => page));

            // The reverse runs the three subsection maps one after another onto the same page, so
            // all their members land on the flat DFAPage.
            CreateMap<Display, DFAPage>(MemberList.Source)
                .AfterMap((display, page, ctx) => ctx.Mapper.Map(display.Generate, page))
                .AfterMap((display, page, ctx) => ctx.Mapper.Map(display.Styling, page))
                .AfterMap((display, page, ctx) => ctx.Mapper.Map(display.Templating, page));

            // Generate maps onto the page by convention, with ShowStartOverButton named
            // explicitly. MemberList.Source requires every Generate member to be used.
            CreateMap<Generate, DFAPage>(MemberList.Source)
                .ForMember(page => page.ShowStartOverButton,
                    cfg => cfg.MapFrom(generate => generate.ShowStartOverButton));

            CreateMap<DFAPage, Generate>(MemberList.Destination)
                .ForMember(generate => generate.ShowStartOverButton,
                    cfg => cfg.MapFrom(page => page.ShowStartOverButton));
            
            // DFAPage.CustomCss holds Base64, and the API Styling section gets it decoded. Text
            // that cannot be decoded is passed through as it is.
            CreateMap<DFAPage, Styling>(MemberList.Destination)
                .ForMember(styling => styling.CustomCss, expression => expression.AddTransform(val => TryReadFromBase64(val)));

            // CSS coming from the API is encoded to Base64 before it is stored on DFAPage.
            CreateMap<Styling, DFAPage>(MemberList.Source)
                .ForMember(page => page.CustomCss, expression => expression.AddTransform(val => _encodingHelper.ToBase64(val)));

            // Templating members map by name in both directions. Each direction is validated
            // against the Templating side.
            CreateMap<Templating, DFAPage>(MemberList.Source);

            CreateMap<DFAPage, Templating>(MemberList.Destination);
        }

        /// <summary>
        /// Conversions between the three API permission lists and the page's three typed lists,
        /// plus a per-entry permission conversion. Every list read here must be non-null, since
        /// LINQ's Where throws on a null sequence. Entries come out grouped by source list in the
        /// order Users, Managers, Owners. A principal that appears in two lists gives two entries.
        /// For example, a Users entry of type "role" with Id Editors and Grant true becomes
        /// AllowedGroups Editors at level User, and the same entry with Grant false becomes level
        /// None. Principal.Name is not carried into these typed lists.
        /// </summary>
        private void mapPermissions()
        {
            // The flat Users, Managers and Owners lists are split by principal type into groups,
            // users and Norvetra groups. Each entry gets a level from the list it came from, or None
            // when Grant is false. Principals of other types are dropped.
            CreateMap<Permissions, PermissionModel>()
                .ConvertUsing((permissions, model, ctx) => new PermissionModel()
                {
                    AllowedGroups = permissions.Users
                        .Where(permission => permission.Principal.Type == "role")
                        .Select(permission => new AllowedGroups()
                        {
                            GroupName = permission.Principal.Id,
                            Permission = permission.Grant
                                ? Infrastructure.Models.Pages.PermissionLevel.User
                                : Infrastructure.Models.Pages.PermissionLevel.None
                        })
                        .Concat(permissions.Managers
                            .Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups()
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.DesignManager
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .Concat(permissions.Owners
                            .Where(permission => permission.Principal.Type == "role")
                            .Select(permission => new AllowedGroups()
                            {
                                GroupName = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.Owner
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .ToList(),
                    
                    AllowedUsers = permissions.Users
                        .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                        .Select(permission => new AllowedUsers()
                        {
                            UserName = permission.Principal.Id,
                            Permission = permission.Grant
                                ? Infrastructure.Models.Pages.PermissionLevel.User
                                : Infrastructure.Models.Pages.PermissionLevel.None
                        })
                        .Concat(permissions.Managers
                            .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                            .Select(permission => new AllowedUsers()
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.DesignManager
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .Concat(permissions.Owners
                            .Where(permission => permission.Principal.Type == "user" || permission.Principal.Type == "profile")
                            .Select(permission => new AllowedUsers()
                            {
                                UserName = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.Owner
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .ToList(),
                    
                    AllowedNorvetraGroups = permissions.Users
                        .Where(permission => permission.Principal.Type == "norvetraGroup")
                        .Select(permission => new AllowedNorvetraGroups()
                        {
                            GroupId = permission.Principal.Id,
                            Permission = permission.Grant
                                ? Infrastructure.Models.Pages.PermissionLevel.User
                                : Infrastructure.Models.Pages.PermissionLevel.None
                        })
                        .Concat(permissions.Managers
                            .Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups()
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.DesignManager
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .Concat(permissions.Owners
                            .Where(permission => permission.Principal.Type == "norvetraGroup")
                            .Select(permission => new AllowedNorvetraGroups()
                            {
                                GroupId = permission.Principal.Id,
                                Permission = permission.Grant
                                    ? Infrastructure.Models.Pages.PermissionLevel.Owner
                                    : Infrastructure.Models.Pages.PermissionLevel.None
                            }))
                        .ToList()
                });
            // Converts a single API permission into the shared infrastructure Permission. It
            // flattens Principal into Type, Agent and Name, and renames Grant to Allow.
            CreateMap<API.Models.Shared.Permissions.Models.Permission, Infrastructure.Models.Shared.Permission>()
                .ConvertUsing((model, permission, ctx) =>
                {
                    // When AutoMapper supplies an existing destination, it is updated in place.
                    // Otherwise a new one is created, so this conversion works both with and
                    // without a destination object.
                    permission = permission ?? new Infrastructure.Models.Shared.Permission();
                    permission.Allow = model.Grant;
                    permission.Type = model.Principal.Type;
                    permission.Agent = model.Principal.Id;

                    permission.Name = model.Principal.Name;

                    return permission;
                });
            // Inverse conversion. Agent goes back to Principal.Id, and Allow goes back to Grant.
            CreateMap<Infrastructure.Models.Shared.Permission, API.Models.Shared.Permissions.Models.Permission>()
                .ConvertUsing((permission, model, ctx) =>
                {
                    // As in the forward converter, an existing destination is reused and only its
                    // members are overwritten.
                    model = model ?? new API.Models.Shared.Permissions.Models.Permission();
                    model.Grant = permission.Allow;
                    // A new AuthorizationEntryModel is always built here, so the destination's
                    // previous Principal object is not changed.
                    model.Principal = new AuthorizationEntryModel()
                    {
                        Type = permission.Type,
                        Id = permission.Agent,
                        Name = permission.Name
                    };
                    
                    return model;
                });

            // Rebuilds the three API lists from the typed lists. DesignManager entries go to
            // Managers and Owner entries go to Owners, always with Grant true. User and None
            // entries both go to Users, and only User gets Grant true. As a result, a Managers or
            // Owners entry stored with Grant false comes back as a Users entry with Grant false.
            // Principal types are written as "role", "user" and "norvetraGroup", so an entry that
            // was "profile" returns as "user". Group and user names double as Name, while Norvetra
            // groups get no Name.
            CreateMap<PermissionModel, Permissions>()
                .ConvertUsing((model, permissions, ctx) => new Permissions()
                {
                    Managers = model.AllowedGroups
                        .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.DesignManager)
                        .Select(g => new API.Models.Shared.Permissions.Models.Permission()
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel()
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(model.AllowedUsers
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.DesignManager)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user"
                                }
                            }))
                        .Concat(model.AllowedNorvetraGroups
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.DesignManager)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            })).ToArray(),
                    
                    Owners = model.AllowedGroups
                        .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                        .Select(g => new API.Models.Shared.Permissions.Models.Permission()
                        {
                            Grant = true,
                            Principal = new AuthorizationEntryModel()
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(model.AllowedUsers
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user"
                                }
                            }))
                        .Concat(model.AllowedNorvetraGroups
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.Owner)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = true,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            })).ToArray(),
                    
                    Users = model.AllowedGroups
                        .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.User ||
                                    p.Permission == Infrastructure.Models.Pages.PermissionLevel.None)
                        .Select(g => new API.Models.Shared.Permissions.Models.Permission()
                        {
                            Grant = g.Permission == Infrastructure.Models.Pages.PermissionLevel.User,
                            Principal = new AuthorizationEntryModel()
                            {
                                Id = g.GroupName,
                                Name = g.GroupName,
                                Type = "role"
                            }
                        })
                        .Concat(model.AllowedUsers
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.User ||
                                        p.Permission == Infrastructure.Models.Pages.PermissionLevel.None)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = u.Permission == Infrastructure.Models.Pages.PermissionLevel.User,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.UserName,
                                    Name = u.UserName,
                                    Type = "user"
                                }
                            }))
                        .Concat(model.AllowedNorvetraGroups
                            .Where(p => p.Permission == Infrastructure.Models.Pages.PermissionLevel.User ||
                                        p.Permission == Infrastructure.Models.Pages.PermissionLevel.None)
                            .Select(u => new API.Models.Shared.Permissions.Models.Permission()
                            {
                                Grant = u.Permission == Infrastructure.Models.Pages.PermissionLevel.User,
                                Principal = new AuthorizationEntryModel()
                                {
                                    Id = u.GroupId,
                                    Type = "norvetraGroup"
                                }
                            })).ToArray()
                });
        }

        private void mapSharing()
        {
            // Links are copied item by item through the SharingLink-to-Link map, which decodes
            // each link's CSS.
            CreateMap<DFAPage, Sharing>(MemberList.Destination)
                .ForMember(sharing => sharing.Links,
                    cfg => cfg.MapFrom(page => page.Links));

            // Incoming links are not assigned directly. They are merged against the links the page
            // already has, so that ordering and Ids come from mergeLinks.
            CreateMap<Sharing, DFAPage>(MemberList.Source)
                .ForMember(page => page.Links,
                    cfg => cfg.MapFrom(
                        (sharing, page, list, ctx) => mergeLinks(ctx, sharing, page)));

            // Link CSS from the API is encoded to Base64 for SharingLink. MemberList.Source
            // requires every Link member to be used.
            CreateMap<Link, SharingLink>(MemberList.Source).ForMember(l => l.CustomCss, expression => expression.AddTransform(val => _encodingHelper.ToBase64(val)));
                
            // The opposite direction decodes the CSS with the same plain-text fallback used for
            // styling. MemberList.Destination requires every Link member to be filled.
            CreateMap<SharingLink, Link>(MemberList.Destination).ForMember(l => l.CustomCss, expression => expression.AddTransform(val => TryReadFromBase64(val)));
        }

        /// <summary>
        /// Decodes Base64 and returns the original string when decoding throws. Any exception is
        /// caught, so values that were never encoded still pass through and only a warning is
        /// logged.
        /// </summary>
        private string TryReadFromBase64(string value)
        {
            try
            {
                return _encodingHelper.FromBase64(value);
            }
            catch (Exception)
            {
                // The warning carries no part of the value, only the fact that the fallback was
                // used.
                _logger.Warning("Failed to read input value value as Base64, falling back to original value.");
                return value;
            }
        }

        private void mapSessions()
        {
            // The four session flags and retention periods are copied by name. Contact has no flat
            // counterpart and is built from the whole page.
            CreateMap<DFAPage, Sessions>(MemberList.Destination)
                .ForMember(sessions => sessions.EnableSaving, cfg => cfg.MapFrom(page => page.EnableSaving))
                .ForMember(sessions => sessions.PersistSaveTokenInBrowserStorage, cfg => cfg.MapFrom(page => page.PersistSaveTokenInBrowserStorage))
                .ForMember(sessions => sessions.ApprovedFormRetentionDays, cfg => cfg.MapFrom(page => page.ApprovedFormRetentionDays))
                .ForMember(sessions => sessions.SavedFormRetentionDays, cfg => cfg.MapFrom(page => page.SavedFormRetentionDays))
                .ForMember(sessions => sessions.Contact, cfg => cfg.MapFrom(page => page));

            // After the direct members, the Contact section is mapped onto the same page. That
            // step fills the page's EmailAddress.
            CreateMap<Sessions, DFAPage>(MemberList.Source)
                .ForMember(page => page.EnableSaving, cfg => cfg.MapFrom(sessions => sessions.EnableSaving))
                .ForMember(page => page.PersistSaveTokenInBrowserStorage, cfg => cfg.MapFrom(sessions => sessions.PersistSaveTokenInBrowserStorage))
                .ForMember(page => page.ApprovedFormRetentionDays, cfg => cfg.MapFrom(sessions => sessions.ApprovedFormRetentionDays))
                .ForMember(page => page.SavedFormRetentionDays, cfg => cfg.MapFrom(sessions => sessions.SavedFormRetentionDays))
                .AfterMap((sessions, page, ctx) => ctx.Mapper.Map(sessions.Contact, page));

            // Contact.UpdateEmailFrom corresponds to DFAPage.EmailAddress in both directions.
            // Other Contact members match by name.
            CreateMap<DFAPage, Contact>(MemberList.Destination)
                .ForMember(contact => contact.UpdateEmailFrom, cfg => cfg.MapFrom(page => page.EmailAddress));
            CreateMap<Contact, DFAPage>(MemberList.Source)
                .ForMember(page => page.EmailAddress, cfg => cfg.MapFrom(contact => contact.UpdateEmailFrom));
        }

            
        #region LinkUtils

        /// <summary>
        /// Produces the link list for a page from its existing links and the incoming sharing
        /// links. Existing links keep their position when an incoming link has the same Id.
        /// Existing links without a match are dropped and logged. Incoming links with no match are
        /// added at the end, and an empty Id on one of these gets a fresh Guid. For example,
        /// existing [A, B] and incoming [B, C, X with an empty Id] give [B, C, X with a new Id],
        /// and A is logged as removed.
        /// </summary>
        private IEnumerable<SharingLink> mergeLinks(ResolutionContext ctx, Sharing sharing, DFAPage page)
        {
            // The incoming links are mapped first, so the merged list holds new SharingLink
            // instances rather than the page's existing objects. By AutoMapper's default, a null
            // sharing.Links becomes an empty array, and then every existing link is dropped.
            var newLinksCollection = ctx.Mapper.Map<SharingLink[]>(sharing.Links);
            var linksToReturn = new List<SharingLink>();

            // The existing list must be non-null. Walking it first keeps the page's current order
            // for links that survive.
            foreach (var existingLink in page.Links)
            {
                // Only the first incoming link with a given Id is matched. A second incoming link
                // with the same Id is not the same instance, so it is appended by the second loop.
                var matchedNewLink = newLinksCollection.FirstOrDefault(i => i.Id == existingLink.Id);
                if (matchedNewLink == null)
                    _logger.Verbose("Link {id} removed from list", existingLink.Id);
                else
                    linksToReturn.Add(matchedNewLink);
            }
                
            // The second pass appends incoming links that were not matched, in the order they
            // arrived.
            foreach (var link in newLinksCollection)
            {
                // The links added in the first loop are the same instances taken from
                // newLinksCollection, so this check finds them and does not add them twice.
                if (!linksToReturn.Contains(link))
                {
                    // Only links that are new to the list are given an Id here. Matched links keep
                    // the Id they were matched on.
                    if(link.Id == Guid.Empty)
                        link.Id = Guid.NewGuid();
                    linksToReturn.Add(link);
                }
            }
            
            // The result replaces DFAPage.Links through the member map in mapSharing.
            return linksToReturn;
        }
        #endregion
    }
}
