/*
 * Builds the detail view of one indexing item for the current user. It loads the item with its
 * file, notes, processors and claim through Entity Framework, and rejects it unless it exists,
 * sits in the requested queue and is idle. It then finds the indexing page that owns the item's
 * queue type, checks that the user may view the queue, and claims the item if nobody holds it.
 * Handle keeps the item, page and stored file in instance fields that later helpers read, so one
 * handler instance carries the state of a single request. A static AutoMapper configuration turns
 * read-model rows and page configuration into view models, including a tree of subject, attachment
 * and artefact files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing.Visibility;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Enumerable;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using PriraTor.WebApps.Web.Models.Apps.Indexing.FrontEnds;
using PriraTor.WebApps.Web.Models.Apps.Indexing.Visibility;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using PageModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.PageModel;
using PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;
using QueueModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.QueueModel;
using GroupModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.GroupModel;
using ItemModel = PriraTor.WebApps.Web.Models.Apps.Indexing.ItemModel;
using GroupMemberModel = PriraTor.WebApps.App.Indexing.API.Models.Processing.GroupMemberModel;
using HistoryEvent = PriraTor.WebApps.App.Indexing.API.Models.HistoryEvent;
using MediatR;
using NodaTime.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.EntityFrameworkCore;

using PriraTorServerStage = PriraTor.WebApps.Administration.Pages.Indexing.PriraTorServerStage;
using Status = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    /// <summary>
    /// Answers an ItemDetailRequest sent through MediatR with a DetailModel, or with null when the
    /// item can't be shown.
    /// </summary>
    internal class ItemDetailRequestHandler : IRequestHandler<ItemDetailRequest, DetailModel>
    {
        /// <summary>
        /// Built once and shared by all instances. Pages, queues, queue types, items and routing go
        /// through converter classes, and the remaining maps are configured inline here.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<MetadataProfile>();
            cfg.AddProfile<ThumbnailProfile>();
            cfg.AddProfile<IndexingListProfile>();

            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            cfg.CreateMap<QueueDto, QueueModel>().ConvertUsing<QueueModelConverter>();
            cfg.CreateMap<IQueueType, QueueModel>().ConvertUsing<QueueTypeToQueueModelConverter>();
            cfg.CreateMap<IQueueType, QueueTypeModel>().ConvertUsing<QueueTypeModelConverter>();
            cfg.CreateMap<ItemDto, ItemModel>().ConvertUsing<ItemModelConverter>();
            cfg.CreateMap<IRoutingOptions, RoutingModel>().ConvertUsing<RoutingModelConverter>();

            cfg.CreateMap<IPage, GroupMemberModel>();
            cfg.CreateMap<IItemFile, FileModel>();
            // Maps the stored file onto an item model already built from the ItemDto. Id is
            // ignored so the id set earlier survives, and Files becomes a flat list whose Parent
            // links form a tree.
            cfg.CreateMap<IFile, ItemModel>()
                .ForMember(model => model.Id, expression => expression.Ignore())
                .ForMember(model => model.History, expression => expression.MapFrom(file => file.History.AsEnumerable()))
                .ForMember(model => model.Files, expression => expression.MapFrom((file, _) =>
                {
                    var files = new List<IItemFile>();

                    // The subject, when present, is added first and is created with the file id,
                    // which is also the parent of top-level attachments and artefacts.
                    if (file.Subject != null)
                    {
                        files.Add(new SubjectFile(file.Subject, file.Id));
                    }

                    // Each attachment and artefact gets its Parent from its slash-separated name;
                    // see GetAttachmentParent.
                    files.AddRange(file.Attachments.Select(attachment =>
                        new AttachmentFile(attachment)
                        {
                            Parent = GetAttachmentParent(file, attachment)
                        }));
                    files.AddRange(file.Artefacts.Select(artefact => new ArtefactFile(artefact)
                    {
                        Parent = GetGeneratedParent(file, artefact)
                    }));

                    return files;
                }));

            // MemberList.None turns off AutoMapper's check for unmapped members on this map and
            // the history map below.
            cfg.CreateMap<ProcessorDto, ItemProcessor>(MemberList.None);

            // Comments is taken only when the metadata entry under comments is a
            // SingleMetadataItem; any other kind of entry gives null.
            cfg.CreateMap<IHistoryEvent, HistoryModel>(MemberList.None)
                .ForMember(model => model.Comments,
                    expression => expression.MapFrom((e, _) => e.Metadata["comments"] is SingleMetadataItem m ? m.Value : null));
        }).CreateMapper();

        /// <summary>
        /// Finds an attachment's parent from its path-like name. A name without a slash belongs
        /// directly to the file. Otherwise the parent is the attachment whose name equals
        /// everything before the last slash, so docs/a.pdf looks for an attachment named docs and
        /// returns its Info.Id parsed as a Guid. No match gives null, and an id that isn't a Guid
        /// makes Guid.Parse throw.
        /// </summary>
        private static Guid? GetAttachmentParent(IFile file, IAttachment attachment)
        {
            var attachmentPathParts = attachment.Info.Name.Split('/').ToList();
            if (attachmentPathParts.Count == 1)
            {
                return file.Id;
            }

            // Joins the parts again without the last one, so a/b/c.pdf yields a/b.
            var parentName = string.Join('/', attachmentPathParts.Take(attachmentPathParts.Count - 1));

            var attachmentParent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

            if (attachmentParent == null)
            {
                return null;
            }

            return Guid.Parse(attachmentParent);
        }

        /// <summary>
        /// Applies the same rule as GetAttachmentParent to an artefact's name, and looks the parent
        /// up among the file's attachments.
        /// </summary>
        private static Guid? GetGeneratedParent(IFile file, IArtefact attachment)
        {
            var pathParts = attachment.Info.Name.Split('/').ToList();
            if (pathParts.Count == 1)
            {
                return file.Id;
            }

            var parentName = string.Join('/', pathParts.Take(pathParts.Count - 1));

            var attachmentParent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

            if (attachmentParent == null)
            {
                return null;
            }

            return Guid.Parse(attachmentParent);
        }

        private readonly IndexingReadContext _readModel;
        private readonly IMetadataToFieldMapper _imfMapper;
        private readonly IPageManagementService _pageManagement;
        private readonly IFileStorageRepository _fileService;
        private readonly IPermissionsService _permissions;
        private readonly IMediator _mediator;
        private readonly IQuotaFacade _quotaFacade;
        private readonly IPrincipal _user;
        private readonly IProfileService _profileService;
        private readonly ICustomActionPermissionService _customActionPermissions;
        private readonly SettingsModel _settingsModel;
        private readonly ISqlQueryService _queryService;

        private readonly ILogger _logger;
        private readonly ClaimKeepAlive _keepAlive;
        /// <summary>
        /// Per-request state set during Handle: _item first, then _page, then _file inside
        /// GetFields. Later helpers read these fields instead of taking parameters.
        /// </summary>
        private IFile _file;
        private ItemDto _item;
        private IIndexingPage _page;

        public ItemDetailRequestHandler(IndexingReadContext readModel, IMetadataToFieldMapper imfMapper,
            IPageManagementService pageManagement, IFileStorageRepository fileService,
            IPermissionsService permissions, IMediator mediator, ClaimKeepAlive keepAlive,
            IQuotaFacade quotaFacade, ILogger<ItemDetailRequestHandler> logger, IPrincipal user,
            IProfileService profileService, ICustomActionPermissionService customActionPermissions,
            SettingsModel settingsModel, ISqlQueryService queryService)
        {
            _readModel = readModel;
            _imfMapper = imfMapper;
            _pageManagement = pageManagement;
            _fileService = fileService;
            _permissions = permissions;
            _mediator = mediator;
            _keepAlive = keepAlive;
            _quotaFacade = quotaFacade;
            _user = user;
            _profileService = profileService;
            // A null logger falls back to the no-op logger, so the debug calls in claim need no
            // null checks.
            _logger = logger ?? NullLogger<ItemDetailRequestHandler>.Instance;
            _customActionPermissions = customActionPermissions;
            _settingsModel = settingsModel;
            _queryService = queryService;
        }

        /// <summary>
        /// Runs in a fixed order: load and reject, find the page, authorize, claim, build the
        /// fields, assemble the model, then overlay the file and add the move groups and the client
        /// model.
        /// </summary>
        public async Task<DetailModel> Handle(ItemDetailRequest message, CancellationToken cancellationToken)
        {
            // Loads everything the later steps read: the file reference, notes, processors with
            // their stages, the queue and the current claim.
            _item = await _readModel.Items
                .Include(i => i.File).Include(dto => dto.Notes)
                    .Include(dto => dto.ProcesorsV2)
                        .ThenInclude(dto => dto.Stages)
                .Include(i => i.Queue)
                .Include(i => i.Claimed)
                .FirstOrDefaultAsync(i => i.Id == message.ItemId, cancellationToken);

            // Null means there is nothing to show. Either the item is missing, or matchItemQueue
            // reports that it sits in a queue other than the requested one, or its status is not
            // Idle.
            if (_item == null || matchItemQueue(message) || _item.Status != Status.Idle)
            {
                return null;
            }

            // Takes the first indexing page whose queue types include the item's queue type. That
            // page supplies the fields, actions and display settings for every step below.
            _page = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .FirstOrDefault(page => page.QueueTypes.Any(queueType => queueType.Id == _item.Queue.TypeId));

            // Authorization comes before claiming, so a user who may not view the queue gets
            // QueueNotFoundException and claims nothing.
            await guardQueue(_item.Queue.Id);
            // This queue type is mapped later onto the QueueModel built from the queue row and
            // fills it further.
            var type = _page.QueueTypes.FirstOrDefault(t => t.Id == _item.Queue.TypeId);

            // Claiming happens before the fields are built. GetFields must run before the model
            // initializer, because mapFrontends and buildFilter read _file, which GetFields sets.
            await claim(message.ItemId, _user, cancellationToken);
            var (fields, vueFields) = await GetFields(_item);

            var @return = new DetailModel
            {
                Page = Mapper.Map<PageModel>(_page),
                Fields = fields,
                ColumnCount = _page.ColumnCount,
                Queue = Mapper.Map(type, Mapper.Map<QueueModel>(_item.Queue)),
                Item = Mapper.Map<ItemModel>(_item),
                VueFields = vueFields,
                State = new StateModel
                {
                    Processing = await GetProcessingModel()
                },
                SourceQueueId = message.SourceQueueId,
                Filter = message.Filter,
                Actions = mapActions(_page, _item),
                ShowInvalidFieldsModal = _page.Display.ShowInvalidFieldsModal
            };

            // Overlays the stored file onto the item model, adding files and history. It must
            // follow the initializer because buildClientModel reads Item.Files.
            Mapper.Map(_file, @return.Item);
            buildMoveGroups(@return.Page);
            buildClientModel(@return, _item, _file, message.PdfViewerPageNumber);

            return @return;
        }

        /// <summary>
        /// Leaves the decision to the custom action permission service, keyed by action, page id
        /// and queue id.
        /// </summary>
        private bool guardAction(IActionConfiguration action, IPrincipal user, Guid queueId, string pageId)
        {
            return _customActionPermissions.GuardAction(action, pageId, queueId);
        }

        /// <summary>
        /// Lists the page actions that are enabled, not hidden and allowed by guardAction. Every
        /// action is marked Disabled when the quota facade's CanProcess returns false.
        /// RequiresBRILELINSession is true when any stage is an IntegrationUploadStage. The Select
        /// is deferred, so the mapping runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<CustomActionModel> mapActions(IIndexingPage page, ItemDto item)
        {
            var hasQuota = !_quotaFacade.CanProcess().Result;

            var actions = _page.Actions
                .Where(a => a.Enabled && !a.Hidden && guardAction(a, _user, item.QueueId, page.Id)).Select(a => new CustomActionModel
                {
                    Id = a.Id,
                    Name = a.Name,
                    Visibilities = a.Visibilities
                        .Where(y => y.Enabled)
                        .Select(y => mapVisibility(y)),
                    Frontends = a.Frontends.Select(y => mapFrontends(y, item)),
                    Disabled = hasQuota,
                    RequiresBRILELINSession = a.Stages.Any(y => y is IntegrationUploadStage)
                });
            return actions;
        }

        /// <summary>
        /// Turns a visibility rule into its client model. Comparison rules and query rules are
        /// handled, and any other rule type throws NotImplementedException.
        /// </summary>
        private CustomActionVisibilityModel mapVisibility(IVisibilityRule rule)
        {
            if (rule is ActionComparisonVisibility actionComparisonVisibility)
            {
                var actionComparisonVisibilityModel = new CustomActionComparisonVisibilityModel
                {
                    Id = actionComparisonVisibility.Id,
                    Name = actionComparisonVisibility.Name,
                    Enabled = actionComparisonVisibility.Enabled,
                    FailureAction = actionComparisonVisibility.FailureAction.ToString(),
                    FailureMessage=actionComparisonVisibility.FailureMessage,
                    SuccessfulAction = actionComparisonVisibility.SuccessfulAction.ToString(),
                    Comparisons = actionComparisonVisibility.Comparisons.Select(y => new CustomActionComparisonVisibilityCheckModel
                    {
                        Comparison = y.Comparison,
                        Input = y.Input,
                        InputIsFieldId = y.InputIsFieldId,
                        LogicOperator = y.LogicOperator.ToString(),
                        Target = y.Target,
                        TargetIsFieldId = y.TargetIsFieldId
                    }).ToList()
                };

                // Collects every input or target flagged as a field id, without duplicates. For
                // the comparisons (Input f1 as a field, Target 5 as a value) and (Input x as a
                // value, Target f1 as a field), the result is just f1.
                actionComparisonVisibilityModel.RelatedFieldIds =
                    actionComparisonVisibilityModel.Comparisons
                        .Where(y => y.InputIsFieldId)
                        .Select(y => y.Input)
                        .Union(actionComparisonVisibilityModel.Comparisons
                            .Where(y => y.TargetIsFieldId)
                            .Select(y => y.Target))
                        .Distinct()
                        .ToList();

                return actionComparisonVisibilityModel;
            }

            if (rule is ActionQueryVisibility actionQueryVisibility)
            {
                var actionComparisonVisibilityModel = new CustomActionQueryVisibilityModel
                {
                    Enabled = actionQueryVisibility.Enabled,
                    FailureAction= actionQueryVisibility.FailureAction.ToString(),
                    FailureMessage=actionQueryVisibility.FailureMessage,
                    Id=actionQueryVisibility.Id,
                    Name=actionQueryVisibility.Name,
                    SuccessfulAction=actionQueryVisibility.SuccessfulAction.ToString()
                };

                // For query rules, the related fields are the placeholders of the data query named
                // by DataQueryId.
                actionComparisonVisibilityModel.RelatedFieldIds = _queryService
                        .GetQueryPlaceholders(actionQueryVisibility.DataQueryId)
                        .ToList();

                return actionComparisonVisibilityModel;
            }


            throw new NotImplementedException(nameof(rule));
        }

        /// <summary>
        /// A metadata capture frontend gets its fields translated against a filter built from the
        /// item and the stored file's metadata, with empty metadata as the values. Any other
        /// frontend is sent with only its id and name.
        /// </summary>
        private CustomActionFrontendModel mapFrontends(IFrontEnd frontend, ItemDto item)
        {
            if (frontend is MetadataCaptureFrontend metadataCaptureFrontend)
            {
                return new MetadataCaptureFrontendModel
                {
                    Id = frontend.Id,
                    Name = frontend.Name,
                    Fields = _imfMapper.Translate(metadataCaptureFrontend.Fields,
                                buildFilter(item, _file.Metadata ?? MetadataCollection.Empty).Result,
                                MetadataCollection.Empty)
                            .ToList()
                };
            }

            return new IgnoredFrontendModel
            {
                Id = frontend.Id,
                Name = frontend.Name
            };
        }

        /// <summary>
        /// Returns true when the request names a queue and the item sits in a different one. A
        /// request without ItemQueueId never rejects the item here.
        /// </summary>
        private bool matchItemQueue(ItemDetailRequest message)
        {
            if (message.ItemQueueId == null)
            {
                return false;
            }

            return _item.QueueId != message.ItemQueueId;
        }

        /// <summary>
        /// Claims the item for the current user only when the loaded item has no claim. A
        /// successful ClaimItemCommand is followed at once by a keep-alive heartbeat. The loaded
        /// _item is not reloaded afterwards.
        /// </summary>
        private async Task claim(Guid itemId, IPrincipal user, CancellationToken cancellationToken)
        {
            if (_item.Claimed == null)
            {
                var userId = IdentityHelper.GetUserId(user);

                _logger.LogDebug("Claim for {itemId} is empty, requesting {userId} to claim item", itemId, userId);
                var claimSucceeded = await _mediator.Send(new ClaimItemCommand(itemId, userId), cancellationToken);

                if (claimSucceeded)
                {
                    _logger.LogDebug("Claim successful, firing initial heartbeat");
                    // Claim Succeeded, fire heartbeat immediately
                    await _keepAlive.Heartbeat(itemId, userId);
                }
            }
            else
            {
                _logger.LogDebug("Item {itemId}, already claimed", itemId);
            }
        }

        /// <summary>
        /// Returns a faulted task instead of throwing, so the exception surfaces when Handle awaits
        /// it. Handle passes the queue id here.
        /// </summary>
        private Task guardQueue(Guid queueType)
        {
            if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueType), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                return Task.FromException(new QueueNotFoundException(queueType));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills in the group on the page model when the page belongs to a group. The members are
        /// the group's page ids that the user may view, each resolved against all configured pages
        /// and passed through NonNull before mapping. CanMoveItems follows the group's Enabled
        /// flag.
        /// </summary>
        private void buildMoveGroups(PageModel page)
        {
            if (_page.Group == null) return;

            var allPages = _pageManagement.GetPages().ToList();

            var pages = _page.Group.Pages
                .Where(t => _permissions.Authorize(_user, IndexingResource.ForPage(t), "http://webapps.prirator.com/authorization/operations/indexing/page#view"));

            page.Group = new GroupModel
            {
                CanMoveItems = _page.Group.Enabled,
                ControlName = _page.Group.ControlName,
                Members = Mapper.Map<GroupMemberModel[]>(pages
                    .Select(p => allPages.FirstOrDefault(a => a.Id == p))
                    .NonNull()
                )
            };
        }

        /// <summary>
        /// The latest processor is the one with the largest Started value. An item without
        /// processors counts as not failed.
        /// </summary>
        private bool HasLatestActionFailed(ItemDto item)
        {
            var latestAction = item.ProcesorsV2.OrderByDescending(y => y.Started).FirstOrDefault();
            if (latestAction == null) return false;

            return latestAction.Status == PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Failed;
        }

        private void buildClientModel(DetailModel @return, ItemDto item, IFile file, int pageNumber = 0)
        {
            ItemStateModel state = null;
            // A state message is set only when someone other than the current user holds the
            // claim.
            if (@return.State.Processing != null &&
                @return.State.Processing.User.Id != IdentityHelper.GetUserId(_user))
            {
                state = new ItemStateModel
                {
                    Message = @return.State.Processing.Message
                };
            }

            // Removed notes are left out and the newest come first.
            var map = Mapper.Map<ItemNote[]>(item.Notes.Where(n => !n.Removed).OrderByDescending(y => y.Timestamp));

            @return.ClientModel = new DetailClientModel
            {
                PageId = @return.Page.Id,
                QueueId = @return.Queue.Id,
                Item = new DetailItemModel
                {
                    Id = @return.Item.Id,
                    Name = @return.Item.Files
                               .FirstOrDefault(t => t.Type == "subject")?.Name ?? @return.Item.Id,
                    Files = @return.Item.Files.Select(f => new DetailItemFileModel
                        {
                            Id = f.Id,
                            Name = f.Name,
                            Type = f.Type,
                            Include = Included(_page, f),
                            Parent = f.Parent
                        }).Where(f => f.Type != null)
                        .ToArray(),
                    History = Mapper.Map<HistoryEvent[]>(file.History.AsEnumerable()),
                    Processors = Mapper.Map<ItemProcessor[]>(item.ProcesorsV2),
                    Notes = map,
                    LatestActionFailed = HasLatestActionFailed(item)
                },
                Viewer = new ViewerConfigurationModel
                {
                    CanInclude = CanInclude(),
                    PdfViewerZoom = _page.Display.General.PdfViewerZoom,
                    PdfSidebar = _page.Display.General.PdfSidebar,
                    CanEdit = _page.Display.General.EditPdfEnabled,
                    CanSplit = _page.Display.General.SplitEnabled,
                    SplitCopyMetadataDefault = _page.Display.General.CopyMetadataDefault,
                    SplitCopyMetadataUserAccess = _page.Display.General.CopyMetadataUserAccess,
                    CanDelete = _page.Display.General.DeleteDocumentPageEnabled,
                    CanRotate = _page.Display.General.RotateDocumentPageEnabled,
                    CanMove = _page.Display.General.MovePageEnabled,
                    PageNumber = pageNumber
                },
                PageDisplay = new PageDisplayModel
                {
                    FieldsColWidth = _page.Display.General.FieldsColWidth,
                    ConfidenceBadgeDisplayLevel = _page.Display.General.ConfidenceBadgeDisplayLevel,
                    GridFieldsHeight = _page.Display.General.GridFieldsHeight,
                    UseFullScreenWidth = _page.Display.General.UseFullScreenWidth,
                    UseFullWidthGrids = _page.Display.General.UseFullWidthGrids,
                    CanDownload = _page.Display.General.DownloadDocumentEnabled,
                    CanUpload = _page.Display.General.UploadAttachmentEnabled,
                    UploadAttachmentFileTypeWhitelist = _page.Display.General.UploadAttachmentFileTypeWhitelist
                },
                ItemState = state,
                SourceQueueId = @return?.SourceQueueId,
                Filter = @return.Filter
            };
        }

        /// <summary>
        /// True as soon as any stage of any page action is one of the five output stage types below
        /// with the Directory output format. Each continue moves on to the next stage, and the
        /// default case skips every other stage type.
        /// </summary>
        private bool CanInclude()
        {
            foreach (var action in _page.Actions)
            {
                foreach (var stage in action.Stages)
                {
                    switch (stage)
                    {
                        case IntegrationUploadStage integrationUploadStage:
                            if (integrationUploadStage.Selected.OutputFormat != DirectoryOutputFormat.Directory)
                            {
                                continue;
                            }
                            break;
                        case ExportFileProcessorStage exportFileProcessorStage:
                            if (exportFileProcessorStage.Selected.OutputFormat != DirectoryOutputFormat.Directory)
                            {
                                continue;
                            }
                            break;
                        case PriraTorServerStage priraTorServerStage:
                            if (priraTorServerStage.Selected.OutputFormat != DirectoryOutputFormat.Directory)
                            {
                                continue;
                            }
                            break;
                        case SmtpProcessorStage smtpStage:
                            if (smtpStage.Selection.OutputFormat != DirectoryOutputFormat.Directory)
                            {
                                continue;
                            }
                            break;
                        case AzureBlobStorageProcessorStage azureBlobStage:
                            if (azureBlobStage.Selected.OutputFormat != DirectoryOutputFormat.Directory)
                            {
                                continue;
                            }
                            break;
                        default:
                            continue;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a file is included in output. The output selection comes from the first
        /// stage, across all actions in order, that is one of the five output stage types and has a
        /// non-null selection. Without such a stage nothing is included.
        /// </summary>
        private static bool Included(IIndexingPage page, FileModel fileModel)
        {
            OutputSelection outputSelection = null;

            foreach (var stage in page.Actions.SelectMany(a => a.Stages))
            {
                switch (stage)
                {
                    case IntegrationUploadStage integrationUploadStage:
                        outputSelection = integrationUploadStage.Selected;
                        break;
                    case ExportFileProcessorStage exportFileProcessorStage:
                        outputSelection = exportFileProcessorStage.Selected;
                        break;
                    case PriraTorServerStage priraTorServerStage:
                        outputSelection = priraTorServerStage.Selected;
                        break;
                    case SmtpProcessorStage smtpStage:
                        outputSelection = smtpStage.Selection;
                        break;
                    case AzureBlobStorageProcessorStage azureBlobStage:
                        outputSelection = azureBlobStage.Selected;
                        break;
                }

                if (outputSelection != null)
                {
                    break;
                }
            }

            if (outputSelection == null)
            {
                return false;
            }

            // The file type picks the flag: attachment uses Attachments, preview and artefact use
            // Artefacts, and subject uses Subject. A missing Selection or any other type gives
            // false.
            switch (fileModel.Type)
            {
                case "attachment":
                    return outputSelection.Selection?.Attachments ?? false;
                case "preview":
                case "artefact":
                    return outputSelection.Selection?.Artefacts ?? false;
                case "subject":
                    return outputSelection.Selection?.Subject ?? false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loads the stored file into _file, then translates the page's fields against a filter
        /// built from the item and the file's metadata. It returns the full field list and the
        /// non-null Vue parts of it as a pair.
        /// </summary>
        private async Task<(ItemMetaDataField[], VueFieldModel[])> GetFields(ItemDto item)
        {
            _file = _fileService.Get(_item.File.Id);
            var fields = new FindFieldConverterDecorator(_page.Fields);
            var filter = await buildFilter(item, _file.Metadata ?? MetadataCollection.Empty);
            var translate = _imfMapper.Translate(fields, filter, _file.Metadata).ToList();

            return (translate.ToArray(), translate.Select(v => v.Vue).NonNull().ToArray());
        }

        /// <summary>
        /// Builds the filter from the stored file's metadata, the global settings, the subject
        /// path, the item and the user's profile summary, in that order. It reads _file directly,
        /// so _file must already be set.
        /// </summary>
        private async Task<IFilterContext> buildFilter(ItemDto item, IMetadataCollection fileMetadata)
        {
            var builder = new FilterContextBuilderFactory().Default();
            var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));
            builder.AddMetadata(_file.Metadata);
            builder.AddGlobalPlaceholders(_settingsModel);

            if (_file.Subject != null)
            {
                builder.AddFilePath(_file.Subject.Name);
            }

            if (item != null)
            {
                builder.AddItem(item, _settingsModel);
            }

            // Only this null check uses fileMetadata; the metadata that gets added is
            // _file.Metadata.
            if (fileMetadata != null)
            {
                builder.AddFileMetadata(_file.Metadata);
            }

            builder.AddUser(profile);

            return builder.Build();
        }

        /// <summary>
        /// Describes who holds the claim, using the claim on the loaded item, and returns null for
        /// an unclaimed item. A missing profile leaves the name null. The time in the message uses
        /// 12-hour hours and minutes with AM or PM, for example 02:05 PM.
        /// </summary>
        private async Task<ProcessingModel> GetProcessingModel()
        {
            if (_item.Claimed == null)
            {
                return null;
            }

            var user = await _profileService.GetSummary(_item.Claimed.UserId);

            return new ProcessingModel
            {
                User = new IndexingUserModel
                {
                    Id = _item.Claimed.UserId,
                    Name = user?.Name
                },
                Message = string.Format("{0} is currently being processed by {1}, it was claimed at {2}",
                    _item.File.Name, user?.Name, _item.Claimed.Timestamp.ToLocalTime().ToString("hh:mm tt")),
                Timestamp = _item.Claimed.Timestamp.ToInstant()
            };
        }
    }
}
