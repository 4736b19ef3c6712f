/*
 * Request and handler that detach a form from its campaign. Handle awaits guard, which loads the
 * form by id. guard answers 404 when the result or its Form is missing, and 403 when the user
 * lacks the forms create operation on the form's own page. Only afterward is
 * UnassignFormFromCampaignCommand sent with the form id.
 */
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore.Query.Internal;
using System;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
    public class UnassignFormFromCampaignRequest : IRequest
    {
      public string PageId { get; }
      public Guid FormId { get; }
      public UnassignFormFromCampaignRequest(string pageId, Guid formId)
      {
        PageId = pageId;
        FormId = formId;
      }
    }

    public class UnassignFormFromCampaignRequestHandler : IRequestHandler<UnassignFormFromCampaignRequest>
    {
            private readonly IMediator _mediator;
            private readonly IPermissionsService _authz;
            private readonly IPrincipal _user;
            public UnassignFormFromCampaignRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user)
            {
              _mediator = mediator;
              _authz = authz;
              _user = user;
            }
            public async Task Handle(UnassignFormFromCampaignRequest request, CancellationToken cancellationToken)
            {
              await guard(request, cancellationToken);
              // Only the form id is passed on, and no campaign is named.
              await _mediator.Send(new UnassignFormFromCampaignCommand(request.FormId), cancellationToken);
            }

            private async Task guard(UnassignFormFromCampaignRequest request, CancellationToken cancellationToken)
            {
                var form = await _mediator.Send(new FormQuery(request.FormId), cancellationToken);
                // A null query result and a result with a null Form are both reported as not
                // found.
                if (form?.Form == null)
                {
                  throw new HttpResponseException(HttpStatusCode.NotFound);
                }

                // The page comes from the stored form, so the permission check follows the page
                // the form actually belongs to.
                if (_authz.Authorize(_user, FormsResource.ForPage(form.Form.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create") == false)
                {
                  throw new HttpResponseException(HttpStatusCode.Forbidden);
                }
            }
    }
}
