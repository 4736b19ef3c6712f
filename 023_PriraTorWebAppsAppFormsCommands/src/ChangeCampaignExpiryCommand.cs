using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to change when a campaign will expire.
/// </summary>
public class ChangeCampaignExpiryCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="ChangeCampaignExpiryCommand"/>.
    /// </summary>
    public ChangeCampaignExpiryCommand(Guid campaignId, DateTimeOffset expires)
    {
        // The new expiry carries its offset, so the moment is unambiguous across time zones.
        CampaignId = campaignId;
        Expires = expires;
    }
    
    /// <summary>
    /// The ID of the campaign.
    /// </summary>
    public Guid CampaignId { get; }
    
    /// <summary>
    /// The new expiry time.
    /// </summary>
    public DateTimeOffset Expires { get; }
}
