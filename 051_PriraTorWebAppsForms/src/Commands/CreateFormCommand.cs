/*
 * Request to create a form on a page, answered with a typed form id. The campaign is an optional
 * constructor argument, while Email and UserId are set afterwards and stay null unless assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Entities;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class CreateFormCommand : IRequest<Id<Form>>
    {
        public CreateFormCommand(string pageId, Guid? campaignId = null)
        {
            PageId = pageId;
            CampaignId = campaignId;
        }

        public string PageId { get; }
        public Guid? CampaignId { get; }

        public string Email { get; set; }

        public string UserId { get; set; }
    }
}
