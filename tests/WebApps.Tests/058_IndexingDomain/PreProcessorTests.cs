/*
 * Drives the PreProcessor aggregate through its run. Start names the first stage, StartStage gives
 * out a job for the current stage, and FinishStage takes that job's result. A result's NextStage
 * makes that stage current. A result with no NextStage ends the run with a Succeeded event that
 * carries Indexed and ActionId from that last result. A Failed or Cancelled result stops the run
 * until Retry or Skip. Every step checks the current stage and the run status first.
 */
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using Events = PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// The pre-processor aggregate: stages run one job at a time in the order the results name; a
/// failed or cancelled run is retried or skipped.
/// </summary>
public class PreProcessorTests
{
    /// <summary>
    /// Two stage ids shared by all tests and never registered elsewhere: the aggregate only
    /// compares them.
    /// </summary>
    private static readonly Guid StageA = Guid.NewGuid(), StageB = Guid.NewGuid();

    /// <summary>
    /// Returns a running pre-processor with StageA current and the given job out, ready for a
    /// result.
    /// </summary>
    private static PreProcessor startedWithJob(Guid job)
    {
        var pre = PreProcessor.Create(Guid.NewGuid());
        pre.Start(StageA);
        pre.StartStage(StageA, job);
        return pre;
    }

    [Fact]
    public void Stages_run_in_the_order_their_results_name_and_the_last_one_succeeds_the_run()
    {
        var jobA = Guid.NewGuid();
        var pre = startedWithJob(jobA);
        Assert.Equal(StageA, pre.CurrentStage);
        Assert.Equal(StageStatus.Running, pre.GetStage(StageA).Status);

        // Success with NextStage B completes A and makes B current, and the run stays Running.
        pre.FinishStage(new PreProcessorJobResult { StageId = StageA, JobId = jobA, Status = JobResultStatus.Success, NextStage = StageB });
        Assert.Equal(StageStatus.Completed, pre.GetStage(StageA).Status);
        Assert.Equal((StageB, PreProcessorStatus.Running), (pre.CurrentStage, pre.Status));

        var jobB = Guid.NewGuid();
        pre.StartStage(StageB, jobB);
        var action = Guid.NewGuid();
        // A Skipped result with no NextStage ends the run as well. Succeeded copies Indexed and
        // ActionId from this final result.
        pre.FinishStage(new PreProcessorJobResult { StageId = StageB, JobId = jobB, Status = JobResultStatus.Skipped, Indexed = true, ActionId = action });

        Assert.Equal(PreProcessorStatus.Completed, pre.Status);
        var succeeded = Assert.IsType<Events.Succeeded>(pre.GetChanges().Last());
        Assert.Equal((true, (Guid?)action), (succeeded.Indexed, succeeded.ActionId));
    }

    [Fact]
    public void A_run_without_a_start_stage_succeeds_at_once()
    {
        var pre = PreProcessor.Create(Guid.NewGuid());
        // With no start stage there is nothing to run, so Start completes the run and raises
        // Succeeded at once.
        pre.Start(null);
        Assert.Equal(PreProcessorStatus.Completed, pre.Status);
        Assert.IsType<Events.Succeeded>(pre.GetChanges().Last());
    }

    [Fact]
    public void A_split_stage_waits_for_its_jobs_and_the_next_stage_becomes_current()
    {
        var job = Guid.NewGuid();
        var pre = startedWithJob(job);
        // With Split set, A is marked Split rather than Completed. B becomes current while the run
        // itself reports Completed.
        pre.FinishStage(new PreProcessorJobResult { StageId = StageA, JobId = job, Status = JobResultStatus.Success, Split = true, NextStage = StageB });

        Assert.Equal(StageStatus.Split, pre.GetStage(StageA).Status);
        Assert.Equal((StageB, PreProcessorStatus.Completed), (pre.CurrentStage, pre.Status));
    }

    [Fact]
    public void A_failed_stage_is_retried_as_the_current_stage_or_skipped()
    {
        var job = Guid.NewGuid();
        var pre = startedWithJob(job);
        // A failed job fails both its stage and the whole run.
        pre.FinishStage(new PreProcessorJobResult { StageId = StageA, JobId = job, Status = JobResultStatus.Failed });
        Assert.Equal((PreProcessorStatus.Failed, StageStatus.Failed), (pre.Status, pre.GetStage(StageA).Status));

        // Retry makes the failed stage current again and the run Running. A new job must be
        // started before a result is taken.
        pre.Retry();
        Assert.Equal((StageA, PreProcessorStatus.Running), (pre.CurrentStage, pre.Status));
        var retryJob = Guid.NewGuid();
        pre.StartStage(StageA, retryJob);
        // A Cancelled result cancels the run, and Skip then ends it as Skipped.
        pre.FinishStage(new PreProcessorJobResult { StageId = StageA, JobId = retryJob, Status = JobResultStatus.Cancelled });
        Assert.Equal(PreProcessorStatus.Cancelled, pre.Status);

        pre.Skip();
        Assert.Equal(PreProcessorStatus.Skipped, pre.Status);
    }

    [Fact]
    public void Results_and_starts_out_of_turn_are_refused()
    {
        var pre = PreProcessor.Create(Guid.NewGuid());
        pre.Start(StageA);
        // A second Start is refused, and StartStage is refused for a stage that is not current.
        Assert.Throws<InvalidOperationException>(() => pre.Start(StageA));
        Assert.Throws<InvalidOperationException>(() => pre.StartStage(StageB, Guid.NewGuid()));
        // No job is out yet, so no result is taken.
        Assert.Throws<InvalidOperationException>(() => pre.FinishStage(new PreProcessorJobResult { StageId = StageA, Status = JobResultStatus.Success }));
        // Retry and Skip are refused while the run is still Running.
        Assert.Throws<InvalidOperationException>(() => pre.Retry());
        Assert.Throws<InvalidOperationException>(() => pre.Skip());

        pre.StartStage(StageA, Guid.NewGuid());
        // With a job out for StageA, a result naming StageB is refused.
        Assert.Throws<InvalidOperationException>(() => pre.FinishStage(new PreProcessorJobResult { StageId = StageB, Status = JobResultStatus.Success }));
    }
}
