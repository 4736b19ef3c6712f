/*
 * Immutable request that carries only the id of the form to delete.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class DeleteFormCommand : IRequest
    {
        public DeleteFormCommand(Guid formId)
        {
            FormId = formId;
        }

        public Guid FormId { get; }
    }
}
