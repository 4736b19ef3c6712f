/*
 * MediatR request for one submission by its Guid, answered with an ISubmission.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Submissions.Queries;

public class SubmissionQuery : IRequest<ISubmission>
{
    public Guid SubmissionId {get; }

    public SubmissionQuery(Guid submissionId)
    {
        SubmissionId = submissionId;
    }
}
