using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to change the name of the campaign.
/// </summary>
public class ChangeCampaignNameCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="ChangeCampaignNameCommand"/>.
    /// </summary>
    public ChangeCampaignNameCommand(Guid campaignId, string name)
    {
        // The name is passed on unchecked; null or empty strings are not rejected here.
        CampaignId = campaignId;
        Name = name;
    }

    /// <summary>
    /// The ID of the campaign being changed.
    /// </summary>
    public Guid CampaignId { get; }

    /// <summary>
    /// The new name of the campaign.
    /// </summary>
    public string Name { get; }
}
