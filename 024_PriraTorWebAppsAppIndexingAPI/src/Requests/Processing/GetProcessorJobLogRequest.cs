/*
 * MediatR request for the log of the job with JobId, answered with a disposable
 * GetProcessorJobLogResponse.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class GetProcessorJobLogRequest : IRequest<GetProcessorJobLogResponse>
    {
        public GetProcessorJobLogRequest(Guid jobId)
        {
            JobId = jobId;
        }

        public Guid JobId { get; }
    }
}
