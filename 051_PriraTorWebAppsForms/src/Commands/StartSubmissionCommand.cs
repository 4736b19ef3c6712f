/*
 * Request that names a submission by id, with optional CorrelationId and CausationId set after
 * construction; both stay null unless assigned.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class StartSubmissionCommand : IRequest
    {
        public Guid SubmissionId { get; }
        public Guid? CorrelationId { get; set; }
        public Guid? CausationId { get; set; }


        public StartSubmissionCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }
    }
}
