/*
 * Immutable request that carries only the id of the form to detach from its campaign.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class UnassignFormFromCampaignCommand : IRequest
    {
        public UnassignFormFromCampaignCommand(Guid formId)
        {
            FormId = formId;
        }

        public Guid FormId { get; }
    }
}
