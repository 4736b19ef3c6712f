/*
 * Serves the current user's notification settings at api/notifications and requires an
 * authenticated caller. Each action builds one request object from its route or body input and
 * sends it through MediatR, so handler lookup and storage live outside this class. GET returns the
 * handler's result. Add, update and delete return an empty 200 once the handler finishes, and
 * handler exceptions propagate unhandled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Account.API.Models.Account;
using PriraTor.WebApps.Account.API.Models.Notifications;
using PriraTor.WebApps.Account.API.Requests;

namespace PriraTor.WebApps.Account.API.Controllers
{
    [Route("api/notifications")]
    [Authorize]
    [ApiController]
    public class NotificationsController : Controller
    {
        private readonly IMediator _mediator;

        public NotificationsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(List<UserNotification>), Description = "Gets the current user's notification settings")]
        public async Task<IActionResult> GetNotifications(CancellationToken ct)
        {
            var req = new GetNotificationsRequest();
            // The token reaches the handler so work for an aborted request can stop early.
            var data = await _mediator.Send(req, ct);

            return Ok(data);
        }

        [HttpPost]
        [Route("")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Adds a notification for the current user")]
        public async Task<IActionResult> AddNotification([FromBody] UserNotification Notification, CancellationToken ct)
        {
            // The body model goes to the handler unchanged, with no validation here.
            var req = new AddNotificationRequest(Notification);
            await _mediator.Send(req, ct);

            return Ok();
        }

        [HttpPost]
        [Route("{notification.Id}/update")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Updates the configuration for a selected notification")]
        public async Task<IActionResult> UpdateNotification([FromBody] UserNotification notification, CancellationToken ct)
        {
            // The whole body model, including its identifier, is handed to the handler, which
            // decides what is updated.
            var req = new UpdateNotificationRequest(notification);
            await _mediator.Send(req, ct);

            return Ok();
        }

        [HttpDelete]
        [Route("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(UserModel), Description = "Deletes a notification for the current user")]
        public async Task<IActionResult> DeleteNotification(Guid id, CancellationToken ct)
        {
            // A non-Guid id fails model binding, so ApiController returns 400 before this request
            // is built.
            var req = new DeleteNotificationRequest(id);
            await _mediator.Send(req, ct);

            return Ok();
        }
    }
}
