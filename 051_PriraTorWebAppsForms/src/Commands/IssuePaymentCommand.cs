/*
 * Immutable request that carries only the id of the submission it targets.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class IssuePaymentCommand : IRequest
    {
        public Guid SubmissionId { get; }

        public IssuePaymentCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }
    }
}
