/*
 * MediatR request with no response value that ties a form ID to one contact identity, either a
 * user ID or an email address.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class AssignFormContactCommand : IRequest
{
    public string UserId { get; }

    public string Email { get; }

    public Guid FormId { get; }

    /// <summary>
    /// This constructor is private, so instances come only from the two factories, and each factory
    /// leaves the other identity null.
    /// </summary>
    AssignFormContactCommand(Guid formId, string email, string userId)
    {
        FormId = formId;
        Email = email;
        UserId = userId;
    }

    public static AssignFormContactCommand FromInternal(Guid formId, string userId)
    {
        return new AssignFormContactCommand(formId, null, userId);
    }

    public static AssignFormContactCommand FromExternal(Guid formId, string email)
    {
        return new AssignFormContactCommand(formId, email, null);
    }
}
