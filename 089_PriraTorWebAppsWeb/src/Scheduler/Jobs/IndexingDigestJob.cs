/*
 * Sends indexing digest emails each time the scheduler fires it, logging and rethrowing any
 * failure.
 */
using PriraTor.WebApps.Indexing.Notifications.Digest;
using Microsoft.Extensions.Logging;
using Quartz;
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    /// <summary>
    /// This attribute stops Quartz from running two instances of this job definition at the same
    /// time, so a slow send cannot overlap the next firing.
    /// </summary>
    [DisallowConcurrentExecution]
    public class IndexingDigestJob : IJob
    {
        private readonly IDigestNotificationService _notificationService;
        private readonly ILogger _logger;

        public IndexingDigestJob(IDigestNotificationService notificationService, ILogger<IndexingDigestJob> logger)
        {
            _notificationService = notificationService;
            _logger = logger;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            _logger.LogInformation($"Indexing Digest dispatcher executing");
            try
            {
                await _notificationService.SendDigestEmails();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failure in sending messages");
                //throw so that it retries
                throw;
            }
            _logger.LogInformation($"Indexing reminder dispatcher finished executing");
        }
    }
}
