/*
 * Lists the form templates of a page for a user allowed to manage that page's forms. Each template
 * is mapped to the API model by a mapper built once from the template profile. The permission
 * check always comes before the template service is called, and the list is fully materialised
 * before mapping.
 */
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates.Handlers
{
public class GetTemplatesRequestHandler
    : IRequestHandler<GetTemplatesRequest, FormTemplateModel[]>
{
    private readonly IFormTemplateService _formTemplateService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    /// <summary>
    /// Static, so the configuration is built once per type and shared by every request rather than
    /// rebuilt per handler instance.
    /// </summary>
    private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        cfg.AddProfile(new FormTemplateProfile())).CreateMapper();

    public GetTemplatesRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user)
    {
        _formTemplateService = formTemplateService;
        _authz = authz;
        _user = user;
    }

    public async Task<FormTemplateModel[]> Handle(GetTemplatesRequest request, CancellationToken cancellationToken)
    {
        // Runs before any template is loaded, so a 403 leaves the template service untouched.
        guard(request);
        var templates = await _formTemplateService.GetTemplateList(request.PageId);

        // IF return type is IEnumerable<T> then EFCore's AsAsyncEnumerable extension method
        // has different internal types to IEnumerable<T> and the 'yield return' from the backing
        // datasource can cause the next call on the underlying enumerator to cause a datacontext error.
        //
        // ! this should override 'yield return' in source repo !
        return _mapper.Map<FormTemplateModel[]>(templates.ToArray());
    }

    /// <summary>
    /// Throws 403 unless the user holds the Manage operation on the forms resource of the requested
    /// page.
    /// </summary>
    private void guard(GetTemplatesRequest request)
    {
        if (!_authz.Authorize(_user, FormsResource.ForPage(request.PageId), FormsOperations.Page.Manage))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
}
