/*
 * Reports the status of a form, its submission and its payment. Handle first runs guard, which
 * throws UnauthorizedAccessException unless the page's access rules admit the current principal.
 * It then takes the form id from the request, or else from the session. Finally it reads the form
 * with its submission and payment. A missing form id or form yields null rather than an error.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Sessions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using ISessionService = PriraTor.WebApps.Forms.Sessions.ISessionService;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetFormStatusRequestHandler(
    FormsReadContext readContext,
    System.Security.Principal.IPrincipal user,
    ISessionService sessionService,
    IPageLocator pageLocator) : IRequestHandler<GetFormStatusRequest, FormStatusModel>
{
    private readonly FormsReadContext _readContext = readContext;
    private readonly System.Security.Principal.IPrincipal _user = user;
    private readonly ISessionService _sessionService = sessionService;
    private readonly IPageLocator _pageLocator = pageLocator;

    public async Task<FormStatusModel> Handle(
        GetFormStatusRequest request,
        CancellationToken cancellationToken)
    {
        // Access is checked first, so a rejected caller triggers no session or database reads.
        guard(request);
        
        var formId = request.FormId;

        if(!formId.HasValue)
        {
            // Any failure getting the session is swallowed; formId then stays empty and the
            // handler returns null.
            try
            {
                var session = await _sessionService.GetSession(request.SessionId, request.PageId, cancellationToken);
                formId = session?.FormId;
            }
            catch
            {
                // ignored
            }
        }
        
        if(!formId.HasValue)
        {
            return null;
        }
        
        // Submission and payment are loaded eagerly because each status is read from them; either
        // may be absent, giving a null status string.
        var form = await _readContext.Forms
            .Include(dto => dto.Submission)
            .ThenInclude(sub => sub.Payment)
            .FirstOrDefaultAsync(f => f.Id == formId.Value);

        if(form == null)
        {
            return null;
        }

        return new FormStatusModel
        {
            FormId = formId.Value,
            FormStatus = form!.Status.ToString(),
            SubmissionStatus = form?.Submission?.Status.ToString(),
            PaymentStatus = form?.Submission?.Payment?.Status.ToString(),
            
        };
    }

    /// <summary>
    /// A linked page is unwrapped to its underlying page, but the link is matched against the id of
    /// the page as located. A request made through a link is therefore judged by that link's expiry
    /// and public flag. Without a matching link, the page's RequiresAuthentication applies. Any
    /// page that is not a LegacyFormsPage is rejected.
    /// </summary>
    public void guard(GetFormStatusRequest request)
    {
        var located = _pageLocator.GetPage(request.PageId);
        var page = located is ILinkedFormsPage linked ? linked.Page : located;

        if(page is LegacyFormsPage curPage)
        {
            var link = curPage.Page.Links.FirstOrDefault(y=>y.Id.ToString() == located.Id);
            if(link != null)
            {
                // Expiry is checked before the public flag, so an expired link is refused even to
                // an authenticated user.
                if(link.Expiry != null && link.Expiry < DateTimeOffset.UtcNow)
                {
                    throw new UnauthorizedAccessException();
                }
                if(!link.Public)
                {
                    if(!_user.Identity.IsAuthenticated)
                    {
                        throw new UnauthorizedAccessException();
                    }
                }
            }
            else
            {
                if(curPage.Page.RequiresAuthentication && !_user.Identity.IsAuthenticated)
                {
                    throw new UnauthorizedAccessException();
                }
            }
        }
        else
        {
            throw new UnauthorizedAccessException();
        }
    }
}
