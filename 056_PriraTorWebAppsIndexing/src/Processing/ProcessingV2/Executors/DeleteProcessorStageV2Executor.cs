/*
 * Performs no work itself and signals deletion through a Delete status in its result, leaving the
 * metadata and next stage null.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class DeleteProcessorStageV2Executor : StageExecutorBase<DeleteStage>
{
    public override Task<ProcessorStageV2Result> Execute(DeleteStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        return Task.FromResult(new ProcessorStageV2Result {Metadata = null, Status = ResultStatus.Delete, NextStage = null});
    }
}
