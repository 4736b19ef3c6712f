/*
 * MediatR request carrying the id of the pre-processing job whose log should be returned as a
 * GetJobLogResponse.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing
{
    public class GetPreProcessorJobLogRequest : IRequest<GetJobLogResponse>
    {
        public Guid JobId { get; }

        public GetPreProcessorJobLogRequest(Guid jobId)
        {
            JobId = jobId;
        }
    }
}
