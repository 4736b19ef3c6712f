/*
 * MediatR request with no response that updates one campaign. It carries the page id, the campaign
 * id and an UpdateCampaignRequestPayload from the management models.
 */
using PriraTor.WebApps.App.Forms.API.Management.Models;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class UpdateCampaignRequest : IRequest
  {
    public string PageId { get; }
    public Guid CampaignId { get; }
    public UpdateCampaignRequestPayload Payload { get; }
    public UpdateCampaignRequest(string pageId, Guid campaignId, UpdateCampaignRequestPayload payload)
    {
      PageId = pageId;
      CampaignId = campaignId;
      Payload = payload;
    }

  }
}
