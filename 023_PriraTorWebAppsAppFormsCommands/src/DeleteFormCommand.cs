using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to delete a form.
/// </summary>
public class DeleteFormCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="DeleteFormCommand"/>.
    /// </summary>
    public DeleteFormCommand(Guid formId, string userId)
    {
        // Carries the acting user alongside the form ID.
        FormId = formId;
        UserId = userId;
    }
    
    /// <summary>
    /// The ID of the form to delete.
    /// </summary>
    public Guid FormId { get; }
    
    /// <summary>
    /// The ID of the user deleting the form.
    /// </summary>
    public string UserId { get; }
}
