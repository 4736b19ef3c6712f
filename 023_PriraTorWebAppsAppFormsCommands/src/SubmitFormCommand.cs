using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// Returns a Guid from the handler; user and session IDs are both optional and default to null.
/// </summary>
public class SubmitFormCommand : IRequest<Guid>
{
    /// <summary>
    /// Constructs a new instance of <see cref="SubmitFormCommand"/>.
    /// </summary>
    /// <param name="formId">The ID of the form being submitted.</param>
    /// <param name="userId">The ID of the user submitting the form.</param>
    /// <param name="sessionId">The ID of the session submitting the form.</param>
    public SubmitFormCommand(Guid formId, string userId = null, string sessionId = null)
    {
        // A signed-in contact supplies UserId and an anonymous one SessionId; both may be null
        // here.
        FormId = formId;
        UserId = userId;
        SessionId = sessionId;
    }
    
    /// <summary>
    /// The ID of the form being submitted.
    /// </summary>
    public Guid FormId { get; }
    
    /// <summary>
    /// The ID of the user submitting the form. This represents the submission contact.
    /// </summary>
    public string UserId { get; }
    
    /// <summary>
    /// The ID of the session submitting the form. This represents the anonymous submission contact.
    /// </summary>
    public string SessionId { get; }
}
