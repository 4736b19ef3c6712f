/*
 * Handler that deletes a form template from a page after a permission check. Handle calls guard,
 * which throws a 403 HttpResponseException when the permission service refuses the forms create
 * operation on the request's page. DeleteTemplate is therefore reached only after that check
 * passes.
 */
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates.Handlers
{
  public class DeleteTemplateRequestHandler : IRequestHandler<DeleteTemplateRequest>

  {
    private readonly IFormTemplateService _formTemplateService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    public DeleteTemplateRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user)
    {
      _formTemplateService = formTemplateService;
      _authz = authz;
      _user = user;
    }

    public async Task Handle(DeleteTemplateRequest request,CancellationToken cancellationToken)
    {
      guard(request);

      await _formTemplateService.DeleteTemplate(request.PageId, request.TemplateId);
    }

    /// <summary>
    /// Uses the same create operation as the other form handlers, since deleting has no separate
    /// operation here.
    /// </summary>
    private void guard(DeleteTemplateRequest request)
    {
      if (_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create") == false)
      {
        throw new HttpResponseException(HttpStatusCode.Forbidden);
      }
    }
  }
}
