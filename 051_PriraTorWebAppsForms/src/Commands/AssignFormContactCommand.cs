/*
 * Request to set a form's contact, either an internal user id or an external email address. The
 * private constructor forces callers through the two factory methods, and each of them leaves the
 * other field null.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class AssignFormContactCommand : IRequest
    {
        private AssignFormContactCommand(Guid formId, string email, string userId)
        {
            FormId = formId;
            Email = email;
            UserId = userId;
        }

        public static AssignFormContactCommand FromInternal(Guid formId, string userId) =>
            new AssignFormContactCommand(formId, null, userId);

        public static AssignFormContactCommand FromExternal(Guid formId, string email) =>
            new AssignFormContactCommand(formId, email, null);

        public string UserId { get; }
        public string Email { get; }

        public Guid FormId { get; }
    }
}
