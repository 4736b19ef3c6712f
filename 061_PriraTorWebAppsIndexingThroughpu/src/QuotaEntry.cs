using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Throughput.Momento;

namespace PriraTor.WebApps.Indexing.Throughput
{
	/// <summary>
	/// One usage record charged against a pool. Usage is the sum of Units across entries.
	/// </summary>
	public class QuotaEntry
		: IOriginator<QuotaEntryMomento>
	{
		private QuotaEntry(Guid id, Guid pool, DateTime utcNow, Guid processorId, int units, string pageId)
		{
			Id = id;
			PoolId = pool;
			Timestamp = utcNow;
			ProcessorId = processorId;
			Units = units;
			PageId = pageId;
		}

		/// <summary>
		/// Each call stamps a new Id and the current UTC time, so repeated calls for the same
		/// processor create separate entries.
		/// </summary>
		public static QuotaEntry CaptureForPool(Guid poolId, Guid processorId, string pageId, int usage = 1)
		{
			return new QuotaEntry(Guid.NewGuid(), poolId, DateTime.UtcNow, processorId, usage, pageId);
		}

		public Guid Id { get; private set; }

		public Guid PoolId { get; private set; }

		public string PageId { get; private set; }

		public DateTime Timestamp { get; private set; }

		public Guid ProcessorId { get; private set; }

		public int Units { get; private set; }

		public QuotaEntryMomento CreateMomento()
		{
			return new QuotaEntryMomento
			{
				Id = Id,
				PoolId = PoolId,
				PageId = PageId,
				Timestamp = Timestamp,
				ProcessorId = ProcessorId,
				Units = Units
			};
		}

		public void SetMomento(QuotaEntryMomento momento)
		{
			Id = momento.Id;
			PoolId = momento.PoolId;
			PageId = momento.PageId;
			Timestamp = momento.Timestamp;
			Units = momento.Units;
			ProcessorId = momento.ProcessorId;
		}
	}
}
