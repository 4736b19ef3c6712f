/*
 * Request and handler that attach a form to a campaign through MediatR. Handle first awaits guard,
 * which loads the form and the campaign by id. guard answers 404 when either is missing, 400 when
 * the campaign belongs to a different page than the form, and 403 when the user lacks the forms
 * create operation on that page. Only after every check passes is AssignFormToCampaignCommand
 * sent.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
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
    public class AssignFormToCampaignRequest : IRequest
    {
      public string PageId { get; }
      public Guid FormId { get; }
      public Guid CampaignId { get; }
      public AssignFormToCampaignRequest(string pageId, Guid formId, Guid campaignId)
      {
        PageId = pageId;
        FormId = formId;
        CampaignId = campaignId;
      }
    }

    public class AssignFormToCampaignRequestHandler : IRequestHandler<AssignFormToCampaignRequest>
    {
      private readonly IMediator _mediator;
      private readonly IPermissionsService _authz;
      private readonly IPrincipal _user;
        public AssignFormToCampaignRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user)
        {
          _mediator = mediator;
          _authz = authz;
          _user = user;
        }
        public async Task Handle(AssignFormToCampaignRequest request, CancellationToken cancellationToken)
        {
          // guard throws HttpResponseException on any failed check, so the command below is never
          // sent for a rejected request.
          await guard(request, cancellationToken);
          await _mediator.Send(new AssignFormToCampaignCommand(request.FormId, request.CampaignId), cancellationToken);
        }

        private async Task guard(AssignFormToCampaignRequest request, CancellationToken cancellationToken)
        {
        var form = await _mediator.Send(new FormQuery(request.FormId), cancellationToken);
        // CampaignsByIdQuery yields a sequence. An empty result becomes null through
        // FirstOrDefault and is then reported as not found.
        var campaign = (await _mediator.Send(new CampaignsByIdQuery(request.CampaignId), cancellationToken)).FirstOrDefault();

        //Either the form and the campaign exists or no one should know any of this
        if (form?.Form == null || campaign == null)
        {
          throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        //It is not allowed to assign a campaign from another page to this form
        if (!form.Form.PageId.Equals(campaign.PageId))
        {
          throw new HttpResponseException(HttpStatusCode.BadRequest);
        }
        
        // Permission is checked on the campaign's page. The check above has already made it equal
        // to the form's page, so both pages are covered.
        if (_authz.Authorize(_user, FormsResource.ForPage(campaign.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create") == false)
        {
          throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
        }


    }
}
