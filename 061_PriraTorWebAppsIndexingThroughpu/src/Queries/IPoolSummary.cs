using System;

namespace PriraTor.WebApps.Indexing.Throughput.Queries
{
	/// <summary>
	/// Read view of a pool. UsedQuota is compared with TotalQuota to decide whether the pool has
	/// room left.
	/// </summary>
	public interface IPoolSummary
	{
		Guid Id { get; }

		DateTime Expiry { get; }

		int TotalQuota { get; }

		int UsedQuota { get; }
	}
}
