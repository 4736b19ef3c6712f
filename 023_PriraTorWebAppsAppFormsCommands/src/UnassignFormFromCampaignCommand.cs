using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to remove an assignment from a form to its campaign.
/// </summary>
public class UnassignFormFromCampaignCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="UnassignFormFromCampaignCommand"/>. 
    /// </summary>
    /// <param name="formId">The ID of the form.</param>
    public UnassignFormFromCampaignCommand(Guid formId)
    {
        // Needs no campaign ID, since the form's current campaign assignment is the one removed.
        FormId = formId;
    }

    /// <summary>
    /// The ID of the form being unassigned a campaign.
    /// </summary>
    public Guid FormId { get; }

}
