using System;
using System.Collections.Generic;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database;

namespace PriraTor.AuthorityServer.Licensing.Database
{
    /// <summary>
    /// Storage contract for document-throughput counters, their quota alerts and the monthly report
    /// state. Counters can be found by name, as clients do, or by id, as administrators do. Lookups
    /// and increments return DbResult so a missing counter can be told apart from a stored one.
    /// IncrementThroughputCounter creates a missing counter only when create_if_required is true.
    /// The time-period stats use an inclusive start day and an exclusive end day, so one calendar
    /// month is the first of that month to the first of the next. Those stats return documents and
    /// pages through ref. GetQuotaAlerts leaves out alerts already sent unless asked.
    /// SetQuotaAlertSent and SetLastMonthlyReportSent take flags that undo the mark when passed the
    /// non-default value.
    /// </summary>
    public interface IThroughputRepository
    {
        /// <summary>
        /// Returns a list of all throughput counters with some summary data.
        /// </summary>
        /// <returns></returns>
        IList<ThroughputStatus> GetAllThroughputCounters();

        /// <summary>
        /// Gets the throughput counter status.
        /// </summary>
        /// <param name="counter_name">Name of the counter.</param>
        /// <returns></returns>
        DbResult<ThroughputStatus> GetThroughputCounterStatus(string counter_name);

        /// <summary>
        /// Gets the throughput counter status.
        /// </summary>
        /// <param name="counter_id">Counter ID.</param>
        /// <returns></returns>
        DbResult<ThroughputStatus> GetThroughputCounterByID(int counter_id);

        /// <summary>
        /// Increments the throughput counter.
        /// </summary>
        /// <param name="counter_name">Name of the counter.</param>
        /// <param name="data">Number of documents to increment counter by</param>
        /// <param name="create_if_required">if set to <c>true</c> and counter not found, creates a counter with the number of ocuments.</param>
        /// <returns></returns>
        DbResult<ThroughputStatus> IncrementThroughputCounter(string counter_name, ThroughputStatus data, bool create_if_required = false);

        /// <summary>
        /// Gets document and page counts for a counter for a specified day range.
        /// </summary>
        /// <param name="counter_name">Name of the counter.</param>
        /// <param name="start_day_inclusive">The start day inclusive.</param>
        /// <param name="end_day_exclusive">The end day exclusive.</param>
        /// <param name="documents">The documents.</param>
        /// <param name="pages">The pages.</param>
        /// <returns></returns>
        bool GetThroughputCounterStatsForTimePeriod(string counter_name, DateTime start_day_inclusive, DateTime end_day_exclusive, ref int documents, ref int pages);

        /// <summary>
        /// Gets all quota alerts that need sending.
        /// </summary>
        /// <returns></returns>
        IList<ThroughputQuotaAlertDetails> GetQuotaAlerts(bool include_already_sent = false);

        /// <summary>
        /// Updates the throughput counter details.
        /// </summary>
        /// <param name="counter_id">The counter_id.</param>
        /// <param name="license_info">The license info.</param>
        /// <param name="send_monthly_report">if set to <c>true</c> [send monthly report].</param>
        /// <param name="monthly_report_day">The monthly report day.</param>
        /// <returns></returns>
        bool UpdateThroughputCounterDetails(int counter_id, string license_info, bool send_monthly_report, int monthly_report_day);

        /// <summary>
        /// Sets the alert sent flag for the given alert_id.
        /// </summary>
        /// <param name="alert_id">The notification_id.</param>
        /// <param name="sent_flag">if set to <c>true</c> [sent].</param>
        /// <returns></returns>
        bool SetQuotaAlertSent(int alert_id, bool sent_flag = true);

        /// <summary>
        /// Sets the date the monthly statistic report was last sent
        /// </summary>
        /// <param name="counter_id">The counter_id.</param>
        /// <returns></returns>
        bool SetLastMonthlyReportSent(int counter_id, bool clear_sent_date = false);
    }
}
