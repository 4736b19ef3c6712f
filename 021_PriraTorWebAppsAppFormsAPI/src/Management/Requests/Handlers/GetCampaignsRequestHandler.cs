/*
 * Answers a campaigns request by sending a CampaignsForPageQuery through MediatR for the requested
 * page and name, then projects each returned campaign into a CampaignSummary array for the
 * response.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.Forms.Queries;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers
{
    public class GetCampaignsRequestHandler : IRequestHandler<GetCampaignsRequest, GetCampaignsSummaryResponse>
    {
        private readonly IMediator _mediator;

        public GetCampaignsRequestHandler(IMediator mediator)
        {
            _mediator = mediator;
        }

        public async Task<GetCampaignsSummaryResponse> Handle(GetCampaignsRequest request, CancellationToken cancellationToken)
        {
            // Closed campaigns are always requested, so the caller cannot exclude them; only the
            // page id and name filter come from the request.
            var response = await _mediator.Send(new CampaignsForPageQuery(request.PageId)
            {
                Name = request.Name,
                IncludeClosed = true
            }, cancellationToken);

            return new GetCampaignsSummaryResponse()
            {
                Campaigns = response.Campaigns.Select(c => new CampaignSummary
                {
                    Id = c.Id,
                    Name = c.Name,
                    Status = (PriraTor.WebApps.App.Forms.API.Management.Models.CampaignStatus)c.Status,
                    Pending = c.Pending,
                    Active = c.Active,
                    Expiry = c.Expiry,
                    Approved = c.Approved
                }).ToArray()
            };
        }

    }
}
