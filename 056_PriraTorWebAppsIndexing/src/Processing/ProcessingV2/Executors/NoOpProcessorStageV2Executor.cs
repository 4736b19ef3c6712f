using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors
{
    /// <summary>
    /// Runs a stage that has no executor: it does nothing, and reports the stage skipped (or, with
    /// skip false, succeeded) so the action carries on.
    /// </summary>
    public class NoOpProcessorStageV2Executor : IStageExecutor
    {
        private readonly ILogger _logger;
        private readonly bool _skip;

        public NoOpProcessorStageV2Executor(ILogger<NoOpProcessorStageV2Executor> logger, bool skip)
        {
            _logger = logger;
            _skip = skip;
        }

        public Task<ProcessorStageV2Result> Execute(IProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
        {
            _logger.LogInformation("No executor for stage {stage}; nothing done", configuration?.Alias);
            return Task.FromResult(new ProcessorStageV2Result
            {
                StageName = configuration?.Alias,
                Status = _skip ? ResultStatus.Skip : ResultStatus.Success
            });
        }
    }
}
