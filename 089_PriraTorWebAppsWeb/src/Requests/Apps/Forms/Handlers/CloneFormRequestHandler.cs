/*
 * Clones a stored form into a new session after an access check. guard runs first and either
 * returns the form's page id or throws 404 or 403. Handle then reloads the form, confirms that
 * form storage holds a serialized copy of it, and asks the session service to create a session
 * from it. The result pairs the Guid returned by CreateFromForm with the original page id.
 */
using MediatR;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class CloneFormRequestHandler : IRequestHandler<CloneFormRequest, (Guid formId, string pageId)>
{
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly IFormStorageRepository _formStorageRepository;
    private readonly FormsReadContext _readContext;
    private readonly ISessionService _sessionService;

    public CloneFormRequestHandler(IPermissionsService authz,
        IPrincipal user, FormsReadContext readContext, 
        IFormStorageRepository formStorageRepository, 
        ISessionService sessionService)
    {
        _authz = authz;
        _user = user;
        _readContext = readContext;
        _formStorageRepository = formStorageRepository;
        _sessionService = sessionService;
    }

    public async Task<(Guid formId, string pageId)> Handle(CloneFormRequest request, CancellationToken cancellationToken)
    {
        // guard must run before any data is read. The page id it returns is also the key for form
        // storage and for the session service.
        var pageId = await guard(request);

        var formToCopy = await _readContext.Forms
            .Where(y => y.Id == request.FormId)
            .FirstOrDefaultAsync();

        if (formToCopy == null)
            throw new KeyNotFoundException("Unable to find form which belongs to the current user");

        // A form row with no stored serialized content is rejected here, before the session
        // service is called.
        var serializeFormToCopy = await _formStorageRepository.GetForm(formToCopy.Id, pageId, cancellationToken);
        if (serializeFormToCopy == null)
            throw new KeyNotFoundException("Unable to find stored form");
 
        return (await _sessionService.CreateFromForm(formToCopy.Id, pageId, cancellationToken, true), pageId);
    }

    /// <summary>
    /// A user who holds the create-operation permission on the form's page passes. Anyone else must
    /// match the form's UserId or its Email, each compared case-insensitively, or gets a 403. So a
    /// difference only in letter case never causes a 403.
    /// </summary>
    private async Task<string> guard(CloneFormRequest request)
    {
        var form = await _readContext.Forms
            .Where(y => y.Id == request.FormId)
            .FirstOrDefaultAsync();

        if (form == null)
            throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, null);

        if (!_authz.Authorize(_user, FormsResource.ForPage(form.PageId),
                FormOperations.CreateUriString))
        {
            if (!string.Equals(form.UserId, IdentityHelper.GetUserId(_user), StringComparison.InvariantCultureIgnoreCase) &&
                !string.Equals(form.Email, IdentityHelper.GetEmail(_user), StringComparison.InvariantCultureIgnoreCase))
                throw new HttpResponseException(System.Net.HttpStatusCode.Forbidden, null);
        }

        return form.PageId;
    }
}
