/*
 * MediatR request carrying the id of the processing job whose log should be returned as a
 * GetJobLogResponse.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing
{
    public class GetProcessorJobLogRequest : IRequest<GetJobLogResponse>
    {
        public Guid JobId { get; }

        public GetProcessorJobLogRequest(Guid jobId)
        {
            JobId = jobId;
        }
    }
}
