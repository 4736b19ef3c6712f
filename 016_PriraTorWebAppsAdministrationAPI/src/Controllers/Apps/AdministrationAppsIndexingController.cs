/*
 * Administrator HTTP endpoints for indexing pages, queue types, queues, custom action templates,
 * notification templates and storage containers. Each endpoint turns its route, query and body
 * values into a request object, sends it through MediatR, and returns the handler's result with
 * 200 OK. The page create and update endpoints send a write request and then a read request, so
 * the response is the page as read back rather than the posted body. No endpoint here validates
 * input or catches exceptions, so handler failures propagate to the ASP.NET Core pipeline.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Requests.Apps.Indexing;
using static PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.GetIndexingPage;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using IndexingRequest = PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    /// <summary>
    /// The administrator policy and NorvetraPermission attribute on the class apply to every action
    /// below, and CreatePage also carries its own NorvetraPermission with a create value.
    /// </summary>
    [Route("api/administration/apps/indexing")]
    [Authorize(Policy="administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsIndexingController : Controller
    {
        /// <summary>
        /// This is the only dependency, and every action dispatches through it, so the controller
        /// keeps no state between calls.
        /// </summary>
        private readonly IMediator _mediator;

        public AdministrationAppsIndexingController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// The route name GetIndexingPageConfiguration lets other code generate this URL by name,
        /// and the id segment goes to the read request unchanged.
        /// </summary>
        [HttpGet]
        [Route("page/{id}", Name = "GetIndexingPageConfiguration")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPage), Description = "Found page, and settings")]
        public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
        {
            var page = await _mediator.Send(new IndexingRequest.GetIndexingPage.Request(id), cancellationToken);
            return Ok(page);
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPage), Description = "Updating page settings")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody]IndexingPage page, CancellationToken cancellationToken)
        {
            // The route id and the body both go into the update, but the read below uses page.Id
            // from the body, so if the two ids differ the response describes the page named in the
            // body.
            await _mediator.Send(new IndexingRequest.UpdateIndexingPage(id, page), cancellationToken);

            // This read runs only after the update completes, so if it throws, the change is
            // already stored but the client receives an error.
            var result = await _mediator.Send(new IndexingRequest.GetIndexingPage.Request(page.Id), cancellationToken);
            return Ok(result);
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPage), Description = "Created page, and returns Id")]
        public async Task<IActionResult> CreatePage([FromBody]IndexingPage page, CancellationToken cancellationToken)
        {
            // The create handler's return value becomes the id for the read below, so the response
            // is the page as stored.
            var result = await _mediator.Send(new IndexingRequest.CreateIndexingPageRequest(page), cancellationToken);

            var newPageResult = await _mediator.Send(new IndexingRequest.GetIndexingPage.Request(result), cancellationToken);
            return Ok(newPageResult);
        }

        [HttpGet]
        [Route("queueTypes")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueueTypeModel[]), Description = "Successfully queried queue types available")]
        public async Task<IActionResult> GetQueueTypes([FromQuery]string? pageId = null, [FromQuery]string? type = null, CancellationToken cancellationToken = default)
        {
            // Both filters are optional and are forwarded as null when they are absent.
            var result = await _mediator.Send(new IndexingRequest.GetQueueTypesRequest(pageId, type), cancellationToken);
            return Ok(result);
        }

        [HttpGet]
        [Route("queues")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueueQueryModel[]), Description = "Successfully queried queues available")]
        public async Task<IActionResult> GetQueues(string? pageId = null, Guid? typeId = null, bool includeDates = false, bool includeCounts = false, CancellationToken cancellationToken = default)
        {
            // These parameters are not in the route, so model binding fills them from request
            // values such as the query string. Both flags default to false and are set as
            // properties after the request is constructed.
            var result = await _mediator.Send(new IndexingRequest.GetQueuesRequest(pageId, typeId)
            {
                IncludeCounts = includeCounts,
                IncludeDates = includeDates
            }, cancellationToken);
            return Ok(result);
        }


        [HttpGet]
        [Route("template/actions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingCustomActionSummary[]), Description = "Get list of templates")]
        public async Task<IActionResult> GetActionTemplates(CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetActionTemplatesRequest(), cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// This is a POST because it needs an IndexingPage body alongside the template id, and the
        /// guid constraint stops non-GUID ids from matching this route.
        /// </summary>
        [HttpPost]
        [Route("template/actions/{id:guid}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingCustomAction), Description = "Get configuration of action template")]
        public async Task<IActionResult> GetActionTemplate([FromRoute] Guid id, [FromBody] IndexingPage page, CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetActionTemplateRequest(id, page), cancellationToken);
            return Ok(result);
        }

        [HttpPost]
        [Route("actions/import/{pageId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingCustomAction), Description = "Imports an existing action to a page")]
        public async Task<IActionResult> ImportActionToPage([FromRoute]string pageId, [FromBody] IndexingCustomAction customAction, CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new ImportCustomActionRequest(pageId, customAction), cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// This action takes no CancellationToken, so neither send can be cancelled. The template
        /// name is not a route segment and is bound from request values, while the content comes
        /// from the body.
        /// </summary>
        [HttpPost]
        [Route("{pageId}/messages/")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Save notification template content")]
        public async Task<IActionResult> SetNotificationTemplate(string pageId, string template, [FromBody]string content)
        {
            // The save completes before the read-back, so the response holds the content read
            // after saving.
            await _mediator.Send(new IndexingRequest.SetNotificationTemplateRequest(pageId, template, content));
            var result= await _mediator.Send(new IndexingRequest.GetNotificationTemplateRequest(pageId, template));

            return Ok(result);
        }

        [HttpGet]
        [Route("{pageId}/messages/")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Get pending message content")]
        public async Task<IActionResult> GetNotificationTemplate(string pageId, string template)
        {
            var result = await _mediator.Send(new IndexingRequest.GetNotificationTemplateRequest(pageId, template));
            return Ok(result);
        }


        [HttpGet]
        [Route("azureContainers")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string[]), Description = "Get list of azure containers")]
        public async Task<IActionResult> GetAzureContainers(Guid externalConnectionId)
        {
            // The connection id is forwarded unchanged, with no cancellation token.
            var result = await _mediator.Send(new IndexingRequest.GetAzureStorageContainersRequest(externalConnectionId));
            return Ok(result);
        }
    }
}
