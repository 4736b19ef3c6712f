using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to reject a form after it has been finalised.
/// </summary>
public class RejectFinalisedFormCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="RejectFinalisedFormCommand"/>.
    /// </summary>
    /// <param name="formId">The ID of the form.</param>
    /// <param name="userId">The ID of the user rejecting the form.</param>
    public RejectFinalisedFormCommand(Guid formId, string userId)
    {
        // Comment is optional and left null unless set after construction.
        FormId = formId;
        UserId = userId;
    }
    
    /// <summary>
    /// The ID of the form.
    /// </summary>
    public Guid FormId { get; }
    
    /// <summary>
    /// The ID of the user rejecting the form.
    /// </summary>
    public string UserId { get; }

    /// <summary>
    /// A comment on why the form has been rejected.
    /// </summary>
    public string Comment { get; set; }
    
}
