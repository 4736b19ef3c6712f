/*
 * Parameterless request for summaries of all stored pools.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Queries;

public class GetPoolsQuery : IRequest<IPoolSummary[]>
{
}
