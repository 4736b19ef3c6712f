/*
 * Request to create a named campaign for a page, answered with a Guid. Expiry is optional, set
 * after construction, and null unless assigned.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class CreateCampaignCommand : IRequest<Guid>
    {
        public CreateCampaignCommand(string pageId, string name)
        {
            PageId = pageId;
            Name = name;
        }

        public string PageId { get; }
        public string Name { get; }

        public DateTimeOffset? Expiry { get; set; }
    }
}
