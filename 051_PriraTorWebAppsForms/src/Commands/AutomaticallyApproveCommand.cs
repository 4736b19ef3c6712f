/*
 * Immutable request that names one submission by id for automatic approval and carries nothing
 * else.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class AutomaticallyApproveCommand : IRequest
    {
        public AutomaticallyApproveCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }

        public Guid SubmissionId { get; }
    }
}
