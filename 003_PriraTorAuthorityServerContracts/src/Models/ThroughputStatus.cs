/*
 * Holds the state of one throughput counter: its name, license, quota and current count, validity
 * window, monthly report settings and the documents counted. There are two constructors: one
 * starts with an empty document list and one copies another status.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ThroughputStatus
    {
        public int ID { get; set; }
        public string CounterName { get; set; }
        public string LicenseName { get; set; }
        public bool FileIsMissing { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public bool PageMode { get; set; }
        public int Count { get; set; }
        public int Quota { get; set; }
        public string LicenseInfo { get; set; }
        public bool SendMonthlyReport { get; set; }
        public int MonthlyReportDay { get; set; }
        public DateTime LastMonthlyReport { get; set; }
        public IList<ThroughputDocument> Documents { get; set; }

        public ThroughputStatus()
        {
            this.Documents = new List<ThroughputDocument>();
        }

        /// <summary>
        /// Copies every field from source, which must not be null. The Documents list is new but
        /// shares the same ThroughputDocument objects, so changing a document through either status
        /// shows in both.
        /// </summary>
        public ThroughputStatus(ThroughputStatus source)
        {
            this.ID = source.ID;
            this.CounterName = source.CounterName;
            this.LicenseName = source.LicenseName;
            this.FileIsMissing = source.FileIsMissing;
            this.Created = source.Created;
            this.Expires = source.Expires;
            this.PageMode = source.PageMode;
            this.Count = source.Count;
            this.Quota = source.Quota;
            this.LicenseInfo = source.LicenseInfo;
            this.SendMonthlyReport = source.SendMonthlyReport;
            this.MonthlyReportDay = source.MonthlyReportDay;
            this.LastMonthlyReport = source.LastMonthlyReport;
            // A null source list stays null rather than becoming empty.
            this.Documents = source.Documents != null ? new List<ThroughputDocument>(source.Documents) : null;
        }
    }
}
