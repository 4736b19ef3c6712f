using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to create a new form.
/// </summary>
public class CreateFormCommand : IRequest<Guid>
{
    /// <summary>
    /// Constructs a new instance of <see cref="CreateFormCommand"/>.
    /// </summary>
    /// <param name="pageId">The ID of the content page that contains the content of the form.</param>
    /// <param name="campaignId">The ID of the campaign to assign to the form.</param>
    public CreateFormCommand(string pageId, Guid? campaignId = null)
    {
        // CampaignId defaults to null, meaning the form is created without a campaign; Email and
        // UserId are optional setters.
        PageId = pageId;
        CampaignId = campaignId;
    }
    
    /// <summary>
    /// The ID of the content page that contains the form's content.
    /// </summary>
    public string PageId { get; }
    
    /// <summary>
    /// An optional campaign ID the form is to be assigned to.
    /// </summary>
    public Guid? CampaignId { get; }

    /// <summary>
    /// The email of the submission contact that is creating the form.
    /// </summary>
    public string Email { get; set; }
    
    /// <summary>
    /// The ID of the user that is creating the form.
    /// </summary>
    public string UserId { get; set; }
}
