/*
 * Immutable request that names, by submission id, the submission whose form quota is consumed.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class ConsumeFormQuotaCommand : IRequest
    {
        public ConsumeFormQuotaCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }

        public Guid SubmissionId { get; }
    }
}
