using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Sessions;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Removes the form sessions of each enabled forms page that were not modified within the page's session retention
/// days; zero retention days keeps them.
/// </summary>
[DisallowConcurrentExecution]
public class FormSessionCleanerJob : IJob
{
    private readonly IPageManagementService _pageManagement;
    private readonly ISessionService _sessions;
    private readonly ILogger _logger;

    public FormSessionCleanerJob(IPageManagementService pageManagement, ISessionService sessions, ILogger<FormSessionCleanerJob> logger)
    {
        _pageManagement = pageManagement;
        _sessions = sessions;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        foreach (var page in _pageManagement.GetPages().OfType<IFormsPage>().Where(page => page.Enabled && page.Sessions.RetentionDays > 0))
        {
            var removed = await _sessions.Truncate(TimeSpan.FromDays(page.Sessions.RetentionDays), page.Id, context.CancellationToken);
            _logger.LogInformation("Removed {count} old sessions of page {pageId}", removed.Length, page.Id);
        }
    }
}
