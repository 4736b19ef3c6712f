/*
 * Request that names a submission by id; unlike in InitiatePaymentCommand, CorrelationId here is a
 * non-nullable Guid set after construction.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class MakeSubmissionPaymentCommand : IRequest
    {
        public Guid SubmissionId { get; }

        public Guid CorrelationId { get; set; }

        public MakeSubmissionPaymentCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }
    }
}
