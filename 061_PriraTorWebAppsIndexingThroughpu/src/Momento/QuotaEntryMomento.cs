using System;

namespace PriraTor.WebApps.Indexing.Throughput.Momento
{
	/// <summary>
	/// Stored form of a QuotaEntry. Id is the entry's own Id, stored with it.
	/// </summary>
	public class QuotaEntryMomento
	{
		public Guid Id { get; set; }
		
		public DateTime Timestamp { get; set; }
		
		public Guid ProcessorId { get; set; }
		
		public int Units { get; set; }
		
		public Guid PoolId { get; set; }
		
		public string PageId { get; set; }
	}
}
