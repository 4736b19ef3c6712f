/*
 * Drives one processor aggregate per test through its stage life cycle and checks both the states
 * it reaches and the calls it refuses with InvalidOperationException. Each test builds its
 * processor from running(), then calls QueueStage, StartStage and a Succeed, Fail, Skip or Cancel
 * call for the same stage, in that order. Each of those later calls passes back the job id that
 * StartStage returned. The two static stage ids are shared by all tests in the class.
 */
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// The second processor aggregate: stages are queued in the sequence the last result names, each
/// runs a job, and the processor completes or fails from its current stage.
/// </summary>
public class ProcessorV2Tests
{
    private static readonly Guid StageA = Guid.NewGuid(), StageB = Guid.NewGuid();

    /// <summary>
    /// Every test starts from this fresh processor, whose payload holds an empty stage collection
    /// that SucceedStage later fills with a stage's output.
    /// </summary>
    private static ProcessorV2 running() =>
        ProcessorV2.Run(Guid.NewGuid(), Guid.NewGuid(), new ProcessorV2Payload { Stages = new MetadataCollection() }, "bob", Guid.NewGuid());

    [Fact]
    public void Stages_run_in_sequence_keep_their_output_and_the_processor_completes()
    {
        var processor = running();
        processor.QueueStage(StageA);
        var jobA = processor.StartStage(StageA);
        // Names StageB as the next stage and hands in one metadata item, which the payload's stage
        // collection then holds as its single entry.
        processor.SucceedStage(StageA, jobA, StageB, new MetadataCollection(new IMetaDataItem[] { new SingleMetadataItem("invoice", "INV-7") }), "ocr");
        Assert.Single(processor.Payload.Stages);

        processor.QueueStage(StageB);
        // The second stage queued carries order 2, counting on from the first stage's order.
        Assert.Equal(2, processor.CurrentStage.Order);
        var jobB = processor.StartStage(StageB);
        processor.SucceedStage(StageB, jobB, indexed: true, metadata: null);
        processor.Complete(indexed: true);

        Assert.Equal(Status.Successful, processor.Status);
        Assert.Equal(new[] { StageA, StageB }, processor.Stages.Select(s => s.StageId));
    }

    [Fact]
    public void A_failed_stage_is_retried_with_a_new_job_or_fails_the_processor()
    {
        var processor = running();
        processor.QueueStage(StageA);
        var first = processor.StartStage(StageA);
        processor.FailStage(StageA, first);
        Assert.True(processor.CanRetry);

        // Retry puts the failed stage back in the queue, and starting it again yields a job id
        // different from the failed one. While that new job is open, Fail is refused.
        processor.Retry();
        Assert.True(processor.CurrentStage.IsQueued);
        var second = processor.StartStage(StageA);
        Assert.NotEqual(first, second);
        Assert.Throws<InvalidOperationException>(() => processor.Fail());

        // The processor may fail only after its open job is cancelled, and a failed processor
        // accepts no further stages.
        processor.CancelStage(StageA, second);
        processor.Fail();
        Assert.Equal(Status.Failed, processor.Status);
        Assert.Throws<InvalidOperationException>(() => processor.QueueStage(StageB));
    }

    [Fact]
    public void A_skipped_stage_marks_its_job_skipped()
    {
        var processor = running();
        processor.QueueStage(StageA);
        var job = processor.StartStage(StageA);
        processor.SkipStage(StageA, job, StageB);

        Assert.Equal(StageStatus.Skipped, processor.CurrentStage.Status);
        Assert.Equal(JobStatus.Skipped, processor.CurrentStage.CurrentJob.Status);
    }

    [Fact]
    public void Steps_out_of_sequence_are_refused()
    {
        var processor = running();
        // Starting a stage before any stage is queued is refused, and so is starting a stage other
        // than the one queued.
        Assert.Throws<InvalidOperationException>(() => processor.StartStage(StageA));
        processor.QueueStage(StageA);
        Assert.Throws<InvalidOperationException>(() => processor.StartStage(StageB));
        var job = processor.StartStage(StageA);

        Assert.Throws<InvalidOperationException>(() => processor.Complete());
        // Completing while a stage is still running is refused, and so is succeeding the stage
        // with a job id that StartStage did not return.
        Assert.Throws<InvalidOperationException>(() => processor.SucceedStage(StageA, Guid.NewGuid()));

        processor.SucceedStage(StageA, job, StageB);
        // Once StageA has named StageB as the next stage, queueing any other stage id is refused.
        Assert.Throws<InvalidOperationException>(() => processor.QueueStage(Guid.NewGuid()));
    }
}
