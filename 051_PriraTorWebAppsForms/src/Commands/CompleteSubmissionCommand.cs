/*
 * Request that names the submission to complete; unlike most commands here, SubmissionId has a
 * public setter.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class CompleteSubmissionCommand : IRequest
    {
        public Guid SubmissionId { get; set; }

        public CompleteSubmissionCommand(Guid submissionId)
        {
            SubmissionId = submissionId;
        }
    }
}
