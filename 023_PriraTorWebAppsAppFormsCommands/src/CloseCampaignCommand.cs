using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to close a campaign.
/// </summary>
public class CloseCampaignCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="CloseCampaignCommand"/>.
    /// </summary>
    public CloseCampaignCommand(Guid campaignId)
    {
        // Only the campaign ID is needed; the request returns no value.
        CampaignId = campaignId;
    }
    
    /// <summary>
    /// The ID of the campaign to close.
    /// </summary>
    public Guid CampaignId { get; }
}
