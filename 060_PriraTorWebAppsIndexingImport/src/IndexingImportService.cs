// Written for the build: the import runner that 089's IndexingImportJob starts and 016's indexing page update
// purges (not shipped). Each run goes over the enabled imports of the enabled indexing pages and hands each
// one that is due (FrequencyMinutes since its last run) to the executor registered for its configuration kind.
using System.Collections.Concurrent;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Import;

public class IndexingImportService
{
    private readonly IPageManagementService _pageManagement;
    private readonly IEnumerable<IIndexingImportExecutor> _executors;
    private readonly ILogger<IndexingImportService> _logger;
    private readonly ConcurrentDictionary<(string PageId, Guid ImportId), DateTimeOffset> _lastRuns = new();

    public IndexingImportService(IPageManagementService pageManagement, IEnumerable<IIndexingImportExecutor> executors,
        ILogger<IndexingImportService> logger)
    {
        _pageManagement = pageManagement;
        _executors = executors;
        _logger = logger;
    }

    public async Task RunImports(CancellationToken cancellationToken)
    {
        var pages = _pageManagement.GetPages().OfType<IIndexingPage>().Where(page => page.Enabled).ToList();
        foreach (var page in pages)
        {
            foreach (var import in (page.Imports ?? []).Where(import => import.Enabled))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var key = (page.Id, import.Id);
                var now = DateTimeOffset.UtcNow;
                if (_lastRuns.TryGetValue(key, out var lastRun) && lastRun.AddMinutes(import.FrequencyMinutes) > now)
                    continue;

                var executor = executorFor(import);
                if (executor == null)
                {
                    _logger.LogWarning("No importer for {ImportType} ({ImportName}) on page {PageId}", import.GetType().Name, import.Name, page.Id);
                    continue;
                }

                _lastRuns[key] = now;
                await executor.Execute(page, import, cancellationToken);
            }
        }
    }

    /// <summary>
    /// Forgets the page's import runs, so its imports (as saved now) are due at the next run.
    /// </summary>
    public Task PurgePageImports(string pageId)
    {
        foreach (var key in _lastRuns.Keys.Where(key => key.PageId == pageId).ToList())
            _lastRuns.TryRemove(key, out _);
        return Task.CompletedTask;
    }

    private IIndexingImportExecutor? executorFor(IImportConfiguration import) =>
        _executors.FirstOrDefault(executor => executor.GetType().GetInterfaces().Any(type =>
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IIndexingImportExecutor<>) &&
            type.GetGenericArguments()[0].IsInstanceOfType(import)));
}
