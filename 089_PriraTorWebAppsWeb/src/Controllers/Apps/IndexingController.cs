/*
 * Serves the indexing app's MVC pages under app/indexing: the landing page, queue lists, item
 * detail with previous and next navigation, and form posts that process, save, move, split,
 * rotate, delete pages of or edit the PDF of an item. Each action builds a request object and
 * sends it through MediatR, then either renders a view from the result or redirects. The
 * page-editing posts share one order: read the form once, save the item's fields with
 * SaveItemRequest, run the edit, then take a hook result. They redirect to Pending when that
 * result is PendingForPostAction and to Detail or a returned URL otherwise. Most redirects carry
 * the optional filter forward so the list filter is kept across pages.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Requests;
using Microsoft.AspNetCore.Mvc;
using MediatR;
using Microsoft.AspNetCore.Authorization;
#nullable enable

using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    using PriraTor.WebApps.App.Indexing.API.Models;
    using PriraTor.WebApps.App.Indexing.API.Models.EditPdf;
    using PriraTor.WebApps.App.Indexing.API.Requests.EditPdf;
    using PriraTor.WebApps.Filters;
    using PriraTor.WebApps.License.ConcurrentUsers;
    using PriraTor.WebApps.License.Filters;
    using PriraTor.WebApps.Web.Models.Apps.Indexing;
    using Web.Requests.Apps.Indexing;
    /// <summary>
    /// Every action requires an authenticated user and is left out of the NSwag OpenAPI document;
    /// the page-enabled filter and the RIA license attribute also wrap each action.
    /// </summary>
    [Authorize]
    [Route("app/indexing")]
    [OpenApiIgnore]
    [PageEnabledFilter]
    [Licensed("RIA")]
    public class IndexingController : Controller
    {
        /// <summary>
        /// Every action that reads or changes data goes through this mediator; the controller keeps
        /// no data of its own.
        /// </summary>
        private readonly IMediator _mediator;
        /// <summary>
        /// Read only by SearchAll, which copies GeneralSettings.RiaSearchAllOnDefault into the
        /// model's SearchAllOnLoad.
        /// </summary>
        private readonly Administration.Infrastructure.Models.SettingsModel _settingsModel;

        public IndexingController(IMediator mediator, ILogger<IndexingController> logger, Administration.Infrastructure.Models.SettingsModel settingsModel)
        {
            _mediator = mediator;
            _settingsModel = settingsModel;
        }
        [HttpGet("pages/{pageId}", Name = "Index")]
        public IActionResult Index(string pageId)
        {
            // Without a page id the landing view is shown; an authenticated user with a page id is
            // sent to the list of the page's default queue.
            if (pageId == null)
            {
                return View();
            }
            else
            {
                if (this.User.Identity.IsAuthenticated == true)
                {
                    return RedirectToAction("DefaultQueue", new {pageId = pageId });
                }
                else
                {
                    // An anonymous visitor with a page id gets the same landing view as a request
                    // without one.
                    return View();
                }
            }

        }

        [HttpGet("pages/{pageId}/defaultQueue")]
        public async Task<IActionResult> DefaultQueue(string pageId, CancellationToken cancellationToken = default, string? filter = null)
        {
            // A null id means the page has no default queue, so the DefaultQueue view is rendered
            // instead of a redirect.
            var defaultQueueId = await _mediator.Send(new GetDefaultQueue(pageId), cancellationToken);
            if (defaultQueueId == null)
            {
                return View();
            }
            // A null filter adds no query value to the generated List URL.
            return RedirectToAction("List", new { queueId = defaultQueueId, filter });
        }

        [HttpGet("queues/{queueId}/list")]
        public async Task<IActionResult> List(Guid queueId, string? filter = null, CancellationToken cancellationToken = default, bool showItemMissingMessage = false)
        {
            // Filter is passed into GetListQueue, so the returned model holds only the items it
            // selects.
            var model = await _mediator.Send(new GetListQueue(queueId)
            {
                Filter = filter
            }, cancellationToken);

            ViewBag.Title = model.PageName;
            ViewBag.SubTitle = "List Items";
            // True only when Detail redirected here because the requested item was not found.
            ViewBag.ItemMissingMessage = showItemMissingMessage;
            ViewBag.urlname = model.PageId;

            return View(model);
        }

        [HttpGet("searchAll")]
        [Authorize]
        public IActionResult SearchAll(string term = "", string constraintParams = "", string pageIdsParam = "", bool includeProcessed = false)
        {      
            // Query values are copied into the model so the search view starts from them; when
            // absent they default to empty strings and false.
            return View( new SearchAllModel { 
                Term = term, 
                Constraints = constraintParams, 
                PageIds = pageIdsParam,
                IncludeProcessed = includeProcessed,
                SearchAllOnLoad = _settingsModel.GeneralSettings.RiaSearchAllOnDefault
            });
        }

        [HttpGet("items/{itemId}/{queueId}/next")]
        public async Task<IActionResult> GetNextIndexItem(Guid itemId, Guid queueId, [FromQuery] string? filter = null)
        {
            // The true flag asks for the following item; GetPreviousIndexItem sends the same
            // request type with false.
            var result = await _mediator.Send(new GetPreviousNextIndexItemRequest(itemId, queueId, true, filter));

            if (result.NextItemId.HasValue)
            {
                return RedirectToAction("Detail", new { itemId = result.NextItemId, filter});
            }
            else
            {
                // When no neighbour is found, the user goes back to the queue list with the same
                // filter.
                return Redirect((Url.Action("List", new {  queueId, filter })));
            }
        }

        [HttpGet("items/{itemId}/{queueId}/previous")]
        public async Task<IActionResult> GetPreviousIndexItem(Guid itemId, Guid queueId, [FromQuery] string? filter = null)
        {
            // With false, the response's NextItemId holds the preceding item, because both
            // directions share the same response property.
            var result = await _mediator.Send(new GetPreviousNextIndexItemRequest(itemId, queueId,false, filter));

            if (result.NextItemId.HasValue)
            {
                return RedirectToAction("Detail", new { itemId = result.NextItemId, filter });
            }
            else
            {
                return Redirect((Url.Action("List", new { queueId, filter })));
            }
        }

        [HttpGet("items/{itemId}/pending")]
        [ConcurrentUserCheck("RIA", true)]
        public async Task<IActionResult> Pending(Guid itemId, string pageId, Guid processorId, Guid? sourceQueueId = null, string? filter = null, bool enqueued = false, CancellationToken ct = default)
        {
            // No request is sent here; the query values are echoed into the view model. Split,
            // rotate, delete and PDF edits redirect here while a hook's post-action is pending.
            return View(new PendingItemModel()
            {
                itemId = itemId,
                sourceQueueId = sourceQueueId,
                filter = filter,
                pageId = pageId,
                processorId = processorId,
                enqueued = enqueued
            });
        }
        [HttpGet("items/{itemId}")]
        [ConcurrentUserCheck("RIA", true)]
        public async Task<IActionResult> Detail(Guid itemId, string pageId, Guid? sourceQueueId = null, Guid? itemQueueId = null, int pageNumber = 0, CancellationToken ct = default, string? filter = null)
        {
            // PdfViewerPageNumber defaults to 0 and otherwise carries the page number that rotate
            // and delete redirects add.
            var model = await _mediator.Send(new ItemDetailRequest(itemId)
            {
                SourceQueueId = sourceQueueId,
                PdfViewerPageNumber = pageNumber,
                Filter = filter
            }, ct);
            // A null model means the item was not found: if the queue it came from is known, its
            // list is shown with the missing-item message, otherwise the DetailNotFound view.
            if (model == null)
            {
                if (itemQueueId != null)
                {
                    return RedirectToAction("List", new {queueId = itemQueueId, showItemMissingMessage = true, filter });
                }

                if (itemQueueId == null)
                {
                    return View("DetailNotFound");
                }            
            }

            // These flags set the layout to the page's full-width setting and mark the body as the
            // viewer, with the footer hidden.
            ViewBag.FullWidth = model.Page.UseFullScreenWidth;
            ViewBag.RiaViewerBody = true;
            ViewBag.HideFooter = true;
            ViewBag.Filter = filter;

            return View(model);
        }
        [HttpPost("items/{itemId}/process")]
        public async Task<IActionResult> Process(string pageId, Guid queueId, Guid itemId, Guid? sourceQueueId, CancellationToken cancellationToken, string? filter = null)
        {
            // The raw form goes into ProcessItemRequest; its ActionId and ProcessorId then feed
            // ProcessCompleted, which returns the URL to redirect to, so the two sends must run in
            // this order.
            var response = await _mediator.Send(new ProcessItemRequest(itemId, await Request.ReadFormAsync(cancellationToken)), cancellationToken);
            var redirect = await _mediator.Send(new ProcessCompleted(pageId, sourceQueueId, filter, response.ActionId)
            {
                QueueId = queueId,
                ItemId = itemId,
                ProcessorId = response.ProcessorId
            }, cancellationToken);
            return Redirect(redirect);
        }

        [HttpPost("items/{itemId}/save")]
        public async Task<IActionResult> SaveItem(Guid itemId, CancellationToken cancellationToken, string? filter = null)
        {
            // SaveItemRequest returns the id of the queue to show next, used as the List route's
            // queueId; the filter goes into the save request but not into this redirect.
            var id = await _mediator.Send(new SaveItemRequest(itemId, await Request.ReadFormAsync(cancellationToken), filter), cancellationToken);
            return Redirect(Url.Action("List", new {
                queueId = id
            }));
        }

        [HttpPost("indexing/items/{itemId}/split")]
        public async Task<IActionResult> SplitDocument(Guid itemId, CancellationToken cancellationToken, string? filter = null)
        {
            // The form is read once and reused: its fields are saved first, so the split runs
            // after the current edits are stored, and then the split settings are taken from it.
            var formCollection = await Request.ReadFormAsync(cancellationToken);
            await _mediator.Send(new SaveItemRequest(itemId, formCollection, filter), cancellationToken);

            StringValues splitPageNumber = formCollection["splitPageNumber"];
            StringValues copyMetadata = formCollection["copyMetadata"];
            StringValues newDocumentName = formCollection["newDocumentName"];

            // A missing page number or flag converts to 0 and false; a non-numeric page number or
            // a flag other than true/false throws FormatException, after the save above has run.
            var request = new SplitDocumentRequest(Convert.ToInt32(splitPageNumber),
                newDocumentName,
                Convert.ToBoolean(copyMetadata), itemId, formCollection, filter);

            var response = await _mediator.Send(request, cancellationToken);

            // The post-split hook receives the raw split settings plus the new document's name and
            // item id from the split response as metadata.
            var hookResponse = await _mediator.Send(new HandleHookActionRequest(itemId,
                HookActionType.PostSplit, null, metadata: new Metadata.Values.MetadataCollection
                {
                    new Metadata.Values.SingleMetadataItem("splitPageNumber", splitPageNumber.ToString()),
                    new Metadata.Values.SingleMetadataItem("copyMetadata", copyMetadata.ToString()),
                    new Metadata.Values.SingleMetadataItem("newDocumentName", response.SplitDocumentName),
                    new Metadata.Values.SingleMetadataItem("splitItemId", response.SplitDocumentItemId.ToString())
                }), cancellationToken);

            // A pending hook sends the user to Pending with the hook's item and processor ids;
            // otherwise the redirect goes to the URL the split request returned.
            if (hookResponse.Result == HookActionResultType.PendingForPostAction)
            {
                return Redirect(Url.Action("Pending", new
                {
                    itemId = hookResponse.ItemId,
                    filter,
                    processorId = hookResponse.ProcessorId,
                }));
            }

            return Redirect(response.ActionUrl);
        }

        [HttpPost("indexing/items/{itemId}/rotatePage")]
        public async Task<IActionResult> RotateDocumentPage(Guid itemId, CancellationToken cancellationToken, string? filter = null)
        {
            var formCollection = await Request.ReadFormAsync(cancellationToken);
            await _mediator.Send(new SaveItemRequest(itemId, formCollection, filter), cancellationToken);

            // Page numbers arrive as one comma-separated field, so "1,3" becomes ["1","3"]; the
            // degrees field is one integer sent alongside all listed pages.
            StringValues rotatePageNumbers = formCollection["rotateDocumentPageNumbers"];
            StringValues rotatePageDegrees = formCollection["rotateDocumentPageDegrees"];

            // Only the degrees field is checked, and the 400 response comes after the item's
            // fields have already been saved.
            if (string.IsNullOrEmpty(rotatePageDegrees.ToString()))
            {
                return this.BadRequest("No page numbers supplied for deletion");
            }

            var request = new RotateDocumentPageRequest(rotatePageNumbers.ToString().Split(','),
                Convert.ToInt32(rotatePageDegrees), itemId, filter);

            var response = await _mediator.Send(request, cancellationToken);

            var hookResponse = await _mediator.Send(new HandleHookActionRequest(itemId,
                HookActionType.PostPageRotate, null, metadata: new Metadata.Values.MetadataCollection
                {
                    new Metadata.Values.SingleMetadataItem("rotatePageNumbers", rotatePageNumbers.ToString()),
                    new Metadata.Values.SingleMetadataItem("rotatePageDegrees", rotatePageDegrees.ToString()),
                }), cancellationToken);

            // The pending redirect keeps the page number from the rotate response so it can be
            // carried onward.
            if (hookResponse.Result == HookActionResultType.PendingForPostAction)
            {
                return Redirect(Url.Action("Pending", new
                {
                    itemId = hookResponse.ItemId,
                    filter,
                    pageNumber = response.PageNumber,
                    processorId = hookResponse.ProcessorId,
                }));
            }

            // Detail reopens the viewer at the page number returned by the rotate request.
            return Redirect(Url.Action("Detail", new
            {
                itemId = response.ItemId,
                filter,
                pageNumber = response.PageNumber
            }));
        }

        [HttpPost("indexing/items/{itemId}/deletePage")]
        public async Task<IActionResult> DeleteDocumentPage(Guid itemId, CancellationToken cancellationToken, string? filter = null)
        {
            var formCollection = await Request.ReadFormAsync(cancellationToken);
            await _mediator.Send(new SaveItemRequest(itemId, formCollection, filter), cancellationToken);

            StringValues deletePageNumbers = formCollection["deleteDocumentPageNumbers"];

            // An empty list ends the request with 400, after the save above has already run.
            if (string.IsNullOrEmpty(deletePageNumbers.ToString()))
            {
                return this.BadRequest("No page numbers supplied for deletion");
            }

            // For example "2,5" becomes ["2","5"]; the entries stay strings here and are not
            // parsed by this controller.
            var request = new DeleteDocumentPageRequest(deletePageNumbers.ToString().Split(','), itemId, filter);

            var response = await _mediator.Send(request, cancellationToken);

            var hookResponse = await _mediator.Send(new HandleHookActionRequest(itemId,
                HookActionType.PostPageDelete, null, metadata: new Metadata.Values.MetadataCollection
                {
                    new Metadata.Values.SingleMetadataItem("deletePageNumbers", deletePageNumbers.ToString()),
                }), cancellationToken);

            // As with rotation, a pending hook keeps the returned page number for the Pending
            // view.
            if (hookResponse.Result == HookActionResultType.PendingForPostAction)
            {
                return Redirect(Url.Action("Pending", new
                {
                    itemId = hookResponse.ItemId,
                    filter,
                    pageNumber = response.PageNumber,
                    processorId = hookResponse.ProcessorId,
                }));
            }

            return Redirect(Url.Action("Detail", new
            {
                itemId = response.ItemId,
                pageNumber = response.PageNumber,
                filter
            }));
        }

        [HttpPost("items/{itemId}/move")]
        public async Task<IActionResult> MoveItem(Guid itemId, Guid? sourceQueueId, CancellationToken cancellationToken, string? filter = null)
        {
            // MoveItem returns the full URL to send the user to next, built from the form and the
            // optional source queue.
            var moveUrl = await _mediator.Send(new MoveItem(itemId, await Request.ReadFormAsync(cancellationToken)) 
            { 
               SourceQueueId = sourceQueueId
            }, cancellationToken);

            // Without a filter the returned URL is used as is; otherwise
            // QueryHelpers.AddQueryString appends an encoded filter with ? or &, depending on
            // whether the URL already has a query string.
            if (string.IsNullOrEmpty(filter))
            {
                return Redirect(moveUrl);
            }
            moveUrl = QueryHelpers.AddQueryString(moveUrl, "filter", filter);
            
            return Redirect(moveUrl);

        }

        [HttpGet("queues/{queueId}/preprocessing")]
        public async Task<IActionResult> PreProcessing(Guid queueId, Guid? preProcessorId = null)
        {
            ViewBag.QueueId = queueId;
            ViewBag.PreProcessorId = preProcessorId;
            // The page lookup can return null, in which case the name and id in ViewBag are null
            // instead of throwing.
            var page = await _mediator.Send(new GetPageFromQueueRequest(queueId));
            ViewBag.PageName = page?.Name;
            ViewBag.PageId = page?.Id;
            return View();
        }

        [HttpGet("queues/{queueId}/processing")]
        public async Task<IActionResult> Processing(Guid queueId, Guid? processorId = null)
        {
            ViewBag.QueueId = queueId;
            ViewBag.processorId = processorId;
            var page = await _mediator.Send(new GetPageFromQueueRequest(queueId));
            ViewBag.PageName = page?.Name;
            ViewBag.PageId = page?.Id;
            // Besides the same page lookup as PreProcessing, this view gets a ProcessingSummary
            // for the queue as its model.
            return View(await _mediator.Send(new Requests.Apps.Indexing.ProcessingSummary(queueId)));
        }

        [HttpGet("indexing/items/{itemId}/download")]
        public async Task<IActionResult> DownloadFile(Guid itemId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new DownloadItem(itemId), cancellationToken);
            // The FileStreamResult writes the stream from DownloadItem and disposes of it, and the
            // item's name is sent as the download file name.
            return File(response.Stream, "application/octet-stream", response.Name);
        }

        [HttpGet("items/{itemId}/downloadBundle")]
        public async Task<IActionResult> DownloadBundle(Guid itemId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new DownloadItemBundle(itemId), cancellationToken);
            // Same handling as DownloadFile, but the stream comes from the item's bundle.
            return File(response.Stream, "application/octet-stream", response.Name);
        }

        [HttpPost("indexing/items/{itemId}/editPdf")]
        public async Task<IActionResult> EditPdf(Guid itemId, string? filter = null, CancellationToken cancellationToken = default)
        {
            var formCollection = await Request.ReadFormAsync(cancellationToken);
            await _mediator.Send(new SaveItemRequest(itemId, formCollection, filter), cancellationToken);

            // The edit payload is a JSON string in this one form field; if it is absent, the
            // exception is thrown after the item's fields were saved.
            if (!formCollection.TryGetValue("NORVETRAEditPdfPayload", out var payloadString))
            {
                throw new InvalidOperationException("Unable to find payload");
            }

            var payload = JsonConvert.DeserializeObject<EditPdfPayload>(payloadString!)!;
            // Unlike the page edits, EditPdfRequest returns the hook result itself, so no separate
            // HandleHookActionRequest is sent.
            var hookResponse = await _mediator.Send(new EditPdfRequest(itemId, payload), cancellationToken);
            if (hookResponse.Result == HookActionResultType.PendingForPostAction)
            {
                return Redirect(Url.Action("Pending", new
                {
                    itemId = hookResponse.ItemId,
                    processorId = hookResponse.ProcessorId,
                    filter,
                }));
            }

            // No page number is passed, so Detail opens the viewer with its default of 0.
            return Redirect(Url.Action("Detail", new { itemId, filter  }));
        }
    }
}
