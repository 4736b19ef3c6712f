using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to open a campaign.
/// </summary>
public class OpenCampaignCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="OpenCampaignCommand"/>.
    /// </summary>
    public OpenCampaignCommand(Guid campaignId)
    {
        // Counterpart of CloseCampaignCommand, keyed by campaign ID alone.
        CampaignId = campaignId;
    }
    
    /// <summary>
    /// The ID of the campaign to open.
    /// </summary>
    public Guid CampaignId { get; }
}
