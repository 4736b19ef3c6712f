/*
 * Pool holds a quota limit and an expiry, keyed by a Guid. It converts to and from PoolMomento for
 * storage. New pools come from Create, while loaded pools start empty and are filled through
 * SetMomento.
 */
using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Throughput.Momento;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public class Pool
		: IOriginator<PoolMomento>
	{
		public Guid Id { get; private set; }

		public DateTime Expiry { get; private set; }

		public int Quota { get; private set; }
		
		

		/// <summary>
		/// Leaves Id, Expiry and Quota at their defaults; SetMomento is expected to populate them.
		/// </summary>
		public Pool()
		{
		}

		private Pool(DateTime expiry, int quota)
		{
			// Each created pool gets a fresh random Id.
			Id = Guid.NewGuid();
			Expiry = expiry;
			Quota = quota;
		}

		public static Pool Create(DateTime expiry, int quota)
		{
			return new Pool(expiry, quota);
		}

		public PoolMomento CreateMomento()
		{
			return new PoolMomento
			{
				Id = Id,
				Expiry = Expiry,
				Quota = Quota
			};
		}

		public void SetMomento(PoolMomento momento)
		{
			Id = momento.Id;
			Expiry = momento.Expiry;
			Quota = momento.Quota;
		}

		public void UpdateQuota(int requestQuota)
		{
			// Zero is accepted, so a pool's quota can be set to 0, but not below it.
			if (requestQuota < 0)
			{
				throw new InvalidOperationException("Quota must be zero or positive");
			}

			Quota = requestQuota;
		}
	}
}
