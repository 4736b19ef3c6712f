using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to move a form to check in progress for staff review.
/// </summary>
public class MoveFormToReviewCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="MoveFormToReviewCommand"/>.
    /// </summary>
    /// <param name="formId">The ID of the form.</param>
    public MoveFormToReviewCommand(Guid formId)
    {
        // Takes only the form ID; no acting user is recorded.
        FormId = formId;
    }
    
    /// <summary>
    /// The ID of the form.
    /// </summary>
    public Guid FormId { get; }

}
