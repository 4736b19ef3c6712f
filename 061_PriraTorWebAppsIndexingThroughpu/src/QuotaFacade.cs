/*
 * Decides whether indexing may proceed under the licensed quota and records quota use for
 * processors. A static flag, computed from the "RIA" module's "Quota" option, switches all checks
 * off when no quota applies. A pool is active when its expiry equals the license quota expiry.
 * Among active pools, one whose used quota is below its total is preferred. When no such pool
 * exists, overage lets use be recorded against the first active pool regardless of how much of it
 * is used. Process and ProcessV2 follow the same path: processor, then item, then queue type, then
 * indexing page, then action, then stages. They differ only in the processor aggregate they load
 * and how they match the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Licensing.Contracts;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
// 015 holds a PriraTorServerStage in both namespaces above; the processor stage (IProcessorStage) is meant here.
using PriraTorServerStage = PriraTor.WebApps.Administration.Pages.Indexing.PriraTorServerStage;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Indexing.Throughput.Commands;
using PriraTor.WebApps.Indexing.Throughput.Queries;
using PriraTor.WebApps.License;
using MediatR;
using Microsoft.Extensions.Logging;
using Serilog;
using ILogger = Serilog.ILogger;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public class QuotaFacade
		: IQuotaFacade
	{
		private readonly ILicenseManager _licenseManager;
		private readonly IMediator _mediator;
		private readonly ILogger _logger = Log.ForContext<QuotaFacade>();
		/// <summary>
		/// Static, so the value is shared by every QuotaFacade instance; constructing any instance,
		/// or calling UpdateRequiresThroughput, overwrites it for all of them.
		/// </summary>
		private static bool _requiresThroughput { get; set; }
		private readonly Common.Infrastructure.EventStore.IRepository<IDomainEvent> _repository;
		private readonly IPageManagementService _pageManagement;

		public QuotaFacade(ILicenseManager licenseManager, IMediator mediator, Common.Infrastructure.EventStore.IRepository<IDomainEvent> repository
		, IPageManagementService pageManagement)
		{
			_licenseManager = licenseManager;
			_mediator = mediator;
			_repository = repository;
			_pageManagement = pageManagement;

			// The flag reflects the license at the time of construction; later license changes
			// need another UpdateRequiresThroughput call.
			UpdateRequiresThroughput();
		}
		
		public async Task<bool> CanProcess()
		{
			if (!_requiresThroughput)
			{
				return true;
			}

			return await hasQuota();
		}

		/// <summary>
		/// Returns true when some active pool has quota left, or when none does but overage is
		/// allowed; only the no-pool, no-overage case returns false.
		/// </summary>
		private async Task<bool> hasQuota()
		{
			var poolId = await getBestPool();
			var hasPool = poolId != null;
			if (!hasPool)
			{
				if (_licenseManager.LicenseQuota.IndexingQuotaOverageAllowed)
				{
					_logger.Debug("No available pool to consume quota from with overage");
					return true;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					return false;
				}
			}

			return hasPool;
		}

		/// <summary>
		/// Returns false when the module is missing or disabled, or when it has no "Quota" option.
		/// Otherwise the result depends on the value. "0" gives false, "500" gives true, and a
		/// value that does not parse, such as "abc", also gives true.
		/// </summary>
		private bool requireThroughput()
		{
			var indexingLicense = _licenseManager.License?.LicensedModules?.FirstOrDefault(module => module.Name == "RIA");

			if (indexingLicense == null || !indexingLicense.Enabled)
			{
				return false;
			}

			var quotaOption = indexingLicense.Options.FirstOrDefault(option => option.Name == "Quota");
			if (quotaOption == null)
			{
				return false;
			}

			return !int.TryParse(quotaOption.Value, out var licenseQuota) || licenseQuota != 0;
		}
		
		/// <summary>
		/// Returns false when throughput is off, no action matches, or no pool can be charged. It
		/// returns true without recording anything when no stage consumes quota, and true after
		/// recording one unit otherwise.
		/// </summary>
		public async Task<bool> Process(Guid processorId, CancellationToken cancellationToken)
		{
			// If we do not require throughput, return without updating the processor
			if (!_requiresThroughput)
			{
				return false;
			}

			// Each lookup depends on the previous one: the processor gives the item Id, and the
			// item gives the queue Id.
			var processor = _repository.Get<Domain.Processor.Processor>(processorId);
			var item = _repository.Get<Domain.Item.Item>(processor.ItemId);
			var queue = _repository.Get<Domain.Queue.Queue>(item.QueueId);

			var typeId = queue.QueueType;

			// FirstOrDefault can return null, so a queue type with no indexing page yields no
			// action.
			var page = _pageManagement.GetPages()
				.OfType<IIndexingPage>()
				.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == typeId));
			// The action is matched by comparing the action Id's string form with the payload's
			// ActionId string.
			var action = page?.Actions.FirstOrDefault(a => a.Id.ToString() == processor.Payload.ActionId);

			if (action == null)
			{
				return false;
			}
			
			// Actions count as 1 unit, so we need to do additional handling for any additional throughput consuming stages
			if (!action.Stages.Any(isThroughputStage))
			{
				_logger.Debug("Stage does not consume quota");
				return true;
			}

			var poolId = await getBestPool();

			if (!poolId.HasValue)
			{
				if (_licenseManager.LicenseQuota.IndexingQuotaOverageAllowed)
				{
					// With overage, the fallback ignores UsedQuota, so the entry is charged to an
					// active pool that is already full.
					var currentPool = await getCurrentPool();
					if (!currentPool.HasValue)
					{
						return false;
					}

					poolId = currentPool;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					return false;
				}
			}
			
			// The page is non-null here, because a null page would have produced a null action and
			// returned above.
			await _mediator.Send(new RecordEntryCommand(processorId, poolId.Value, page.Id), cancellationToken);

			return true;
		}
		
		/// <summary>
		/// Picks the first active pool by Expiry with no quota check; it returns null only when no
		/// pool is active.
		/// </summary>
		private async Task<Guid?> getCurrentPool()
		{
			var pools = (await ActivePools()).OrderBy(p => p.Expiry);

			var candidate = pools.FirstOrDefault();

			return candidate?.Id;
		}
		
		/// <summary>
		/// Same flow as Process, but it loads a ProcessorV2 and matches the action on its ActionId
		/// directly rather than through a string comparison.
		/// </summary>
		public async Task<bool> ProcessV2(Guid processorId, CancellationToken cancellationToken)
		{
			// If we do not require throughput, return without updating the processor
			if (!_requiresThroughput)
			{
				return false;
			}

			var processor = _repository.Get<ProcessorV2>(processorId);
			var item = _repository.Get<Domain.Item.Item>(processor.ItemId);
			var queue = _repository.Get<Domain.Queue.Queue>(item.QueueId);

			var typeId = queue.QueueType;

			var page = _pageManagement.GetPages()
				.OfType<IIndexingPage>()
				.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == typeId));
			var action = page?.Actions.FirstOrDefault(a => a.Id == processor.ActionId);

			if (action == null)
			{
				return false;
			}
			
			// Actions count as 1 unit, so we need to do additional handling for any additional throughput consuming stages
			if (!action.Stages.Any(isThroughputStage))
			{
				_logger.Debug("Stage does not consume quota");
				return true;
			}

			var poolId = await getBestPool();

			if (!poolId.HasValue)
			{
				if (_licenseManager.LicenseQuota.IndexingQuotaOverageAllowed)
				{
					var currentPool = await getCurrentPool();
					if (!currentPool.HasValue)
					{
						return false;
					}

					poolId = currentPool;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					return false;
				}
			}
			
			await _mediator.Send(new RecordEntryCommand(processorId, poolId.Value, page.Id), cancellationToken);

			return true;
		}

		private async Task<Guid?> getBestPool()
		{
			// Every active pool has the same Expiry, so the stable OrderBy keeps the query's order
			// and the first pool with quota left wins.
			var pools = (await ActivePools()).Where(notExceededQuota).OrderBy(p => p.Expiry);

			var candidate = pools.FirstOrDefault();

			return candidate?.Id;
		}

		public async Task<IEnumerable<IPoolSummary>> ActivePools()
		{
			// Each call sends a fresh GetPoolsQuery without a cancellation token; getBestPool and
			// getCurrentPool therefore query again on every use.
			var pools = await _mediator.Send(new GetPoolsQuery());
			return pools.Where(isActive);
		}
		
		public async Task<IEnumerable<IPoolSummary>> ExpiredPools()
		{
			var pools = await _mediator.Send(new GetPoolsQuery());
			return pools.Where(summary => !isActive(summary));
		}
		
		private bool isActive(IPoolSummary summary)
		{
			// If LicenseQuota or its expiry is null, the lifted comparison is false for every
			// pool, so no pool is active and all pools count as expired.
			return summary.Expiry == _licenseManager.LicenseQuota?.IndexingQuotaExpiry;
		}

		private static bool notExceededQuota(IPoolSummary summary)
		{
			// Strictly less than: a pool with UsedQuota 10 and TotalQuota 10 is excluded, and a
			// pool with TotalQuota 0 is never chosen.
			return summary.UsedQuota < summary.TotalQuota;
		}

		private bool isThroughputStage(IProcessorStage arg)
		{
			// PriraTorServerStage resolves through the alias to the Indexing namespace type; only
			// these four stage types consume quota.
			if (arg is PriraTorServerStage ||
				arg is ExportFileProcessorStage ||
				arg is IntegrationUploadStage ||
				arg is AzureBlobStorageProcessorStage)
			{
				return true;
			}

			return false;
		}

		public Task<bool> CanProcess(Guid itemId, Guid actionId)
		{
			// The item and action ids are not used; the result is the same as calling the
			// parameterless CanProcess.
			return CanProcess();
		}

		public void UpdateRequiresThroughput()
		{
			_requiresThroughput = requireThroughput();
		}
	}
}
