/*
 * Answers a MediatR request for the processing details of one indexing item. It loads the item and
 * its queue from the read context, fails with 404 when the item is missing and with 401 when the
 * user may not view its queue. It then builds the actions the user may run on the item. Those
 * actions come from the first indexing page whose queue types include the item's queue type. Each
 * action's frontends and visibility rules are mapped through type switches into API models.
 */
using System.Linq;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing.Visibility;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.App.Indexing.API.Models.Visibility;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Query;

using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class GetItemSubmissionRequestHandler : IRequestHandler<ItemProcessingDetailsRequest, ItemProcessingDetailsResponse>
    {
        private readonly IndexingReadContext _read;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IPageManagementService _pageService;
        private readonly IQuotaFacade _quotaFacade;
        private readonly ICustomActionPermissionService _customActionPermissions;
        private readonly ISqlQueryService _queryService;

        public GetItemSubmissionRequestHandler(IndexingReadContext read, IPermissionsService authz, IPrincipal user,
            IPageManagementService pageService, IQuotaFacade quotaFacade, ICustomActionPermissionService customActionPermissions, ISqlQueryService queryService)
        {
            _read = read;
            _authz = authz;
            _user = user;
            _pageService = pageService;
            _quotaFacade = quotaFacade;
            _customActionPermissions = customActionPermissions;
            _queryService = queryService;
        }

        /// <summary>
        /// The steps run in a fixed order: lookup, permission guard, then item and actions. Because
        /// of this order, action models, with their permission and quota calls, are only built once
        /// the user has passed the view check.
        /// </summary>
        public async Task<ItemProcessingDetailsResponse> Handle(ItemProcessingDetailsRequest request, CancellationToken cancellationToken)
        {
            // Returns null when no item has the id; the request then ends with 404 before any
            // permission check.
            var itemDto = await getItemDto(request.ItemId);
            if (itemDto == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // Runs after the existence check, so a missing item gives 404 whatever the caller's
            // rights, and an existing item in a queue the user cannot view gives 401.
            await guard(itemDto);

            var item = await getItem(itemDto);

            var actions = getActions(itemDto);

            return new ItemProcessingDetailsResponse()
            {
                Item = item,
                Actions = actions
            };
        }

        /// <summary>
        /// Decides by the action, page id and queue id alone, through the custom action permission
        /// service.
        /// </summary>
        private bool guardAction(IActionConfiguration action, IPrincipal user, Guid queueId, string pageId)
        {
            return _customActionPermissions.GuardAction(action, pageId, queueId);
        }

        private async Task guard(ItemDto item)
        {
            // Asks whether the current principal may perform the queue view operation, named by
            // this operation URI, on the item's own queue.
            if (!_authz.Authorize(_user,
                    IndexingResource.ForQueue(item.QueueId),
                    "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized);
            }
        }

        private async Task<ItemDto> getItemDto(Guid itemId)
        {
            // Loads the queue in the same query, so that getActions can read its TypeId.
            // FirstOrDefaultAsync yields null when no item matches.
            return (await _read.Items.Include(item => item.Queue).FirstOrDefaultAsync(i => i.Id == itemId));
        }

        private Task<ItemDetail> getItem(ItemDto a)
        {
            return Task.FromResult((ItemDetail) null);
        }

        private ItemActionModel[] getActions(ItemDto dto)
        {
            // Among all pages, takes the first that is an indexing page and lists a queue type
            // whose Id equals the item's queue TypeId. When several pages match, the order of
            // GetPages decides.
            var page = _pageService
                .GetPages()
                .OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == dto.Queue.TypeId));

            // Because && short-circuits, guardAction runs only for enabled, non-hidden actions.
            // The display name falls back to the action's Name when Display.Name is null or empty;
            // for example, an empty Display.Name and Name "Approve" give "Approve".
            // RequiresBRILELINSession is true when any stage is an IntegrationUploadStage.
            // Disabled waits on the quota check for each mapped action, so every action reflects
            // the quota state at the moment it is mapped.
            var actions = page.Actions.Where(a => a.Enabled && !a.Hidden && guardAction(a, _user, dto.QueueId, page.Id))
                .Select(a => new ItemActionModel()
                {
                    Id = a.Id,
                    Alias = a.Alias,
                    Display = new ItemActionDisplayModel()
                    {
                        Name = (string.IsNullOrEmpty(a.Display?.Name) ? a.Name : a.Display.Name),
                        Variant = a.Display.Colour,
                        Icon = a.Display.Icon,
                        Outline = a.Display.Outline
                    },
                    Validate = a.RequireValidation,
                    IncludeMetadata = true,
                    RequiresBRILELINSession = a.Stages.Any(y => y is IntegrationUploadStage),
                    Frontends = a.Frontends.Select(mapFrontend).ToArray(),
                    Visibilities = a.Visibilities.Select(mapVisibility).ToArray(),
                    Disabled = !_quotaFacade.CanProcess().Result
                })
                .ToArray();

            return actions;
        }

        /// <summary>
        /// Turns a visibility rule into its API model. Both known rule kinds carry the success and
        /// failure actions as strings, plus RelatedFieldIds listing the fields the rule depends on.
        /// </summary>
        private ItemActionVisibilityModel mapVisibility(IVisibilityRule rule)
        {
            switch (rule)
            {
                case ActionComparisonVisibility c:
                    var model = new ActionComparisonVisibilityModel()
                    {
                        Id = c.Id,
                        Name = c.Name,
                        Enabled = c.Enabled,
                        FailureAction = c.FailureAction.ToString(),
                        FailureMessage = c.FailureMessage,
                        SuccessfulAction = c.SuccessfulAction.ToString(),
                        Comparisons = c.Comparisons.Select(y => new ActionComparisonVisibilityCheckModel()
                            {
                                Comparison = y.Comparison,
                                Input = y.Input,
                                InputIsFieldId = y.InputIsFieldId,
                                LogicOperator = y.LogicOperator.ToString(),
                                Target = y.Target,
                                TargetIsFieldId = y.TargetIsFieldId
                            })
                            .ToList()
                    };
                    // Collects inputs flagged as field ids and targets flagged as field ids into
                    // one list without duplicates. For example, comparisons (Input "f1" as field,
                    // Target "f2" as field) and (Input "f1" as field, Target "5" as value) give
                    // ["f1", "f2"].
                    model.RelatedFieldIds = model.Comparisons.Where(y=>y.InputIsFieldId)
                        .Select(y=>y.Input)
                        .Union(model.Comparisons.Where(y=>y.TargetIsFieldId)
                            .Select(y=>y.Target))
                        .Distinct()
                        .ToList();
                    return model;

                // For query rules, the related fields are the placeholders the query service finds
                // in the rule's data query.
                case ActionQueryVisibility c:
                    return new ActionQueryVisibilityModel()
                    {
                        Enabled = c.Enabled,
                        FailureAction = c.FailureAction.ToString(),
                        FailureMessage = c.FailureMessage,
                        Id = c.Id,
                        Name = c.Name,
                        SuccessfulAction = c.SuccessfulAction.ToString(),
                        RelatedFieldIds = _queryService.GetQueryPlaceholders(c.DataQueryId).ToList()
                    };

                // Any other rule type throws. Since mapping happens inside getActions' ToArray,
                // the whole request fails rather than dropping the rule.
                default:
                    throw new NotImplementedException("rule");
            }
        }

        /// <summary>
        /// Maps the four known frontend kinds to their API models, copying the fields each model
        /// exposes. Queue selection instead passes the whole frontend to its model's constructor.
        /// </summary>
        private ItemActionFrontendModel mapFrontend(IFrontEnd arg)
        {
            switch (arg)
            {
                case MetadataCaptureFrontend c:
                    return new CaptureFrontendModel()
                    {
                        Id = c.Id,
                        Heading = c.Heading
                    };

                case ConfirmationFrontEnd c:
                    return new ConfirmationFrontendModel()
                    {
                        Id = c.Id,
                        Title = c.Title,
                        Icon = c.Icon,
                        Message = c.Message,
                        RequireAcceptance = c.RequireAcceptance,
                        AcceptanceMessage = c.AcceptanceMessage,
                        Variant = c.Variant,
                        Heading = c.Heading
                    };

                case QueueSelectionFrontend c:
                    return new QueueSelectionFrontendModel(c);

                case AttachmentSelectionFrontend c:
                    return new AttachmentSelectionFrontEndModel()
                    {
                        Id = c.Id,
                        SelectAllDefault = c.SelectAllDefault,
                        Heading = c.Heading
                    };

                // An unknown frontend type throws and, like an unknown visibility rule, aborts the
                // whole request.
                default:
                    throw new ArgumentOutOfRangeException(nameof(arg));
            }
        }
    }
}
