/*
 * Immutable request that carries a campaign id and its new name; the name is passed through here
 * without validation.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class ChangeCampaignNameCommand : IRequest
    {
        public ChangeCampaignNameCommand(Guid campaignId, string name)
        {
            CampaignId = campaignId;
            Name = name;
        }

        public Guid CampaignId { get; }
        public string Name { get; }
    }
}
