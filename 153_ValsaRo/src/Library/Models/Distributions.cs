/*
 * Groups distribution lines by kind: purchase order, GL expense and job.
 */
using System.Collections.Generic;

namespace ValsaRo.Library.Models
{
	public class Distributions
    {
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public Distributions()
        {
			PurchaseOrders = new List<PurchaseOrderDistribution>();
			Expenses = new List<GlDistribution>();
			Jobs = new List<JobDistribution>();
        }
		public List<PurchaseOrderDistribution> PurchaseOrders { get; set; }
		public List<GlDistribution> Expenses { get; set; }
		public List<JobDistribution> Jobs { get; set; }
	}
}
