/*
 * Closes a campaign after confirming that it exists and that the current user may manage forms on
 * the page it belongs to; both the lookup and the close command go through the mediator.
 */
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Primitives;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.App.Forms.Commands;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class CloseCampaignRequestHandler : IRequestHandler<CloseCampaignRequest>
{
    private readonly IMediator _mediator;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public CloseCampaignRequestHandler(IMediator mediator, IPermissionsService authz, IPrincipal user)
    {
        _mediator = mediator;
        _authz = authz;
        _user = user;
    }

    public async Task Handle(CloseCampaignRequest request, CancellationToken cancellationToken)
    {
        await guard(request.CampaignId);

        await _mediator.Send(new CloseCampaignCommand(request.CampaignId), cancellationToken);
    }

    /// <summary>
    /// Takes only the first summary returned by the by-id query to find the campaign's page. No
    /// summary gives 404, and lacking the Manage operation on that page gives 403, so the close
    /// command runs only after both checks pass.
    /// </summary>
    private async Task guard(Guid campaignId)
    {
        var campaignSummary = (await _mediator.Send(new CampaignsByIdQuery(campaignId))).FirstOrDefault();

        if (campaignSummary == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        if (!_authz.Authorize(_user, FormsResource.ForPage(campaignSummary.PageId), FormsOperations.Page.Manage))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
