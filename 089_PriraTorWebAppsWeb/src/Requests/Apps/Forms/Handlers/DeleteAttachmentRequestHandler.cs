/*
 * Removes an attachment from a forms session after checking that the caller may use the page.
 * Handle first resolves the page through guardPage. guardPage admits an enabled page that is
 * publicly linked, or one the injected user may view, and otherwise throws
 * UnauthorizedAccessException. The session service then removes the attachment, keyed by session,
 * attachment and page id. Any exception from that removal is logged and reported as false.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Sessions;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    public class DeleteAttachmentRequestHandler : IRequestHandler<DeleteAttachmentRequest, bool>
    {
        private readonly ISessionService _sessionService;
        private readonly IPrincipal _user;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IPermissionsService _authz;
        /// <summary>
        /// Serilog logger bound to this handler type, so its entries carry this class as their
        /// source context.
        /// </summary>
        private ILogger _logger = Log.ForContext<DeleteAttachmentRequestHandler>();

        public DeleteAttachmentRequestHandler(
            ISessionService sessionService,
            IPrincipal user,
            IPageLocator<IFormsPage> pageLocator,
            IPermissionsService authz)
        {
            _sessionService = sessionService;
            _user = user;
            _pageLocator = pageLocator;
            _authz = authz;
        }

        public async Task<bool> Handle(DeleteAttachmentRequest message, CancellationToken cancellationToken)
        {
            await guard(message);

            // This call sits outside the try block, so an UnauthorizedAccessException from the
            // permission check reaches the caller instead of turning into false.
            var page = guardPage(message.PageId);

            try
            {
                // For a linked page, the id of the page it links to (Page.Id) is passed; any other
                // page passes its own id.
                return await _sessionService.RemoveAttachment(
                    message.SessionId,
                    message.AttachmentId,
                    (page as ILinkedFormsPage)?.Page.Id ?? page.Id,
                    cancellationToken);
            }
            catch (Exception ex)
            {
                // Every failure of the removal is logged with both ids and answered with false
                // rather than rethrown, cancellation included.
                _logger.Error(ex, "Attachment {attachmentId} could not be removed from session {sessionId}", message.AttachmentId, message.SessionId);
                return false;
            }
        }

        private Task guard(DeleteAttachmentRequest message)
        {
            return Task.CompletedTask;
        }

        private IFormsPage guardPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);

            if (!page.Enabled)
            {
                return null;
            }

            // A public link skips the permission check entirely; the out value is discarded
            // because only the yes or no matters here.
            if (isPublicLinked(page, out _))
            {
                return page;
            }

            // Permission is checked against the page returned by GetBasePage, so a linked page is
            // judged by the rights on that page.
            var authorized = _authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view");

            if (authorized)
            {
                return page;
            }

            throw new UnauthorizedAccessException();
        }

        private static bool isPublicLinked(
            IFormsPage page,
            out ILinkedFormsPage linked)
        {
            linked = null;

            // Both conditions must hold: a linked page whose link is not public returns false and
            // leaves linked null.
            if (page is ILinkedFormsPage aslinked && aslinked.Link.IsPublic)
            {
                linked = aslinked;
                return true;
            }

            return false;
        }
    }
}
