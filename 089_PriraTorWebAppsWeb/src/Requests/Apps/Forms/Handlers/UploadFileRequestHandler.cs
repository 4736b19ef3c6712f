/*
 * Accepts a single uploaded file for a form session and stores it as a session attachment. Handle
 * first checks the page. The page must be enabled, and unless it is reached through a public share
 * link, the user needs the view right on the base page. Handle then reads the multipart form from
 * the current HTTP request and requires exactly one file. It passes the file's name and stream to
 * the session service under the underlying page id, and returns the new attachment id together
 * with the file name.
 */
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Microsoft.AspNetCore.Http;
using MediatR;

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using System.Security.Principal;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    public class UploadFileRequestHandler : IRequestHandler<UploadFileRequest, UploadFileResponse>
    {
        private readonly IHttpContextAccessor _context;
        private readonly ISessionService _sessionService;
        private readonly IPrincipal _user;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IPermissionsService _authz;
        /// <summary>
        /// Serilog logger tagged with this handler type, used for the failure and success messages.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<UploadFileRequestHandler>();

        public UploadFileRequestHandler(IHttpContextAccessor context,
            ISessionService sessionService,
            IPrincipal user, 
            IPageLocator<IFormsPage> pageLocator, 
            IPermissionsService authz)
        {
            _context = context;
            _sessionService = sessionService;
            _user = user;
            _pageLocator = pageLocator;
            _authz = authz;
        }

        public async Task<UploadFileResponse> Handle(UploadFileRequest message, CancellationToken cancellationToken)
        {
            await guard(message);

            // Page checks run before the request body is read, so a disabled or forbidden page
            // never has its upload consumed.
            var page = guardPage(message.PageId);

            IFormCollection streamData;

            // The file comes from the live HTTP request body, not from the MediatR message, which
            // carries only ids.
            streamData = await _context.HttpContext.Request.ReadFormAsync(cancellationToken);

            // new Guid() is Guid.Empty; it is replaced once the attachment is stored.
            var attachmentId = new Guid();
            // Zero files and two or more files are both rejected with 400 and the same message.
            if (streamData.Files.Count != 1) throw new HttpResponseException(HttpStatusCode.BadRequest,
                "Too many/few files being uploaded");
            var file = streamData.Files[0];

            if (file == null) throw new HttpResponseException(HttpStatusCode.BadRequest,
                "Too many/few files being uploaded");
            try
            {
                // A linked page stores the attachment under the page it points to, and an ordinary
                // page under its own id.
                attachmentId = await _sessionService.AddAttachment(message.SessionId, file.FileName, file.OpenReadStream(), page is ILinkedFormsPage linkedPage ? linkedPage.Page.Id : page.Id, cancellationToken);
            }
            catch (Exception e)
            {
                // Logs the error with the session id, then rethrows with throw; so the original
                // stack trace is kept.
                _logger.Error(e, "Failed to add attachment to session {sessionId}", message.SessionId);
                throw;
            }

            _logger.Debug("Successfully uploaded attachment {attachmentId} to session {sessionId}", attachmentId, message.SessionId);
            return new UploadFileResponse
            {
                Name = file.FileName,
                Id = attachmentId.ToString("D"),
            };
        }

        private Task guard(UploadFileRequest message)
        {
            return Task.CompletedTask;
        }

        private IFormsPage guardPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            // A disabled page is reported as 404 Not Found.
            if (!page.Enabled)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, "Page is not enabled");
            }

            // A public share link returns before any permission check, so its users need no rights
            // on the base page.
            if (isPublicLinked(page, out var _))
            {
                return page;
            }

            // Requires the 'view' right on the base page
            if (_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                return page;
            }

            // Users without rights get UnauthorizedAccessException rather than an
            // HttpResponseException with a status code.
            throw new System.UnauthorizedAccessException();
        }

        /// <summary>
        /// True only for a linked page whose link is public; linked is then that page, and null in
        /// every other case.
        /// </summary>
        private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
        {
            linked = null;
            if (page is ILinkedFormsPage linkedPage)
            {
                if (linkedPage.Link.IsPublic)
                {
                    linked = linkedPage;
                    return true;
                }
            }

            return false;
        }
    }
}
