/*
 * Streams one attachment of a form session into memory and returns it as a downloadable
 * temporary-file result. Handle first resolves and checks the requested page through guardPage,
 * which admits enabled pages that are either public links or that the current user may view. It
 * then loads the session under the resolved page id and copies the attachment bytes into a
 * MemoryStream wrapped by StreamTemporaryFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class GetAttachmentDataRequestHandler : IRequestHandler<GetAttachmentDataRequest, TempFileActionResult>
{
    private readonly ISessionService _sessionService;
    private readonly IPrincipal _user;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IPermissionsService _authz;
    private readonly ILogger _logger = Log.ForContext<GetAttachmentDataRequestHandler>();

    public GetAttachmentDataRequestHandler(ISessionService sessionService, IPermissionsService authz, IPageLocator<IFormsPage> pageLocator, IPrincipal user)
    {
        _sessionService = sessionService;
        _authz = authz;
        _pageLocator = pageLocator;
        _user = user;
    }
    
    public async Task<TempFileActionResult> Handle(GetAttachmentDataRequest request, CancellationToken cancellationToken)
    {
        var sessionId = request.SessionId;
        var attachmentId = request.AttachmentId;
        
        _logger.Debug("Requested reading of attachment {attachmentId} from session {sessionId}", attachmentId, sessionId);
        // guardPage returns null only for a disabled page, and an enabled page the user may not
        // view throws inside it, so both refusals end in UnauthorizedAccessException.
        var page = guardPage(request.PageId);
        if (page == null)
        {
            throw new UnauthorizedAccessException();
        }
        // Sessions are looked up under the target page, so a linked page contributes the id of the
        // page it points to; a link page "L" to page "P" reads the session stored under "P".
        var pageId = page is ILinkedFormsPage linked ? linked.Page.Id : page.Id;

        var session = await _sessionService.GetSession(sessionId, pageId, cancellationToken);
        // First throws InvalidOperationException when the session holds no attachment with the
        // requested id.
        var attachment = session.Attachments.First(y => y.Id == attachmentId);

        var ms = new MemoryStream();
        await _sessionService.ReadAttachment(sessionId, attachment.Id, ms, pageId, cancellationToken);
        // ReadAttachment leaves the position at the end of the written data, so it is rewound to
        // make the temporary file readable from the first byte.
        ms.Position = 0;

        var temp = new StreamTemporaryFile(ms, attachment.Name);
        
        return new TempFileActionResult(temp);
    }
    
    private IFormsPage guardPage(string pageId)
    {
        var page = _pageLocator.GetPage(pageId);

        // Disabled pages are refused before any permission check, even when they are public links.
        if (!page.Enabled)
        {
            return null;
        }
        
        if (isPublicLinked(page, out _))
        {
            return page;
        }

        // The View check uses the base page's id, so a grant on the base page also covers pages
        // derived from it.
        if (_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), FormsOperations.Page.View))
        {
            return page;
        }

        throw new UnauthorizedAccessException();
    }
    
    private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
    {
        linked = null;
        
        // The property pattern matches only a linked page whose Link is non-null and public.
        if (page is ILinkedFormsPage {Link.IsPublic: true} l)
        {
            linked = l;
            
            return true;
        }

        return false;
    }
}
