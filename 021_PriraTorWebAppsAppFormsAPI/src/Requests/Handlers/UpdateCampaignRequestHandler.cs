/*
 * Applies campaign edits from a payload. Handle runs guard, which loads the campaign by id and
 * requires create rights on its page. It then compares the payload with the current campaign and
 * sends a separate mediator command for each field that changed, name first, then expiry. Fields
 * left unchanged send nothing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class UpdateCampaignRequestHandler(
    IMediator mediator,
    IPermissionsService authz,
    System.Security.Principal.IPrincipal user) : IRequestHandler<UpdateCampaignRequest>
{
    private readonly IMediator _mediator = mediator;
    private readonly IPermissionsService _authz = authz;
    private readonly System.Security.Principal.IPrincipal _user = user;

    public async Task Handle(UpdateCampaignRequest request, CancellationToken cancellationToken)
    {
        var campaign = await guard(request.CampaignId, cancellationToken);
        var payload = request.Payload;

        await updateName(cancellationToken, payload, campaign);
        await updateExpiry(cancellationToken, payload, campaign);
    }

    private async Task updateExpiry(
        CancellationToken cancellationToken, 
        UpdateCampaignRequestPayload payload,
        ICampaignSummary campaign)
    {
        // Not going to do anything if there isn't a change
        if(!campaign.Expiry.HasValue && !payload.Expiry.HasValue)
        {
            return;
        }
        
        // Clearing the expiry in the payload removes an existing one through
        // DontExpireCampaignCommand.
        if(campaign.Expiry.HasValue && !payload.Expiry.HasValue)
        {
            await _mediator.Send(new DontExpireCampaignCommand(campaign.Id), cancellationToken);
            return;
        }
        
        // Covers both setting a first expiry and moving one. With no current expiry, the default
        // value is compared against the payload's, which differs, so ChangeCampaignExpiryCommand
        // is sent. Equal values send nothing.
        if(campaign.Expiry.GetValueOrDefault() != payload.Expiry.GetValueOrDefault())
        {
            await _mediator.Send(new ChangeCampaignExpiryCommand(campaign.Id, payload.Expiry.GetValueOrDefault()), cancellationToken);
            return;
        }
    }

    private async Task updateName(
        CancellationToken cancellationToken, 
        UpdateCampaignRequestPayload payload,
        ICampaignSummary campaign)
    {
        // A null, empty or whitespace name leaves the name untouched. Otherwise the comparison is
        // ordinal and case-sensitive, so renaming "Spring" to "spring" sends
        // ChangeCampaignNameCommand.
        if(!payload.Name.IsNullOrWhitespace()
           && !campaign.Name.Equals(payload.Name)
          )
        {

            await _mediator.Send(new ChangeCampaignNameCommand(campaign.Id, payload.Name), cancellationToken);
        }
    }

        
    private async Task<ICampaignSummary> guard(
        Guid guard,
        CancellationToken cancellationToken
        )
    {
        var campaign = (await _mediator.Send(new CampaignsByIdQuery(guard), cancellationToken))
            .FirstOrDefault();

        if(campaign == null)
        {
            // Unknown campaign ids give HTTP 404 before permissions are checked; a denied create
            // right gives HTTP 403.
            throw new HttpResponseException(System.Net.HttpStatusCode.NotFound);
        }

        if(!_authz.Authorize(_user, FormsResource.ForPage(campaign.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
        {
            throw new HttpResponseException(System.Net.HttpStatusCode.Forbidden);
        }

        return campaign;
    }
}
