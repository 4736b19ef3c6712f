using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to assign a form a campaign.
/// </summary>
public class AssignFormToCampaignCommand : IRequest
{
    /// <summary>
    /// Both IDs are read-only after construction; a form is assigned to one campaign per command.
    /// </summary>
    public AssignFormToCampaignCommand(Guid formId, Guid campaignId)
    {
        FormId = formId;
        CampaignId = campaignId;
    }
    
    /// <summary>
    /// The ID of the form being assigned to the campaign.
    /// </summary>
    public Guid FormId { get; }
    
    /// <summary>
    /// The ID of the campaign the form is being assigned.
    /// </summary>
    public Guid CampaignId { get; }

}
