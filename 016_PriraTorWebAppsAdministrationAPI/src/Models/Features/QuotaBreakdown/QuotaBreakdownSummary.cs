/*
 * One breakdown row, giving how much of pool PoolId the page PageId, named PageName, consumed, as
 * a decimal.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown
{
    public class QuotaBreakdownSummary
    {
        public Guid PoolId { get; set; }

        public string PageId { get; set; }

        public string PageName { get; set; }

        public decimal QuotaConsumed { get; set; }
    }
}
