/*
 * Declares a parameterless MediatR query whose handler answers with an IThroughputPool.
 */
using MediatR;

namespace PriraTor.WebApps.Capture.Throughput.Queries;

public static class GetPool
{
    public class Query : IRequest<IThroughputPool>
    {
        
    }
}
