/*
 * Registers both directions of the indexing page mapping in buildProfile and holds the helpers
 * those maps call. Scalar and import members are set through ForMember, while queues, actions,
 * pre-processing and imports are ignored there and assigned in AfterMap, where their converters
 * can merge with the lists the destination page already holds. Field and permission values go to
 * two static mappers instead of maps registered in this profile.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PreProcessing = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// Maps the grouped IndexingPage to and from the flat stored RIAPage. Same-named members (Id, Name,
/// Description, MenuItemHidden, ColumnCount) map by name; the Import group maps onto the page's
/// import, upload and capture columns, the Display group by the .Display part. Fields go through the field converters (FieldModelProfile), permissions
/// by the monitor page's maps (its model shares this Permissions class), queue types to and from the stored
/// shared and personal queues (one the model leaves out is marked deleted); custom actions, pre-processing stages and import sources by the .Actions part (each model type
/// paired with its stored class).
/// </summary>
internal partial class AdministrationIndexingPageProfile
{
    /// <summary>
    /// Built once from FieldModelProfile alone and shared by all mappings; calling it inside
    /// MapFrom converts fields without adding those maps to this profile's own configuration.
    /// </summary>
    private static readonly IMapper FieldMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<FieldModelProfile>();
        })
        .CreateMapper();

    /// <summary>
    /// Same pattern for permissions: a standalone mapper built only from the monitor page profile.
    /// </summary>
    private static readonly IMapper PermissionMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<Requests.Apps.Monitoring.AdministrationMonitorPageProfile>();
        })
        .CreateMapper();

    private void buildProfile()
    {
        CreateMap<HomePageDisplay, HomePageDisplayModel>().ReverseMap();

        // MemberList.None skips validation of unmapped destination members, so same-named members
        // map by convention, and a stored member that nothing maps to keeps its value when mapping
        // onto an existing page.
        CreateMap<IndexingPage, RIAPage>(MemberList.None)
            .ForMember(page => page.Fields, cfg => cfg.MapFrom(model => FieldMapper.Map<List<Administration.Fields.Field>>(model.Fields)))
            .ForMember(page => page.Permissions, cfg => cfg.MapFrom(model => PermissionMapper.Map<PermissionModel>(model.Permissions)))
            .ForMember(page => page.Queues, cfg => cfg.Ignore())
            .ForMember(page => page.PreProcessing, cfg => cfg.Ignore())
            .ForMember(page => page.Actions, cfg => cfg.Ignore())
            .ForMember(page => page.Imports, cfg => cfg.Ignore())
            .ForMember(page => page.PendingDirectory, cfg => cfg.MapFrom(model => model.Import.Path))
            .ForMember(page => page.RequireImportMetadata, cfg => cfg.MapFrom(model => model.Import.RequireImportMetadata))
            .ForMember(page => page.ScanProfiles, cfg => cfg.MapFrom(model => model.Import.ScanProfileId.ToList()))
            .ForMember(page => page.AllowUploads, cfg => cfg.MapFrom(model => model.Import.AllowUploads))
            .ForMember(page => page.FileTypeWhitelist, cfg => cfg.MapFrom(model => model.Import.FileTypeWhitelist))
            .ForMember(page => page.UploadUsers, cfg => cfg.MapFrom(model => model.Import.UploadUsers.Select(toStored).ToList()))
            .ForMember(page => page.CaptureFields, cfg => cfg.MapFrom(model => model.Import.Capture.Fields))
            .AfterMap((model, page) =>
            {
                // Actions must be replaced before toStoredDisplay runs, since that method flags
                // bulk actions on page.Actions and the flags must land on the new list, not the
                // one being replaced.
                page.Actions = toStoredActions(model.Actions, page.Actions);
                page.PreProcessing = new PreProcessing { Stages = toStoredPreProcessing(model.PreProcessing, page.PreProcessing) };
                page.Imports = toStoredImports(model.Imports, page.Imports);
                page.Queues = toStoredQueues(model.Queues, page.Queues);
                // A request without a display section leaves every stored display member as it
                // was.
                if (model.Display != null)
                {
                    toStoredDisplay(model.Display, page);
                }
            });

        // Reading hides queues marked deleted and derives each queue's Type word from its class:
        // PersonalQueue gives "personal", any other class "shared". Null stored import lists
        // become empty arrays.
        CreateMap<RIAPage, IndexingPage>(MemberList.None)
            .ForMember(model => model.Fields, cfg => cfg.MapFrom(page => FieldMapper.Map<Field[]>(page.Fields)))
            .ForMember(model => model.Permissions, cfg => cfg.MapFrom(page => PermissionMapper.Map<Permissions>(page.Permissions)))
            .ForMember(model => model.Queues, cfg => cfg.MapFrom(page => page.Queues.Where(queue => !queue.Deleted).Select(queue => new QueueTypeModel
            {
                Id = queue.Id,
                Name = queue.Name,
                Default = queue.Default,
                Type = queue is PersonalQueue ? "personal" : "shared"
            }).ToArray()))
            .ForMember(model => model.PreProcessing, cfg => cfg.Ignore())
            .ForMember(model => model.Actions, cfg => cfg.Ignore())
            .ForMember(model => model.Imports, cfg => cfg.Ignore())
            .ForMember(model => model.Display, cfg => cfg.MapFrom(page => toModelDisplay(page)))
            .ForMember(model => model.Import, cfg => cfg.MapFrom(page => new Import
            {
                Path = page.PendingDirectory,
                RequireImportMetadata = page.RequireImportMetadata,
                ScanProfileId = (page.ScanProfiles ?? new List<Guid>()).ToArray(),
                AllowUploads = page.AllowUploads,
                FileTypeWhitelist = page.FileTypeWhitelist ?? Array.Empty<string>(),
                UploadUsers = (page.UploadUsers ?? new List<Infrastructure.Models.Shared.Permission>()).Select(toModel).ToArray(),
                Capture = new Capture { Fields = page.CaptureFields ?? Array.Empty<string>() }
            }))
            .AfterMap((page, model) =>
            {
                model.Actions = toModelActions(page.Actions);
                model.PreProcessing = toModelPreProcessing(page.PreProcessing);
                model.Imports = toModelImports(page.Imports);
            });
    }

    /// <summary>
    /// Merges requested queues into the stored list by Id. A match keeps its object and class and
    /// takes the new name, default flag and an undeleted state; a new queue is a PersonalQueue for
    /// Type "personal" and a SharedQueue for any other word. Stored queues left out stay, flagged
    /// Deleted and appended: stored [A, B] with request [A, new C] gives [A, C, B], with B deleted.
    /// </summary>
    private static List<QueueBase> toStoredQueues(QueueTypeModel[] models, List<QueueBase> existing)
    {
        var queues = models.Select(model =>
        {
            var queue = existing.FirstOrDefault(q => q.Id == model.Id) ?? (model.Type == "personal" ? new PersonalQueue() : new SharedQueue());
            // An empty Guid from the client means no id was chosen, so the queue keeps the one it
            // already holds.
            queue.Id = model.Id == Guid.Empty ? queue.Id : model.Id;
            queue.Name = model.Name;
            queue.Default = model.Default;
            queue.Deleted = false;
            return queue;
        }).ToList();
        // Matched queues are the same objects taken from existing, so under the default equality
        // they drop out of this difference and only the unrequested queues remain.
        foreach (var removed in existing.Except(queues))
        {
            removed.Deleted = true;
            queues.Add(removed);
        }
        return queues;
    }

    /// <summary>
    /// Renames between the two permission shapes: Grant is Allow, the principal's Id is Agent, and
    /// Type and Name carry over; toModel below is the inverse.
    /// </summary>
    private static Infrastructure.Models.Shared.Permission toStored(Permission model) => new()
    {
        Allow = model.Grant,
        Type = model.Principal.Type,
        Agent = model.Principal.Id,
        Name = model.Principal.Name
    };

    private static Permission toModel(Infrastructure.Models.Shared.Permission permission) => new()
    {
        Grant = permission.Allow,
        Principal = new AuthorizationEntryModel
        {
            Type = permission.Type,
            Id = permission.Agent,
            Name = permission.Name
        }
    };
}
