/*
 * Returns the V2 stage executor for an IProcessorStage asynchronously.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2;

public interface IExecutorFactory
{
    Task<IStageExecutor> For(IProcessorStage stage);
}
