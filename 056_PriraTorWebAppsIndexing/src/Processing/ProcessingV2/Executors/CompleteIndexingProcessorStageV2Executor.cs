/*
 * Ends a run: the stage does no work and reports Finished with an empty metadata collection and no
 * next stage, so nothing runs after it.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

using Metadata = PriraTor.WebApps.Metadata;

internal class CompleteIndexingProcessorStageV2Executor : StageExecutorBase<CompleteIndexingProcessorStage>
{
	public override Task<ProcessorStageV2Result> Execute(CompleteIndexingProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
	{
		// Task.FromResult is enough here because nothing is awaited, and NextStage is left unset.
		return Task.FromResult(new ProcessorStageV2Result()
		{
			Metadata = Metadata.Values.MetadataCollection.Empty,
			Status = ResultStatus.Finished
		});
	}
}
