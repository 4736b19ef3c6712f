// Written for the build: the service behind ThroughputController. It reads and updates the
// throughput counters through IThroughputRepository; a counter exists only for a licence file that
// carries a throughput quota, so checking or counting against an unknown counter fails.
using System.Text;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Services;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Licensing.Throughput
{
    public class ThroughputManager
    {
        private readonly ILogger<ThroughputManager> _logger;
        private readonly IThroughputRepository _repository;
        private readonly IAlertMailService _mailService;

        public ThroughputManager(ILogger<ThroughputManager> logger, IThroughputRepository repository, IAlertMailService mail_service)
        {
            _logger = logger;
            _repository = repository;
            _mailService = mail_service;
        }

        /// <summary>
        /// Returns the repository's list as it comes.
        /// </summary>
        public IList<ThroughputStatus> GetAllCounters() => _repository.GetAllThroughputCounters();

        /// <summary>
        /// Only the licence info and the two monthly report settings are written from counter; its
        /// other fields are not passed.
        /// </summary>
        public bool UpdateCounterDetails(int counter_id, ThroughputStatus counter) =>
            _repository.UpdateThroughputCounterDetails(counter_id, counter.LicenseInfo, counter.SendMonthlyReport, counter.MonthlyReportDay);

        public ThroughputStatusResponse CheckCounter(string counter_name)
        {
            var result = _repository.GetThroughputCounterStatus(counter_name);
            // Maps the repository result onto the response: its value on success, its error
            // message otherwise.
            return result.Ok ? ThroughputStatusResponse.Success(result.Value) : ThroughputStatusResponse.Failure(result.ErrorMessage);
        }

        public ThroughputStatusResponse IncrementCounter(string counter_name, ThroughputStatus data)
        {
            // The same mapping as CheckCounter, applied to the repository's increment result.
            var result = _repository.IncrementThroughputCounter(counter_name, data);
            return result.Ok ? ThroughputStatusResponse.Success(result.Value) : ThroughputStatusResponse.Failure(result.ErrorMessage);
        }

        /// <summary>
        /// Mails the documents and pages counted in the previous calendar month to the alert
        /// addresses, and records the send.
        /// </summary>
        public async Task<bool> SendMonthlyReport(int counter_id, CancellationToken cancellation_token)
        {
            // Each step returns false on failure and only the last one records the send, so a
            // failed lookup, unconfigured mail, failed stats query or failed mail leaves the
            // report unrecorded.
            var counter = _repository.GetThroughputCounterByID(counter_id);
            if (!counter.Ok)
            {
                _logger.LogWarning("Monthly report: {Error}", counter.ErrorMessage);
                return false;
            }

            if (!_mailService.IsConfigured())
            {
                _logger.LogWarning("Monthly report for counter {CounterId} not sent: mail is not configured", counter_id);
                return false;
            }

            // The window runs from the first of last month to the first of this month in local
            // time; in January, AddMonths(-1) rolls back to December of the previous year.
            var this_month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var last_month = this_month.AddMonths(-1);
            int documents = 0, pages = 0;
            // The counts arrive through the ref arguments; whether the end bound is included is
            // decided by the repository.
            if (!_repository.GetThroughputCounterStatsForTimePeriod(counter.Value.CounterName, last_month, this_month, ref documents, ref pages))
            {
                return false;
            }

            // The counter name is HTML-encoded because the body is HTML; the month name follows
            // the current culture.
            var body = new StringBuilder()
                .Append("<p>Throughput for ").Append(System.Net.WebUtility.HtmlEncode(counter.Value.CounterName))
                .Append(", ").Append(last_month.ToString("MMMM yyyy")).Append("</p>")
                .Append("<p>Documents: ").Append(documents).Append("<br/>Pages: ").Append(pages).Append("</p>");

            if (!await _mailService.SendAlertAsync($"Monthly throughput report: {counter.Value.CounterName}", body, cancellation_token))
            {
                return false;
            }

            // Runs only after the mail went out, and its result becomes the method's result.
            return _repository.SetLastMonthlyReportSent(counter_id);
        }
    }
}
