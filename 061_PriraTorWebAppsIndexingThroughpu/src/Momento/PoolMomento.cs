/*
 * Plain data holder for a pool's stored state, filled and read by Pool.
 */
using System;

namespace PriraTor.WebApps.Indexing.Throughput.Momento
{
	public class PoolMomento
	{
		public Guid Id { get; set; }
		
		public DateTime Expiry { get; set; }
		
		public int Quota { get; set; }
	}
}
