/*
 * Immutable request to submit a form, answered with a Guid; UserId defaults to null when the
 * caller leaves it out.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class SubmitFormCommand : IRequest<Guid>
    {
        public SubmitFormCommand(Guid formId, string userId = null)
        {
            FormId = formId;
            UserId = userId;
        }

        public Guid FormId { get; }
        public string UserId { get; }
    }
}
