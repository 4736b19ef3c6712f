/*
 * Serves two MediatR requests for the indexing list screen: it builds the list model for one
 * queue, and it gets a page's default queue from the queue service. For a list request, the
 * queue's type is read from the indexing read model and the first indexing page that accepts that
 * type is chosen. Page-view and then queue-view permissions are checked, and a model whose QueueId
 * is null is returned if either fails. Once both pass, the page's display settings, detail columns
 * and two separately filtered sets of actions are copied into the model. A shared static
 * AutoMapper instance converts the column and thumbnail types. Both action sets mark their entries
 * disabled from the quota facade's CanProcess result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using PriraTor.WebApps.Web.Models.Apps.Indexing.FrontEnds;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;
using Microsoft.EntityFrameworkCore;
using ThumbnailSize = PriraTor.WebApps.Web.Models.Apps.Indexing.ThumbnailSize;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

/// <summary>
/// All services are injected through the primary constructor, and the principal is fixed per
/// handler instance, so every permission check in one request runs against the same user.
/// </summary>
public class GetListQueueHandler(IQueueService queueService, IPageManagementService pageManagement,
    IndexingReadContext readModel, IPermissionsService permissions, IPermissionsService authz, IPrincipal user, IMetadataToFieldMapper imfMapper,
    IQuotaFacade quotaFacade, IProfileService profileService, ICustomActionPermissionService customActionPermissions) : IRequestHandler<GetListQueue, ListModel>,
    IRequestHandler<GetDefaultQueue, Guid?>
{
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IQueueService _queueService = queueService;
    private readonly IndexingReadContext _readModel = readModel;
    private readonly IPermissionsService _permissions = permissions;
    private readonly IPermissionsService _authz = authz;
    private readonly IPrincipal _user = user;
    private readonly IMetadataToFieldMapper _imfMapper = imfMapper;
    private readonly IQuotaFacade _quotaFacade = quotaFacade;
    private readonly IProfileService _profileService = profileService;
    private readonly ICustomActionPermissionService _customActionPermissions = customActionPermissions;

    /// <summary>
    /// A frontend model tagged "queue-selection" that copies the selection type, the restricted
    /// page ids and the default page from a QueueSelectionFrontend.
    /// </summary>
    internal class QueueSelectionDialogModel : ActionFrontend
    {
        public override string Type => "queue-selection";

        public QueueSelectionDialogModel(
            QueueSelectionFrontend queueSelectionFrontend)
        {
            SelectionType = queueSelectionFrontend.SelectionType;
            RestrictedPageIds = queueSelectionFrontend.RestrictedPageIds;
            DefaultPage = queueSelectionFrontend.DefaultPage;
        }

        public FrontEndQueueSelectionType SelectionType { get; set; }
        public string[] RestrictedPageIds { get; }
        public string DefaultPage { get; }
        public bool MandatoryComments { get; }
    }

    /// <summary>
    /// A frontend model tagged "merge" that carries only the master item id of a MergeDialog.
    /// </summary>
    internal class MergeDialogModel : ActionFrontend
    {
        public override string Type => "merge";

        public MergeDialogModel(MergeDialog mergeDialog)
        {
            MasterItemId = mergeDialog.MasterItemId;
        }

        public string MasterItemId { get; }
    }

    /// <summary>
    /// Built once when the type is initialised and shared by every handler instance and every
    /// request.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        // Each column-interface map includes the ICustomColumn base map, so member settings on
        // VueDetailColumn apply to every derived column; mapCustomColumns relies on these maps to
        // produce derived column objects it can test with a type pattern.
        var config = new MapperConfiguration(expression =>
        {
            expression.CreateMap<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IMetadataColumn, MetadataColumn>()
                      .IncludeBase<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IThumbnailColumn, ThumbnailColumn>()
                .IncludeBase<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IStatusColumn, StatusColumn>()
                .IncludeBase<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IItemHistoryColumn, ItemHistoryColumn>()
                .IncludeBase<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IActionColumn, ActionColumn>()
                .IncludeBase<ICustomColumn, VueDetailColumn>();

            expression.CreateMap<IFileInformationColumn, FileInformationColumn>()
                .IncludeBase<ICustomColumn, VueDetailColumn>();

            // Thumbnail sizes become text by calling ToString on the value.
            expression.CreateMap<ThumbnailSize, string>().ConvertUsing(size => size.ToString());
        });

        return config.CreateMapper();
    }

    public async Task<ListModel> Handle(GetListQueue request, CancellationToken cancellationToken)
    {
        var queueId = request.QueueId;

        // The page is resolved first because the page-view check needs its id.
        var page = await getPage(queueId);

        // A page that cannot be found and a page the user may not view both produce the same empty
        // model, so a caller cannot tell the two cases apart.
        if (page == null || !guardPage(page.Id))
        {
            return new ListModel()
            {
                QueueId = null,
            };
        }

        // At this point the page is visible, so its name is still returned even though the queue
        // itself is refused.
        if (!guardQueue(queueId))
        {
            return new ListModel()
            {
                QueueId = null,
                PageName = page.Name
            };
        }


        // The profile is used only by mapBulkActions, which puts it into the filter context for
        // metadata capture fields.
        var user = await getProfile(_user);
        // Uploads are enabled only when the page allows them and the user holds the upload
        // operation on this queue, and the same check fills both EnableUploads and
        // Vue.EnableUpload. Missing Content settings fall back to false flags, an empty
        // hidden-field list and the "timestamp" sort. Detail columns are null rather than empty
        // when the detail view is disabled or has no columns. The two BulkActions lists come from
        // different filters in mapBulkActions and getBulkActions.
        var m = new ListModel()
        {
            PageName = page.Name,
            PageId = page.Id,
            QueueId = queueId,
            ColumnCount = page.ColumnCount,
            EnableMetadata = page.Display.List.Content?.EnableMetadata ?? false,
            EnableUploads = page.Display.General.AllowUploads && _permissions.Authorize(_user, IndexingResource.ForQueue(queueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#upload"),
            FileTypeWhitelist = page.Display.General.FileTypeWhitelist,
            CustomMetaDataSelection = page.Display.List.Content?.CustomMetaDataSelection ?? false,
            HiddenFields = page.Display.List.Content?.HiddenFields ?? new string[] {},
            ShowMetadata = page.Display.List.Content?.ShowMetadata ?? false,
            DefaultView = page.Display.List.DefaultView,
            CustomColumns = page.Display.List.Detail.Columns.OfType<IMetadataColumn>().Select(c => c.Metadata).ToArray(),
            Vue = new VueListConfiguration()
            {
                QueueId = queueId.ToString(),
                Filter = request.Filter,
                DefaultShowCount = page.Display.List.DefaultShowCount,
                ShowExport = page.Display.List.ShowExport,
                NoteDisplay = Mapper.Map<VueListNoteDisplay>(page.Display.List.ListNoteDisplay),
                FileTypeWhitelist = page.Display.General.FileTypeWhitelist,
                DefaultView = page.Display.List.DefaultView,
                Content = new VueListContentConfiguration
                {
                    EnableMetadata = page.Display.List.Content?.EnableMetadata ?? false,
                    ShowMetadata = page.Display.List.Content?.ShowMetadata ?? false,
                    ListShowHistory = page.Display.List.Content?.ListShowHistory ?? false,
                    ListDefaultSort = page.Display.List.Content?.ListDefaultSort ?? "timestamp",
                    CustomMetaDataSelection = page.Display.List.Content?.CustomMetaDataSelection ?? false,
                    HiddenFields = page.Display.List.Content?.HiddenFields ?? new string[] { },
                    Thumbnail = Mapper.Map<ThumbnailSize>((page.Display.List?.Content?.ThumbnailSize).GetValueOrDefault()),
                    Enabled = page.Display.List.Content?.Enabled ?? false,
                },
                Detail = new VueListDetailConfiguration
                {
                    Enabled = page.Display.List.Detail?.Enabled ?? false,
                    ShowThumbnails = page.Display.List.Detail?.ShowThumbnails ?? false,
                    Columns = page.Display.List.Detail.Enabled && page.Display.List.Detail.Columns.Any()
                        ? mapCustomColumns(page.Display.List.Detail.Columns, page).ToArray()
                        : null,
                    BulkActions = getBulkActions(page, _user, queueId, page.Id).ToArray(),
                    CanMerge = page.Transform.Merge
                },
                EnableUpload = page.Display.General.AllowUploads && _permissions.Authorize(_user, IndexingResource.ForQueue(queueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#upload"),
                AutoRefresh = new VueAutoRefreshConfiguration
                {
                    Enabled = page.Display.List.AutoRefresh.Enabled,
                    Timeout = page.Display.List.AutoRefresh.Timeout,
                }
            },
            BulkActions = mapBulkActions(page, user),
        };

        return m;
    }

    /// <summary>
    /// Maps the columns lazily and keeps their order. For a metadata column, FieldType becomes the
    /// runtime class name of the first page field whose FieldName equals the column's Metadata, or
    /// null when the page has no fields or none of them match.
    /// </summary>
    private IEnumerable<VueDetailColumn> mapCustomColumns(IEnumerable<ICustomColumn> columns, IIndexingPage page)
    {
        foreach (var column in columns)
        {
            var col = Mapper.Map<VueDetailColumn>(column);

            if (col is MetadataColumn metadataCol)
            {
                metadataCol.FieldType = page.Fields?.FirstOrDefault(y => y.FieldName == metadataCol.Metadata)?.GetType().Name;
            }

            yield return col;
        }
    }

    private IEnumerable<CustomActionModel> mapBulkActions(IIndexingPage page, IProfile user)
    {
        // Blocks on the quota check once per call. Disabled is true for every returned action when
        // CanProcess reports false, and false otherwise.
        var canProcess = !_quotaFacade.CanProcess().Result;
        // An action is included only if it is enabled, not hidden, and has an enabled entry with
        // the same Id in the detail view's BulkActions list. The projection is deferred, so the
        // frontends are mapped only when the result is enumerated.
        return page.Actions.Where(a => a.Enabled && !a.Hidden && page.Display.List.Detail.BulkActions.Any(b => b.Id == a.Id && b.Enabled)).Select(
            a => new CustomActionModel()
            {
                Id = a.Id,
                Name = a.Name,
                Disabled = canProcess,
                RequiresBRILELINSession = a.Stages.Any(y => y is IntegrationUploadStage),
                Frontends = a.Frontends.Select(f => mapFrontends(f, user))
            });
    }

    /// <summary>
    /// Only metadata capture frontends carry fields. Their field definitions are translated with a
    /// filter context that holds just the user and with an empty metadata collection. Any other
    /// frontend type is reduced to its id and name.
    /// </summary>
    private CustomActionFrontendModel mapFrontends(IFrontEnd frontend, IProfile user)
    {
        if (frontend is MetadataCaptureFrontend mcFrontend)
        {
            return new MetadataCaptureFrontendModel()
            {
                Id = frontend.Id,
                Name = frontend.Name,
                Fields = _imfMapper.Translate(
                        mcFrontend.Fields,
                        new FilterContextBuilderFactory()
                            .Empty()
                            .AddUser(user)
                            .Build(),
                        MetadataCollection.Empty)
                    .ToList()
            };
        }

        return new IgnoredFrontendModel()
        {
            Id = frontend.Id,
            Name = frontend.Name,
        };
    }

    /// <summary>
    /// Loads the profile summary by the user id that IdentityHelper reads from the principal.
    /// </summary>
    private async Task<IProfile> getProfile(IPrincipal user)
    {
        var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(user));
        return profile;
    }

    /// <summary>
    /// Unlike mapBulkActions, this draws from the actions flagged BulkAction, and only while the
    /// detail view is enabled; otherwise it yields nothing.
    /// </summary>
    private IEnumerable<ItemActionModel> getBulkActions(IIndexingPage page, IPrincipal user, Guid queueId, string pageId)
    {
        var bulkActions = page.Display.List.Detail.Enabled ? page.Actions.Where(a => a.BulkAction).AsEnumerable() : null;
        bulkActions ??= Enumerable.Empty<IActionConfiguration>();
        // Uses the same quota rule as mapBulkActions: hasQuota is true, and every yielded action
        // is disabled, when CanProcess reports false.
        var hasQuota = !_quotaFacade.CanProcess().Result;
        foreach (var action in bulkActions.Where(a => a.Enabled && !a.Hidden))
        {
            // Per-action permission is decided by the custom action permission service, using the
            // page id and the queue id.
            if (!guardBulkAction(action, user, queueId, pageId))
            {
                continue;
            }

            // The action is looked up again by Id in page.Actions, and with duplicate ids the
            // first one wins. Actions that require validation are left out here, so Validate in
            // getAction comes out false for every action this method yields.
            var item = page.Actions.FirstOrDefault(a => a.Id == action.Id);
            if (item != null && item.Enabled && !item.RequireValidation)
            {
                yield return getAction(item, hasQuota);
            }
        }
    }

    private ItemActionModel getAction(IActionConfiguration action, bool hasQuota)
    {
        // The display name falls back to the action's Name when Display or its Name is null or
        // empty. For example, a Display.Name of "" and a Name of "Approve" shows "Approve".
        // Outline is false when Display is null. Frontends are mapped eagerly through mapFrontend.
        var model = new ItemActionModel
        {
            Id = action.Id,
            Display = new ItemActionDisplayModel
            {
                Name = !string.IsNullOrEmpty(action.Display?.Name)
                    ? action.Display?.Name
                    : action.Name,
                Variant = action.Display?.Colour,
                Icon = action.Display?.Icon,
                Outline = action.Display?.Outline ?? false
            },
            Validate = action.RequireValidation,
            IncludeMetadata = true,
            RequiresBRILELINSession = action.Stages.Any(y => y is IntegrationUploadStage),
            Frontends = action.Frontends.Select(mapFrontend).ToArray(),
            Disabled = hasQuota
        };
        return model;
    }

    private ItemActionFrontendModel mapFrontend(IFrontEnd arg)
    {
        // Capture frontends send only their id, and confirmation frontends copy their dialog text
        // and acceptance settings. Any frontend that matches none of the three cases throws
        // ArgumentOutOfRangeException, which escapes through getBulkActions to the caller of
        // Handle.
        return arg switch
        {
            MetadataCaptureFrontend metadataCaptureFrontend =>
                new CaptureFrontendModel
                {
                    Id = metadataCaptureFrontend.Id
                },
            ConfirmationFrontEnd confirmationFrontEnd =>
                new ConfirmationFrontendModel()
                {
                    Id = confirmationFrontEnd.Id,
                    Title = confirmationFrontEnd.Title,
                    Icon = confirmationFrontEnd.Icon,
                    Message = confirmationFrontEnd.Message,
                    RequireAcceptance = confirmationFrontEnd.RequireAcceptance,
                    AcceptanceMessage = confirmationFrontEnd.AcceptanceMessage,
                    Variant = confirmationFrontEnd.Variant
                },
            QueueSelectionFrontend queueSelection => new QueueSelectionFrontendModel(queueSelection),
            _ => throw new ArgumentOutOfRangeException(nameof(arg))
        };
    }

    private bool guardBulkAction(IActionConfiguration action, IPrincipal user, Guid queueId, string pageId)
    {
        return _customActionPermissions.GuardAction(action, pageId, queueId, true);
    }

    private bool guardQueue(Guid? request)
    {
        // request must have a value, because .Value throws InvalidOperationException when it is
        // null. Checks the view operation on the queue resource for the injected principal.
        var result = _permissions.Authorize(_user, IndexingResource.ForQueue(request.Value), "http://webapps.prirator.com/authorization/operations/indexing/queue#view");
        return result;
    }

    private bool guardPage(string pageId)
    {
        // Checks the view operation on the page resource for the same injected principal.
        var result = _permissions.Authorize(_user, IndexingResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/indexing/page#view");
        return result;
    }

    private async Task<IIndexingPage> getPage(Guid queueId)
    {
        // When no queue has this id, FirstOrDefaultAsync returns the default value of TypeId's
        // type, and the page lookup then compares against that value.
        var typeId = await _readModel.Queues.Where(queue => queue.Id == queueId).Select(dto => dto.TypeId).FirstOrDefaultAsync();
        // The first indexing page whose queue types include the queue's type wins, so the order
        // from GetPages decides between pages that share a type. The method returns null when
        // nothing matches, and Handle then returns the same model as a denied page.
        var page = _pageManagement
            .GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => (t.Id == typeId)));
        return page;
    }

    /// <summary>The page's default queue (the caller's own where its default type is personal), for the page's list.</summary>
    public Task<Guid?> Handle(GetDefaultQueue request, CancellationToken cancellationToken)
        => getOrCreateDefaultQueue(request.PageId, cancellationToken, _user);

    /// <summary>
    /// Passes the page id, the token and the principal straight to the queue service, which alone
    /// decides which queue is the default.
    /// </summary>
    private Task<Guid?> getOrCreateDefaultQueue(string pageId, CancellationToken ct, IPrincipal user)
        => _queueService.GetDefaultQueueForPage(pageId, ct, user);
}
