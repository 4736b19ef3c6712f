/*
 * Immutable request that carries both a submission id and a form id, each fixed at construction.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class HandlePaymentFailureCommand : IRequest
    {
        public HandlePaymentFailureCommand(Guid submissionId, Guid formId)
        {
            SubmissionId = submissionId;
            FormId = formId;
        }

        public Guid SubmissionId { get; }
        public Guid FormId { get; }
    }
}
