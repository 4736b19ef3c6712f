/*
 * Lets a stage executor be called through the general stage interface while implementing a typed
 * method. The non-generic Execute checks that the configuration is a TStage and forwards it to the
 * abstract typed overload. A null or wrongly typed configuration throws ArgumentException before
 * any stage work runs.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public abstract class PreProcessorStageExecutorBase<TStage> : IPreProcessorStageExecutor<TStage>
        where TStage : class, IPreProcessorStage
    {
        public abstract Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, TStage configuration, CancellationToken cancellationToken);

        public Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, IPreProcessorStage configuration,
            CancellationToken cancellationToken)
        {
            if (configuration is not TStage castedConfiguration) throw new ArgumentException("Configuration not a valid type", nameof(configuration));
            return Execute(context, castedConfiguration, cancellationToken);
        }
    }

}
