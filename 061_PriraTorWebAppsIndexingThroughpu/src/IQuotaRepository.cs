/*
 * Persistence operations for pools and quota entries, with an explicit Commit and Rollback.
 */
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public interface IQuotaRepository
	{
		Task CreateQuotaEntry(QuotaEntry entry);

		Task CreatePool(Pool pool);

		Task UpdatePool(Pool pool);

		Task<Pool> GetPool(Guid id);

		Task Commit();

		Task Rollback();
	}
}
