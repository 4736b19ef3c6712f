/*
 * Operations that decide whether indexing work may go ahead under the licensed quota, record quota
 * use for processors, and list pools split by whether they match the current quota expiry.
 */
using System;
using PriraTor.WebApps.Licensing.Contracts;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Throughput.Queries;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public interface IQuotaFacade
	{
		Task<bool> CanProcess();
		
		Task<bool> Process(Guid processorId, CancellationToken cancellationToken);
		
		Task<bool> ProcessV2(Guid processorId, CancellationToken cancellationToken);

		Task<bool> CanProcess(Guid itemId, Guid actionId);

		Task<IEnumerable<IPoolSummary>> ActivePools();
		
		Task<IEnumerable<IPoolSummary>> ExpiredPools();

		void UpdateRequiresThroughput();
	}
}
