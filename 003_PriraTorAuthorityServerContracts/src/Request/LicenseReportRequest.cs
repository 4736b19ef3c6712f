/*
 * Bounds a license report by start and end DateTime, plus a Take count.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LicenseReportRequest
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Take { get; set; }
    }
}
