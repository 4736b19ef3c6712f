/*
 * Parameterless MediatR request; GetJobsRequestHandler answers it with one JobDetailInfo per
 * scheduled job.
 */
using PriraTor.WebApps.Administration.API.Requests.Jobs.Handlers;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Jobs;

public class GetJobsRequest : IRequest<ICollection<JobDetailInfo>>
{
    public GetJobsRequest()
    {
    }
}
