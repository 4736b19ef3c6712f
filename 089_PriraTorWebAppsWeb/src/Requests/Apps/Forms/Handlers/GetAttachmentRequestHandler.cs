/*
 * Copies one attachment of a form session into a freshly created temporary file and returns the
 * attachment name together with that file. Handle awaits guard, resolves the page through
 * guardPage, and then looks up the session under the resolved page id. It answers 404 when the
 * attachment id is absent and otherwise streams the attachment bytes into the file. All file
 * access goes through the injected IFileSystem. The response carries a FileInfo pointing at the
 * written file rather than the bytes themselves.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    public class GetAttachmentRequestHandler : IRequestHandler<GetAttachmentRequest, GetAttachmentResponse>
    {
        private readonly IFileSystem _fileSystem;
        private readonly ISessionService _sessionService;
        private readonly IPrincipal _user;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IPermissionsService _authz;
        private readonly ILogger _logger = Log.ForContext<GetAttachmentRequestHandler>();

        public GetAttachmentRequestHandler(IFileSystem fileSystem, ISessionService sessionService, IPrincipal user,
            IPageLocator<IFormsPage> pageLocator, IPermissionsService authz)
        {
            _fileSystem = fileSystem;
            _sessionService = sessionService;
            _user = user;
            _pageLocator = pageLocator;
            _authz = authz;
        }

        public async Task<GetAttachmentResponse> Handle(GetAttachmentRequest message, CancellationToken cancellationToken)
        {
            // guard completes at once without inspecting the message, so every access decision
            // here comes from guardPage.
            await guard(message);
            
            var sessionId = message.SessionId;
            var attachmentId = message.AttachmentId;
            // A null page means the page is disabled; it is mapped to the same exception a refused
            // permission raises inside guardPage.
            var page = guardPage(message.PageId);
            if (page == null)
            {
                throw new UnauthorizedAccessException();
            }
            
            _logger.Debug("Requested reading of attachment {attachmentId} from session {sessionId}", attachmentId, sessionId);

            // Create a temporary file
            var tempFile = _fileSystem.FileInfo.FromFileName(_fileSystem.Path.GetTempFileName());
            _logger.Debug("Created temporary file {path}", tempFile);

            // Linked pages resolve to their target page's id because the session is fetched under
            // that id.
            var pageId = page is ILinkedFormsPage linked ? linked.Page.Id : page.Id;
            var session = await _sessionService.GetSession(message.SessionId, pageId, cancellationToken);
            // FirstOrDefault lets a missing attachment surface as an HTTP 404 rather than as an
            // InvalidOperationException.
            var attachment = session.Attachments.FirstOrDefault(a => a.Id == attachmentId);
            
            if (attachment == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, "Attachment not found");
            }
            
            // GetTempFileName has already created an empty file, so FileMode.Truncate opens that
            // existing file at length zero; Truncate would throw if the file did not exist.
            using (var fs = tempFile.Open(FileMode.Truncate))
            {
                // The using block disposes the stream before the response is built, so the data is
                // flushed to disk before the caller opens the file.
                await _sessionService.ReadAttachment(sessionId, attachmentId, fs, pageId, cancellationToken);
            }
            
            _logger.Debug("Successfully copied data of attachment {attachmentId} from session {sessionId}", attachmentId, sessionId);

            var response = new GetAttachmentResponse(attachment.Name, tempFile);

            return response;
        }
        
        private Task guard(GetAttachmentRequest message)
        {
            return Task.CompletedTask;
        }
        
        private IFormsPage guardPage(string pageId)
        {
            // The page locator result is dereferenced directly, so GetPage must return a page for
            // any id that reaches this handler.
            var page = _pageLocator.GetPage(pageId);

            if (!page.Enabled)
            {
                return null;
            }
            
            // A public link is accepted without consulting the permission service.
            if (isPublicLinked(page, out _))
            {
                return page;
            }

            // Permission is checked against the base page id, so a link and its base page share
            // one View grant.
            if (_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), FormsOperations.Page.View))
            {
                return page;
            }

            throw new UnauthorizedAccessException();
        }
        
        private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
        {
            linked = null;
        
            // Matches only linked pages with a public Link; guardPage discards the out value and
            // uses only the boolean.
            if (page is ILinkedFormsPage {Link.IsPublic: true} l)
            {
                linked = l;
            
                return true;
            }

            return false;
        }
    }
}
