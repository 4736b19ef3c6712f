/*
 * Opens a campaign once the caller is allowed to. Handle runs guard, which looks the campaign up
 * by id and checks create rights on the campaign's page. Only then does it send
 * OpenCampaignCommand through the mediator.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class OpenCampaignRequestHandler(
    IMediator mediator,
    IPermissionsService authz,
    System.Security.Principal.IPrincipal user) : IRequestHandler<OpenCampaignRequest>
{
    private readonly IMediator _mediator = mediator;
    private readonly IPermissionsService _authz = authz;
    private readonly System.Security.Principal.IPrincipal _user = user;

    public async Task Handle(
        OpenCampaignRequest request, 
        CancellationToken cancellationToken)
    {
        await guard(request.CampaignId);
        await _mediator.Send(new OpenCampaignCommand(request.CampaignId), cancellationToken);
    }
    
    private async Task guard(System.Guid campaignId)
    {
        var campaign = (await _mediator.Send(new CampaignsByIdQuery(campaignId)))
            .FirstOrDefault();
        
        // An unknown campaign id gives HTTP 404 before any permission check.
        if(campaign == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }
        
        // Opening a campaign requires the create operation on its page, not view; a denial gives
        // HTTP 403.
        if(!_authz.Authorize(_user!, FormsResource.ForPage(campaign.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
