/*
 * Immutable MediatR request that carries the form to approve and the approving user's id, both
 * fixed at construction.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class ApproveFormCommand : IRequest
    {
        public Guid FormId { get; }
        public string UserId { get; }

        public ApproveFormCommand(Guid formId, string userId)
        {
            FormId = formId;
            UserId = userId;
        }
    }
}
