using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to approve a form that is in review.
/// </summary>
public class ApproveFormCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="ApproveFormCommand"/>. 
    /// </summary>
    /// <param name="formId">The ID of the form that is being approved.</param>
    /// <param name="userId">The ID of the user approving the form.</param>
    public ApproveFormCommand(Guid formId, string userId = null)
    {
        // Both values are fixed at construction; the properties have no setters, so a command
        // cannot be retargeted after it is built.
        FormId = formId;
        UserId = userId;
    }
    
    /// <summary>
    /// The ID of the form that is being approved.
    /// </summary>
    public Guid FormId { get; }
    
    /// <summary>
    /// The ID of the user approving the form.
    /// </summary>
    public string UserId { get; }
}
