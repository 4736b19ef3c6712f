/*
 * MediatR request with no response that carries only the id of the campaign to open.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class OpenCampaignRequest : IRequest
  {
    public Guid CampaignId { get; }

    public OpenCampaignRequest(Guid campaignId)
    {
      CampaignId = campaignId;
    }
  }
}
