/*
 * Chooses a stage's executor by resolving IStageExecutor closed over the stage's runtime type from
 * the Autofac scope. When nothing is registered for that type, it logs a warning and returns a
 * NoOpProcessorStageV2Executor, so a missing executor does not throw.
 */
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class ResolvingExecutorFactory : IExecutorFactory
    {
        private readonly ILifetimeScope _scope;
        private readonly ILogger _logger;

        public ResolvingExecutorFactory(ILifetimeScope scope, ILogger<ResolvingExecutorFactory> logger)
        {
            _scope = scope;
            _logger = logger;
        }

        public Task<IStageExecutor> For(IProcessorStage stage)
        {
            // Example: an ExportFileProcessorStage looks up
            // IStageExecutor<ExportFileProcessorStage>, so the lookup follows the stage's own type
            // and not the variable's.
            if (_scope.TryResolve(typeof(IStageExecutor<>).MakeGenericType(stage.GetType()), out var executorObject))
            {
                return Task.FromResult((IStageExecutor) executorObject);
            }
            
            _logger.LogWarning("Failed to resolve executor for {stage}",stage);
            return Task.FromResult((IStageExecutor)new NoOpProcessorStageV2Executor(_scope.Resolve<ILogger<NoOpProcessorStageV2Executor>>(), true));
        }
    }
}
