/*
 * Immutable request to set a campaign's expiry to a given moment, held as a DateTimeOffset so its
 * UTC offset is kept.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class ChangeCampaignExpiryCommand : IRequest
    {
        public ChangeCampaignExpiryCommand(Guid campaignId, DateTimeOffset expires)
        {
            CampaignId = campaignId;
            Expires = expires;
        }

        public Guid CampaignId { get; }
        public DateTimeOffset Expires { get; }
    }
}
