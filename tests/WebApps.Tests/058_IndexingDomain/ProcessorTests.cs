/*
 * Drives the first Processor aggregate: Create with a payload, StartProcessing, then StartStage
 * and FinishStage pairs for one stage at a time, and finally FinishProcessing or Failed. The State
 * a stage executor reports is mapped onto the stage: Success and Skipped end as Completed, and
 * Error ends as Failed. A running or failed stage blocks any new stage and the finish. Each
 * refused step throws InvalidOperationException.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// The first processor aggregate: stages start one after another, each only once the last one
/// completed, and processing finishes only after a completed stage.
/// </summary>
public class ProcessorTests
{
    [Fact]
    public void Stages_complete_one_after_another_and_processing_finishes()
    {
        // The payload's user is carried along; the stage steps below do not check it.
        var processor = Processor.Create(Guid.NewGuid(), new ProcessPayload { User = "bob" });
        processor.StartProcessing();
        Assert.Equal(ProcessorStatus.Running, processor.Status);

        var first = Guid.NewGuid();
        processor.StartStage(first);
        // Stage executors report Success and Error.
        processor.FinishStage(new ProcessorStageResult { Id = first, State = StageStatus.Success });
        var second = Guid.NewGuid();
        processor.StartStage(second);
        // A Skipped report is also accepted and completes the stage.
        processor.FinishStage(new ProcessorStageResult { Id = second, State = StageStatus.Skipped });
        // Both stages end Completed whether they reported Success or Skipped.
        Assert.All(processor.Stages, s => Assert.Equal(StageStatus.Completed, s.Status));

        processor.FinishProcessing();
        Assert.Equal(ProcessorStatus.Completed, processor.Status);
        // A completed processor can no longer be failed.
        Assert.Throws<InvalidOperationException>(() => processor.Failed());
    }

    [Fact]
    public void A_running_or_failed_stage_blocks_the_next_stage_and_the_finish()
    {
        var processor = Processor.Create(Guid.NewGuid(), new ProcessPayload());
        processor.StartProcessing();
        var stage = Guid.NewGuid();
        processor.StartStage(stage);

        // While a stage runs, a second stage, the finish and a result for an unknown stage id are
        // all refused.
        Assert.Throws<InvalidOperationException>(() => processor.StartStage(Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => processor.FinishProcessing());
        Assert.Throws<InvalidOperationException>(() => processor.FinishStage(new ProcessorStageResult { Id = Guid.NewGuid(), State = StageStatus.Completed }));

        // An Error report marks the stage Failed. The block stays in place, so the failed stage
        // also stops a new stage and the finish.
        processor.FinishStage(new ProcessorStageResult { Id = stage, State = StageStatus.Error });
        Assert.Throws<InvalidOperationException>(() => processor.StartStage(Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => processor.FinishProcessing());

        // Failed is the way out of a failed stage.
        processor.Failed();
        Assert.Equal(ProcessorStatus.Failed, processor.Status);
    }

    [Fact]
    public void A_failed_stage_cannot_be_finished_again_as_completed()
    {
        var processor = Processor.Create(Guid.NewGuid(), new ProcessPayload());
        processor.StartProcessing();
        var stage = Guid.NewGuid();
        processor.StartStage(stage);
        processor.FinishStage(new ProcessorStageResult { Id = stage, State = StageStatus.Error });

        // A stage that already failed refuses a later Success and stays Failed.
        Assert.Throws<InvalidOperationException>(() => processor.FinishStage(new ProcessorStageResult { Id = stage, State = StageStatus.Success }));
        Assert.Equal(StageStatus.Failed, processor.Stages.Single().Status);
    }
}
