using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to disable the expiry of a campaign.
/// </summary>
public class DontExpireCampaignCommand : IRequest
{
    
    /// <summary>
    /// Constructs a new instance of <see cref="DontExpireCampaignCommand"/>.
    /// </summary>
    public DontExpireCampaignCommand(Guid campaignId)
    {
        // Has no expiry value; the campaign is identified only by ID.
        CampaignId = campaignId;
    }
    
    /// <summary>
    /// The ID of the campaign.
    /// </summary>
    public Guid CampaignId { get; }
}
