using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to create a new campaign.
/// </summary>
public class CreateCampaignCommand : IRequest<Guid>
{
    /// <summary>
    /// Constructs a new instance of <see cref="CreateCampaignCommand"/>.
    /// </summary>
    /// <param name="pageId">The ID of the content page that contains the content  referenced by the form referenced by the campaign.</param>
    /// <param name="name">The name of the campaign.</param>
    public CreateCampaignCommand(string pageId, string name)
    {
        // Expiry is not a constructor argument; it stays null unless set afterwards, which leaves
        // the campaign without an expiry.
        PageId = pageId;
        Name = name;
    }

    /// <summary>
    /// The ID of the content page that contains the content referenced by the form that is referenced by this campaign.
    /// </summary>
    public string PageId { get; }
    
    /// <summary>
    /// The name of the campaign.
    /// </summary>
    public string Name { get; }
    
    /// <summary>
    /// The time and date that this campaign will expire.
    /// </summary>
    public DateTimeOffset? Expiry { get; set; }
}
