/*
 * Handler that creates or updates a form template on a page, for callers allowed to create forms
 * there. Handle runs guard first, then loads any template with the same id on that page. It either
 * maps the model into a new FormTemplate or copies it onto the loaded one, then saves the result
 * through IFormTemplateService.
 */
using AutoMapper;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates.Handlers
{
  public class CreateUpdateTemplateRequestHandler : IRequestHandler<CreateUpdateTemplateRequest>

  {
    private readonly IFormTemplateService _formTemplateService;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public CreateUpdateTemplateRequestHandler(IFormTemplateService formTemplateService, IPermissionsService authz, IPrincipal user)
    {
      _formTemplateService = formTemplateService;
      _authz = authz;
      _user = user;
    }

    public async Task Handle(CreateUpdateTemplateRequest request,CancellationToken cancellationToken)
    {

    guard(request);

    var formTemplate = await _formTemplateService.LoadTemplate(request.PageId,request.Template.Id);

    // No template with that id exists on the page, so a new FormTemplate is built from the model.
    // Its Metadata is not set by the mapper.
    if (formTemplate == null)
    {
            var request1 = _mapper.Map<FormTemplate> (request.Template);

            await _formTemplateService.SaveTemplate(request.PageId, request1);
    }
    else
    {
            // Mapping onto the loaded instance overwrites the mapped fields but keeps its
            // Metadata, because the reverse map ignores that member.
            _mapper.Map(request.Template, formTemplate);

            await _formTemplateService.SaveTemplate(request.PageId, formTemplate);
    }
      }

    /// <summary>
    /// Static, so it is built once and shared by every handler instance.
    /// </summary>
    static readonly IMapper _mapper = new MapperConfiguration(cfg => cfg.AddProfile(new FormTemplateProfile()))
           .CreateMapper();
    private void guard(CreateUpdateTemplateRequest request)
    {
      if (_authz.Authorize(_user, FormsResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create") == false)
      {
        throw new HttpResponseException(HttpStatusCode.Forbidden);
      }
    }
  }
}
