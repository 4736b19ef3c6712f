/*
 * Parameterless MediatR request whose handler returns pool summaries as an array.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Queries;

public class GetPoolsQuery : IRequest<IPoolSummary[]>
{
}
