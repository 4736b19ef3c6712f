/*
 * MediatR request with no response that carries only the id of the campaign to close.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class CloseCampaignRequest : IRequest
  {
    public Guid CampaignId { get; }
    public CloseCampaignRequest(Guid campaignId)
    {
      CampaignId = campaignId;
    }
  }
}
