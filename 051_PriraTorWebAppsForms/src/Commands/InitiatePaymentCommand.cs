/*
 * Request that names a submission by id; CorrelationId is optional, set after construction, and
 * null unless assigned.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class InitiatePaymentCommand : IRequest
    {
        public Guid SubmissionId { get; }
        public Guid? CorrelationId { get; set; }


        public InitiatePaymentCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }
    }
}
