/*
 * Resolves the executor for a pre-processor stage id. It finds the enabled stage with that id
 * across all indexing pages, then asks the Autofac scope for IPreProcessorStageExecutor<T> closed
 * over the stage's runtime type. For example, a ConditionStage resolves to
 * IPreProcessorStageExecutor<ConditionStage>. If nothing is registered for that type, it throws
 * InvalidOperationException.
 */
using Autofac;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class DefaultPreProcessorStageExecutorFactory : IPreProcessorStageExecutorFactory
{
    private readonly IPageManagementService _pageService;
    private readonly ILifetimeScope _scope;

    public DefaultPreProcessorStageExecutorFactory(ILifetimeScope scope, IPageManagementService pageService)
    {
        _scope = scope;
        _pageService = pageService;
    }

    public async Task<IPreProcessorStageExecutor> For(Guid stageId, ILogger logger)
    {
        logger.LogDebug("Searching for executor for {stageId}", stageId);
        // The stage must exist and be enabled. Otherwise worker is null and worker.GetType() below
        // throws NullReferenceException.
        var worker = await tryGetWorker(stageId);
        logger.LogDebug("Found executor {worker}", worker);

        // The runtime type matters, not the interface, so each concrete stage class needs its own
        // registered executor.
        if (_scope.TryResolve(typeof(IPreProcessorStageExecutor<>).MakeGenericType(worker.GetType()),
                out var resultWorker))
        {
            return (IPreProcessorStageExecutor)resultWorker;
        }

        logger.LogWarning(
            "Failed to initiate worker {worker}. Not available using the default executor", worker);
        throw new InvalidOperationException($"Worker is not available for stage {stageId} : {worker}");
    }

    private Task<IPreProcessorStage> tryGetWorker(Guid stageId)
    {
        // Runs synchronously and is wrapped in a completed Task. Pages are searched in the order
        // GetPages returns them, and the first match wins.
        return Task.FromResult(_pageService.GetPages().OfType<IIndexingPage>()
            .SelectMany(page => page.PreProcessors).FirstOrDefault(p => p.Id == stageId && p.Enabled));
    }
}
