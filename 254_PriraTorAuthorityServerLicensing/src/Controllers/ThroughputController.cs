using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Licensing.Throughput;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

using ControllerBase = Microsoft.AspNetCore.Mvc.ControllerBase;

namespace PriraTor.AuthorityServer.Licensing.Controllers
{
    /// <summary>
    /// The API controller for handling throughput counter requests.
    /// </summary>
    [ApiController]
    [Route("api/v1/throughput")]
    public class ThroughputController(ThroughputManager manager, ILogger<ThroughputController> logger) : ControllerBase
    {
        // Local dependency injected services
        private readonly ILogger _logger = logger;
        private readonly ThroughputManager _throughput = manager;

        /// <summary>
        /// Gets counters.
        /// </summary>
        /// <returns></returns>
        [Permission(LicensingPermissions.Read)]
        [Route("counters", Name = nameof(GetAllCounters))]
        [HttpGet]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<IList<ThroughputStatus>> GetAllCounters()
        {
            _logger.LogDebug("GetAllCounters");
            return WebApiResult<IList<ThroughputStatus>>.Success(_throughput.GetAllCounters());
        }

        /// <summary>
        /// Updates the counter settings.
        /// </summary>
        /// <param name="counter_id">The counter_id to check.</param>
        /// <param name="counter">The counter details.</param>
        /// <returns></returns>
        [Permission(LicensingPermissions.Modify)]
        [HttpPut("counters/{counter_id:int:min(1)}", Name = nameof(UpdateCounterSettings))]
        public WebApiResult UpdateCounterSettings(int counter_id, [FromBody] ThroughputStatus counter)
        {
            _logger.LogDebug("UpdateCounterSettings {0}", counter_id);
            if (_throughput.UpdateCounterDetails(counter_id, counter))
            {
                return WebApiResult.Success();
            }
            return WebApiResult.Failure("Failed to update counter settings");
        }

        /// <summary>
        /// Sends the monthly report for the specified counter.
        /// </summary>
        /// <param name="counter_id">The counter_id to check.</param>
        /// <returns></returns>
        [Permission(LicensingPermissions.Read)]
        [HttpPut("counters/{counter_id:int:min(1)}/monthlyreport", Name = nameof(SendMonthlyReport))]
        public async Task<WebApiResult> SendMonthlyReport(int counter_id)
        {
            _logger.LogDebug("SendMonthlyReport {0}", counter_id);
            // CancellationToken.None means a client disconnecting does not abort a report that is
            // already being sent.
            if (await _throughput.SendMonthlyReport(counter_id, CancellationToken.None))
            {
                return WebApiResult.Success();
            }
            return WebApiResult.Failure("Failed to send monthly report");
        }

        /// <summary>
        /// Checks the counter state.
        /// </summary>
        /// <param name="counter_name">Name of the counter.</param>
        /// <returns></returns>
        [Permission(LicensingPermissions.Claim)]
        [HttpPut("{counter_name}", Name = nameof(CheckCounter))]
        public ThroughputStatusResponse CheckCounter(string counter_name)
        {
            _logger.LogDebug("CheckCounter {0}", counter_name);
            return _throughput.CheckCounter(counter_name);
        }

        /// <summary>
        /// Increments the counter.
        /// </summary>
        /// <param name="counter_name">Name of the counter.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        [Permission(LicensingPermissions.Claim)]
        [HttpPost("{counter_name}", Name = nameof(IncrementCounter))]
        public ThroughputStatusResponse IncrementCounter(string counter_name, [FromBody] ThroughputStatus data)
        {
            // This logs how many documents the client is adding in this increment, not the counter
            // total.
            _logger.LogDebug("IncrementCounter {0} {1}", counter_name, data.Documents.Count());
            return _throughput.IncrementCounter(counter_name, data);
        }
    }
}
