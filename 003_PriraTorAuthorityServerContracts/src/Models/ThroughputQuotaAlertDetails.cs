/*
 * Holds one quota alert for a counter. It records the quota, current count and threshold, a page
 * mode flag, and creation and expiry times. It also stores license info and whether and when the
 * alert was sent.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ThroughputQuotaAlertDetails
    {
        public int ID { get; set; }
        public int CounterID { get; set; }
        public int Quota { get; set; }
        public int CurrentCount { get; set; }
        public int Threshold { get; set; }
        public bool PageMode { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public string LicenseInfo { get; set; }
        public bool AlertSent { get; set; }
        public DateTime SentAt { get; set; }
    }
}
