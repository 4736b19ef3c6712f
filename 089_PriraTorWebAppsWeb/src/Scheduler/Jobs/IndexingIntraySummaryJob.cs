/*
 * Runs the intray summary email dispatch as a scheduled Quartz job, logging before and after one
 * call to the notification service and rethrowing any failure so the scheduler records it.
 */
using PriraTor.WebApps.Indexing.Notifications.IntraySummary;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Quartz will not start a second run of this job while one is still executing.
/// </summary>
[DisallowConcurrentExecution]
public class IndexingIntraySummaryJob : IJob
{
   private readonly IIntraySummaryNotificationService _notificationService;
   private readonly ILogger _logger;

   public IndexingIntraySummaryJob(IIntraySummaryNotificationService notificationService, ILogger<IndexingIntraySummaryJob> logger)
   {
      _notificationService = notificationService;
      _logger = logger;
   }

   public async Task Execute(IJobExecutionContext context)
   {
      _logger.LogInformation("Indexing Intray Summary dispatcher executing");

      try
      {
         await _notificationService.SendIntraySummaryEmails();
      }
      catch (Exception e)
      {
         _logger.LogError(e, "Failure in sending messages");
         throw;
      }

      _logger.LogInformation("Indexing intray summary finished executing");
   }
}
