/*
 * Exposes HTTP endpoints under api/delegatePermissions for authenticated callers. Each action
 * wraps its input in a MediatR request object and sends it through the injected mediator. Handlers
 * that are resolved elsewhere do the work and decide whose delegates are read or changed. The
 * controller keeps no state besides the mediator. The read and query endpoints return the
 * handler's result with 200 OK, while add and delete return an empty 200 once the handler
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using PriraTor.WebApps.Account.API.Requests.DelegatePermissions;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.API.Requests.Authorization.Handlers;

namespace PriraTor.WebApps.Account.API.Controllers
{
    [Route("api/delegatePermissions")]
    [Authorize]
    [ApiController]
    public class DelegatePermissionController : Controller
    {
        private readonly IMediator _mediator;

        public DelegatePermissionController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(UserProfileDelegatePermission[]), Description = "Gets the current user's permission delegates")]
        public async Task<IActionResult> GetDelegatePermissions(CancellationToken ct)
        {
            var req = new GetDelegatePermissionsRequest();
            // The cancellation token is forwarded so the handler can observe an aborted request.
            var data = await _mediator.Send(req, ct);

            return Ok(data);
        }

        [HttpPost]
        [Route("")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Adds a notification for the current user")]
        public async Task<IActionResult> AddDelegatePermission([FromBody] Permission user, CancellationToken ct)
        {
            var req = new AddDelegatePermissionRequest(user);
            // The action reaches Ok only after Send completes, and any exception thrown by the
            // handler propagates unhandled from here.
            await _mediator.Send(req, ct);

            return Ok();
        }

        [HttpDelete]
        [Route("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Deletes a notification for the current user")]
        public async Task<IActionResult> DeleteDelegatePermission(Guid id, CancellationToken ct)
        {
            // Only the route Guid is sent. A segment that doesn't parse as a Guid fails model
            // binding, and ApiController answers 400 before this body runs.
            var req = new DeleteDelegatePermissionRequest(id);
            await _mediator.Send(req, ct);

            return Ok();
        }

        
        [Route("query")]
        [HttpPost]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IEnumerable<AuthorizationEntryModel>), Description = "Queries the user source")]
        public async Task<IActionResult> QueryAuthorisation([FromBody] AuthorizationQueryModel model)
        {
            // The body model is passed to the handler as given, and the handler's result is
            // returned unchanged as the response body.
            var data = await _mediator.Send(new QueryAuthorizationQuery(model));
            return Ok(data);
        }
    }
}
