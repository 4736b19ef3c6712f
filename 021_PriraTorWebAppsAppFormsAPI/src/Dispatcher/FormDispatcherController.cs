/*
 * Handles POST api/page/form/{formId}/dispatch. It wraps the route id and the JSON body in a
 * DispatchFormRequest, sends it through MediatR and returns the handler's DispatchFormResponse
 * with 200 OK. Class attributes require an authorized caller and apply the page-enabled and DFA
 * licence filters.
 */
using System.Net;
using PriraTor.WebApps.App.Forms.API.Dispatcher.Models;
using PriraTor.WebApps.App.Forms.API.Dispatcher.Requests;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.App.Forms.API.Dispatcher
{
    [Authorize]
    [Route("api/page/form")]
    [PageEnabledFilter]
    [LicensedApi("DFA")]
    public class FormDispatcherController : Controller
    {
        private readonly IMediator _mediator;

        public FormDispatcherController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpPost]
        [Route("{formId}/dispatch")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DispatchFormResponse), Description = "Created, and dispatched saved forms to addresses")]
        public async Task<IActionResult> Dispatch(string formId, [FromBody] DispatchRequestPayload payload, CancellationToken cancellationToken)
        {
            // The cancellation token is passed through so that an aborted HTTP request can cancel
            // the handler.
            var response = await _mediator.Send(new DispatchFormRequest(formId, payload), cancellationToken);
            return Ok(response);
        }
    }
}
