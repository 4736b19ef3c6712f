/*
 * Serves the management side of page forms under api/page/forms/{pageId}/management, covering
 * summaries, sessions, forms, campaigns, form outputs and usage statistics. Like FormsController,
 * each action turns route, query and body values into a MediatR request and awaits it with the
 * cancellation token. It maps the outcome to a 200 with the handler's result, an empty 200, or a
 * file download. The class attributes demand an authenticated caller and apply the page-enabled
 * and DFA license filters, and no action here opts out of them. The controller holds only the
 * injected mediator, so there is no shared state and no required call order.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.App.Forms.API.Controllers
{
    /// <summary>
    /// Shares the api/page/forms prefix with FormsController. Every action here puts management
    /// after {pageId}, which keeps these templates apart from that controller's {pageId},
    /// {pageId}/saved and {pageId}/links routes.
    /// </summary>
    [Authorize]
    [PageEnabledFilter]
    [LicensedApi("DFA")]
    [Route("api/page/forms")]
    public class FormsManagementController : Controller
    {
        private readonly IMediator _mediator;

        public FormsManagementController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetSummaryResponse), Description = "Successfully got form management summary")]
        [Route("{pageId}/management/summary")]
        public async Task<IActionResult> GetSummary(string pageId, CancellationToken cancellationToken)
        {
            // Passes User along with pageId so the handler sees who is asking. No other request
            // built in this controller carries the principal.
            var result = await _mediator.Send(new GetSummaryRequest(pageId, User), cancellationToken);
            return Ok(result);
        }

        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateFormResponse), Description = "Created session with provided metadata")]
        [Route("{pageId}/management/sessions")]
        public async Task<IActionResult> CreateSession(string pageId, [FromBody] CreateSessionPayload payload, CancellationToken cancellationToken)
        {
            // pageId and the JSON body payload travel together in one request, and the handler's
            // response becomes the 200 body.
            var response = await _mediator.Send(new CreateFormRequest(pageId, payload), cancellationToken);
            return Ok(response);
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetFormsResponse), Description = "Successfully listed forms")]
        [Route("{pageId}/management/forms")]
        public async Task<IActionResult> GetForms(string pageId, [FromQuery] FormQueryParameters query,
            CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetFormsRequest(pageId, query), cancellationToken);

            return Ok(result);
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.GetFormResponse), Description = "Successfully got form details")]
        [Route("{pageId}/management/forms/{formId}")]
        public async Task<IActionResult> GetForm(string pageId, Guid formId, CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetFormRequest(formId), cancellationToken);

            return Ok(result);
        }

        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully assigned form to campaign")]
        [Route("{pageId}/management/forms/{formId}/campaign/{campaignId}")]
        public async Task<IActionResult> AssignFormToCampaign(string pageId, Guid formId, Guid campaignId, CancellationToken cancellationToken)
        {
            // All three ids come from the path. The DELETE counterpart below takes only pageId and
            // formId.
            await _mediator.Send(new AssignFormToCampaignRequest(pageId, formId, campaignId), cancellationToken);

            return Ok();
        }

        [HttpDelete]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully removed form from campaign")]
        [Route("{pageId}/management/forms/{formId}/campaign")]
        public async Task<IActionResult> UnassignFormFromCampaign(string pageId, Guid formId, CancellationToken cancellationToken)
        {
            await _mediator.Send(new UnassignFormFromCampaignRequest(pageId, formId), cancellationToken);

            return Ok();
        }

        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully updated form contact")]
        [Route("{pageId}/management/forms/{formId}/contact")]
        public async Task<IActionResult> UpdateFormContact(string pageId, Guid formId, [FromBody] Contact contact, CancellationToken cancellationToken)
        {
            // The Contact is read from the JSON body, and only formId and the contact go into the
            // request.
            await _mediator.Send(new UpdateFormContactRequest(formId, contact), cancellationToken);

            return Ok();
        }
        
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetCampaignsSummaryResponse), Description = "Successfully listed campaigns")]
        [Route("{pageId}/management/campaigns")]
        public async Task<IActionResult> GetCampaigns(string pageId, CancellationToken cancellationToken, [FromQuery] string name = null)
        {
            // Name is set through an object initializer rather than the constructor, so a null
            // name reaches the handler unchanged when no filter is given.
            var result = await _mediator.Send(new GetCampaignsRequest(pageId)
            {
                Name = name
            }, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created campaign")]
        [Route("{pageId}/management/campaigns")]
        public async Task<IActionResult> CreateCampaign(string pageId, [FromBody] CreateCampaignRequestPayload payload, CancellationToken cancellationToken)
        {
            // The handler's result is returned as the 200 body.
            var result = await _mediator.Send(new CreateCampaignRequest(pageId, payload), cancellationToken);
            return Ok(result);
        }

        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully updated campaign")]
        [Route("{pageId}/management/campaigns/{campaignId}")]
        public async Task<IActionResult> UpdateCampaign(string pageId, Guid campaignId, [FromBody] UpdateCampaignRequestPayload payload, CancellationToken cancellationToken = default)
        {
            await _mediator.Send(new UpdateCampaignRequest(pageId, campaignId, payload), cancellationToken);

            return Ok();
        }
        
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully closed campaign")]
        [Route("{pageId}/management/campaigns/{campaignId}/close")]
        public async Task<IActionResult> CloseCampaign(string pageId, Guid campaignId, CancellationToken cancellationToken)
        {
            // Close and open are separate PUT actions on the literal close and open segments, and
            // both send only the campaign id to their handlers.
            await _mediator.Send(new CloseCampaignRequest(campaignId), cancellationToken);
            
            return Ok();
        }
        
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully opened campaign")]
        [Route("{pageId}/management/campaigns/{campaignId}/open")]
        public async Task<IActionResult> OpenCampaign(string pageId, Guid campaignId, CancellationToken cancellationToken)
        {
            await _mediator.Send(new OpenCampaignRequest(campaignId), cancellationToken);
            
            return Ok();
        }

        /// <summary>
        /// This route has two id segments after forms. The GET verb and the segment count keep it
        /// apart from the POST contact and retry routes and the DELETE campaign route.
        /// </summary>
        [HttpGet]
        [Route("{pageId}/management/forms/{formId}/{formOutputId}")]
        public async Task<IActionResult> GetFormOutputLog(string pageId, Guid formId, Guid formOutputId, CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetFormOutputLogRequest(pageId, formId, formOutputId), cancellationToken);

            // File sends the handler's Data with a text/plain content type and a download file
            // name, so a formOutputId of G downloads as formOutput-G.log.
            return File(result.Data, "text/plain", $"formOutput-{formOutputId}.log");
        }

        [HttpPost]
        [Route("{pageId}/management/forms/{formId}/{formOutputId}/retry")]
        public async Task<IActionResult> RetryFormOutput(string pageId, Guid formId, Guid formOutputId, CancellationToken cancellationToken)
        {
            // Retry is a POST on the output-log path plus retry, and it returns an empty 200 once
            // the handler completes.
            await _mediator.Send(new RetryFormOutputRequest(pageId, formId, formOutputId), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// The literal usage segment outranks {formId} in attribute routing, so GET
        /// .../management/forms/usage reaches this action instead of GetForm. graphType has no
        /// route segment and is bound from the query string.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(FormsManagementUsageStatisticsResult))]
        [Route("{pageId}/management/forms/usage")]
        public async Task<IActionResult> GetUsageStatistics(string pageId,
            FormsManagementUsageStatisticType graphType, CancellationToken cancellationToken = default)
        {
            var result = await _mediator.Send(new GetFormsManagementUsageStatisticsRequest(graphType, pageId),
                cancellationToken);
            return Ok(result);
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
        [Route("{pageId}/management/forms/canUse")]
        public async Task<IActionResult> GetCanUseUsage(string pageId,
            CancellationToken cancellationToken = default)
        {
            // The request is built with no arguments, and the handler's boolean is returned
            // directly as the 200 body.
            var result = await _mediator.Send(new CanUseFormsManagementUsageRequest(), cancellationToken);
            return Ok(result);
        }
    }
}
