/*
 * Request and handler that return one form, plus its campaign summary when it has one. Handle
 * loads the form through a FormQuery and answers 404 when it is absent. It then runs guard for the
 * permission check on the form's page, and fetches the campaign only when the form has a
 * CampaignId. A static AutoMapper instance turns the stored form and campaign into the API's Form
 * and CampaignSummary models.
 */
using AutoMapper;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  using Form = PriraTor.WebApps.App.Forms.API.Management.Models.Form;
  using Contact = PriraTor.WebApps.App.Forms.API.Management.Models.Contact;
  using Rejection = PriraTor.WebApps.App.Forms.API.Management.Models.Rejection;
  using CampaignSummary = PriraTor.WebApps.App.Forms.API.Management.Models.CampaignSummary;
  using FormStatus = PriraTor.WebApps.App.Forms.API.Management.Models.FormStatus;
  public class GetFormRequest : IRequest<GetFormResponse>
  {
    public Guid FormId { get; }

    public GetFormRequest(Guid formId)
    {
      FormId = formId;
    }


  }

  public class GetFormRequestHandler : IRequestHandler<GetFormRequest, GetFormResponse>
  {
   /// <summary>
   /// Built once, when the class is first used, and shared by every handler instance.
   /// </summary>
   private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
      var mapperExp = new MapperConfiguration(expression =>
          {
            expression.CreateMap<FormStatus, FormStatus>();
            expression.CreateMap<FormStatus, FormStatus>();

            expression.CreateMap<PriraTor.WebApps.Forms.Models.FormModel, Form>();
            expression.CreateMap<FormContactModel, Contact>();

            expression.CreateMap<RejectionModel, Rejection>();
            expression.CreateMap<FormsQueryResult, GetFormsResponse>();

            // FormsQuery is constructed from the request's PageId. The nested Query object is then
            // mapped onto that same instance through the FormQueryParameters map, so its
            // parameters overlay the page-scoped query.
            expression.CreateMap<GetFormsRequest, FormsQuery>()
              .AfterMap((request, query, ctx) => { ctx.Mapper.Map(request.Query, query); })
              .ConstructUsing(request => new FormsQuery(request.PageId));
            expression.CreateMap<ICampaignSummary, CampaignSummary>();
            expression.CreateMap<FormQueryParameters, FormsQuery>();
          });

      var mapper = mapperExp.CreateMapper();
      return mapper;
    }

    private readonly IMediator _mediator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetFormRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user)
    {
      _mediator = mediator;
      _authz = authz;
      _user = user;
    }
    public async Task<GetFormResponse> Handle(GetFormRequest request, CancellationToken cancellationToken)
    {

      // Reads .Form off the query result; a null result yields a null form.
      var form = (await _mediator.Send(new FormQuery(request.FormId), cancellationToken))?.Form;

      // guard uses form.PageId, so a null Form is reported as a 404 before it runs.
      if (form == null)
      {
        throw new HttpResponseException(HttpStatusCode.NotFound);
      }
      // guard throws 403 on failure, so the campaign lookup and the mapping run only for permitted
      // callers.
      guard(form);

      ICampaignSummary c = null;
      // CampaignId is nullable. When it has no value, c stays null.
      if ((form.CampaignId!=null))
      {
         // An empty campaign result also leaves c null.
         c = (await _mediator.Send(new CampaignsByIdQuery(form.CampaignId.GetValueOrDefault()), cancellationToken)).FirstOrDefault();
      }
      
      // A null c reaches the mapper for Campaign. By default AutoMapper maps a null source to
      // null, so the response then has no campaign rather than throwing.
      return new GetFormResponse()
      {
        Form = Mapper.Map<Form>(form),
        Campaign = Mapper.Map<CampaignSummary>(c),
      };


    }

    /// <summary>
    /// Checks the forms create operation on the page that owns the loaded form, not on any page the
    /// caller supplied.
    /// </summary>
    private void guard(PriraTor.WebApps.Forms.Models.FormModel form)
    {
      if (_authz.Authorize(_user, FormsResource.ForPage(form.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create") == false)
      {
        throw new HttpResponseException(HttpStatusCode.Forbidden);
      }
    }
  }
}
