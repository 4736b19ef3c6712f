/*
 * Provides the form-status lookup at api/page/forms/public/status, the only forms controller here
 * without [Authorize]. It keeps the DFA license filter and, like the others, forwards its values
 * to MediatR.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.App.Forms.API.Controllers
{
    [LicensedApi("DFA")]
    [Route("api/page/forms/public")]
    public class FormsPublicController : Controller
    {
        private readonly IMediator _mediator;

        public FormsPublicController(IMediator mediator)
        {
            _mediator = mediator;
        }
        
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(FormStatusModel), Description = "Gets the status of the form")]
        [Route("status")]
        public async Task<ActionResult> GetFormStatus(string pageId, Guid sessionId, Guid? formId = default, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetFormStatusRequest(pageId, sessionId, formId), cancellationToken);

            return Ok(response);
        }
    }
}
