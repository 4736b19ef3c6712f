/*
 * Queues a retry of one form output after checking rights and ownership. Handle resolves the forms
 * page and requires create rights on it. It then confirms the output belongs to a form on that
 * page. Finally it sends RetryFormOutputCommand with the output id and the caller's user id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Commands.Output;
using PriraTor.WebApps.Forms.EF;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class RetryFormOutputRequestHandler(
    IPermissionsService authz,
    System.Security.Principal.IPrincipal user,
    IMediator mediator,
    IPageManagementService pageManagement,
    FormsReadContext formsReadContext) : IRequestHandler<RetryFormOutputRequest>
{
    private readonly IPermissionsService _authz = authz;
    private readonly System.Security.Principal.IPrincipal _user = user;
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IMediator _mediator = mediator;
    private readonly FormsReadContext _formsReadContext = formsReadContext;

    public async Task Handle(RetryFormOutputRequest request, CancellationToken cancellationToken)
    {
        var page = _pageManagement.GetPage<IFormsPage>(request.PageId);
        // Authorization uses the id of the resolved page rather than the raw request value.
        guard(page.Id);
            
        // A single existence query ties the three ids together, so an output id from another form
        // or page is refused. Page ids are compared after upper-casing, so "abc" and "ABC" match.
        var exists = await _formsReadContext.Forms.AsNoTracking()
            .Include(y=>y.Outputs)
            .Where(form => 
                form.Id== request.FormId &&
                form.PageId.ToUpper() == request.PageId.ToUpper() &&
                form.Outputs.Any(output => output.Id == request.FormOutputId)
                ).AnyAsync();
            
        if(!exists)
        {
            // A mismatch surfaces as KeyNotFoundException, and no command is sent.
            throw new KeyNotFoundException("Unable to find target form output");
        }
            
        await _mediator.Send(new RetryFormOutputCommand(request.FormOutputId,IdentityHelper.GetUserId(_user)), cancellationToken);
    }

    private void guard(string pageId)
    {
        if(!_authz.Authorize(_user, FormsResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
        {
            throw new System.UnauthorizedAccessException();
        }
    }
}
