using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Queries
{
	/// <summary>
	/// Returns every pool. Callers split active from expired pools by expiry.
	/// </summary>
	public class GetPoolsQuery
		: IRequest<IPoolSummary []>
	{
	}
}
