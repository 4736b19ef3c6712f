/*
 * Immutable request that links a form to a campaign by their ids, both fixed at construction.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class AssignFormToCampaignCommand : IRequest
    {
        public AssignFormToCampaignCommand(Guid formId, Guid campaignId)
        {
            FormId = formId;
            CampaignId = campaignId;
        }

        public Guid FormId { get; }
        public Guid CampaignId { get; }
    }
}
