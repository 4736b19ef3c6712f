using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    /// <summary>
    /// Connects the non-generic IStageExecutor call to a strongly typed Execute for a single stage
    /// configuration type.
    /// </summary>
    public abstract class StageExecutorBase<TStage> : IStageExecutor<TStage>
        where TStage : class, IProcessorStage
    {
        public abstract Task<Domain.Commands.ProcessorV2.ProcessorStageV2Result> Execute(TStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken);

        /// <summary>
        /// The form that takes the job's logger (the SQL query stage's). An executor that writes it
        /// overrides both and hands the logger in from the typed overload; any other runs as above.
        /// </summary>
        public virtual Task<Domain.Commands.ProcessorV2.ProcessorStageV2Result> Execute(TStage configuration, ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, CancellationToken cancellationToken)
        {
            return Execute(configuration, context, cancellationToken);
        }

        public Task<Domain.Commands.ProcessorV2.ProcessorStageV2Result> Execute(IProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
        {
            // A configuration of the wrong type is rejected before dispatch, so the typed overload
            // never receives a mismatched stage.
            if(configuration is not TStage executionConfig) throw new ArgumentException("Configuration not a valid type",nameof(configuration));

            return Execute(executionConfig, context, cancellationToken);
        }
    }
}
