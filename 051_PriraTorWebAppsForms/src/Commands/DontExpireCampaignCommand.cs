/*
 * Immutable request that carries only the id of the campaign it targets.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class DontExpireCampaignCommand : IRequest
    {
        public DontExpireCampaignCommand(Guid campaignId)
        {
            CampaignId = campaignId;
        }

        public Guid CampaignId { get; }
    }
}
