/*
 * Immutable request that carries only the id of the form it targets.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class MoveFormToReviewCommand : IRequest
    {
        public MoveFormToReviewCommand(Guid formId)
        {
            FormId = formId;
        }

        public Guid FormId { get; }
    }
}
