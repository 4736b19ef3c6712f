/*
 * Lists the attachments of a form session as id, name and MIME type, without reading any
 * attachment data. Handle resolves the page through guardPage, loads the session under the page id
 * or the linked page's target id, and maps every attachment to an AttachmentModel. Unlike the
 * single-attachment handlers, a disabled page produces an empty list instead of an exception,
 * while a refused permission still throws UnauthorizedAccessException.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class GetAttachmentsRequestHandler : IRequestHandler<GetAttachmentsRequest, GetAttachmentsResponse>
{
    private readonly ISessionService _sessionService;
    private readonly IMimeMappingService _mimeService;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly ILogger _logger = Log.ForContext<GetAttachmentsRequestHandler>();
    
    public GetAttachmentsRequestHandler(ISessionService sessionService, IMimeMappingService mimeService, IPageLocator<IFormsPage> pageLocator, IPermissionsService authz, IPrincipal user)
    {
        _sessionService = sessionService;
        _mimeService = mimeService;
        _pageLocator = pageLocator;
        _authz = authz;
        _user = user;
    }
    
    public async Task<GetAttachmentsResponse> Handle(GetAttachmentsRequest message, CancellationToken cancellationToken)
    {
        var sessionId = message.SessionId;
        _logger.Debug("Requested reading of attachments from session {sessionId}", sessionId);
        
        var page = guardPage(message);
        var response = new GetAttachmentsResponse();

        // For a disabled page the empty response is returned and the session service is never
        // called.
        if (page == null)
        {
            return response;
        }

        // The conditional picks the linked page's target id because the session is stored under
        // the target page.
        var session = await _sessionService.GetSession(message.SessionId, page is ILinkedFormsPage linked ? linked.Page.Id : page.Id, cancellationToken);
        
        foreach (var attachment in session.Attachments)
        {
            // The MIME type is derived only from the attachment name passed to Map, not from the
            // attachment's bytes.
            var model = new AttachmentModel {Id = attachment.Id, Name = attachment.Name, Mime = _mimeService.Map(attachment.Name)};

            response.Files.Add(model);
        }

        return response;
    }
    
    private IFormsPage guardPage(GetAttachmentsRequest request)
    {
        var page = _pageLocator.GetPage(request.PageId);

        // Returning null instead of throwing is what lets Handle answer a disabled page with an
        // empty list.
        if (!page.Enabled)
        {
            return null;
        }
        
        if (isPublicLinked(page, out _))
        {
            return page;
        }

        // View permission on the base page decides access for this page and any link to it.
        if (_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), FormsOperations.Page.View))
        {
            return page;
        }

        throw new UnauthorizedAccessException();
    }
    
    private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
    {
        linked = null;
        
        // The out parameter stays null unless the method returns true.
        if (page is ILinkedFormsPage {Link.IsPublic: true} l)
        {
            linked = l;
            
            return true;
        }

        return false;
    }
}
