/*
 * Reads mailbox folder information through an external connection for the administration screens.
 * Each action takes a connection id, a mailbox and, in two of the three actions, a folder from the
 * query string. It forwards them through the mediator and returns the handler's result with a 200.
 * There is no shared state and no required order of calls, apart from a client needing folder
 * values to pass into the child and single-folder lookups.
 */
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Administration.API.Requests.Features.OAuth;
using PriraTor.WebApps.Administration.API.Requests.Graph;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// Guarded by the administrator policy and tied to the apppages permission key instead of a key
    /// of its own.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("administration/microsoft")]
    [NorvetraPermission("apppages", "apppages")]
    public class AdministrationMicrosoftController : Controller
    {
        private readonly IMediator _mediator;
        public AdministrationMicrosoftController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Lists the folders of a mailbox; the folders beneath a given folder come from the
        /// children action below.
        /// </summary>
        [HttpGet]
        [Route("mailbox/folders")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MicrosoftFolder[]), Description = "Returns a list of mailbox folders")]
        public async Task<IActionResult> GetEmailMailboxFolders(Guid externalConnectionId, string mailbox, CancellationToken cancellationToken = default)
        {
            // A missing or unparseable externalConnectionId is bound as Guid.Empty, and mailbox
            // may be null; both are forwarded without checks.
            var response = await _mediator.Send(new GetMailboxFoldersRequest(externalConnectionId, mailbox), cancellationToken);
            return Ok(response);
        }

        [HttpGet]
        [Route("mailbox/folders/children")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MicrosoftFolder[]), Description = "Returns a list of mailbox child folders")]
        public async Task<IActionResult> GetEmailMailboxChildrenFolders(Guid externalConnectionId, string mailbox, string folder, CancellationToken cancellationToken = default)
        {
            // The folder value names the parent whose children are requested, and it is passed
            // through in whatever form the handler accepts.
            var response = await _mediator.Send(new GetMailboxFolderChildrenRequest(externalConnectionId, mailbox, folder), cancellationToken);
            return Ok(response);
        }

        [HttpGet]
        [Route("mailbox/folder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MicrosoftFolder), Description = "Returns a list of mailbox folders")]
        public async Task<IActionResult> GetEmailMailboxFolder(Guid externalConnectionId, string mailbox, string folder, CancellationToken cancellationToken = default)
        {
            // Uses the same three inputs as the children lookup but returns one MicrosoftFolder
            // rather than an array.
            var response = await _mediator.Send(new GetMailboxFolderRequest(externalConnectionId, mailbox, folder), cancellationToken);
            return Ok(response);
        }
    }
}
