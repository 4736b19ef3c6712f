/*
 * Checks when ItemProgress calls its change hooks and how it completes. RecordingProgress records
 * each hook call, with the current message or value, so the tests can compare the exact sequence.
 * The logger given to the progress collects the warning written when it is disposed before
 * completing.
 */
using Integrations.Tests.Common;
using PriraTor.Core.Abstractions.Progress;

namespace Integrations.Tests._197_PriraTor;

public class ItemProgressTests
{
    /// <summary>
    /// Each hook adds a tag to Events, and the message and value hooks add the current value too.
    /// </summary>
    private sealed class RecordingProgress(ListLogger logger) : ItemProgress(logger)
    {
        public List<string> Events { get; } = new();
        protected override void OnTitleChanged() => Events.Add("title");
        protected override void OnStatusMessageChanged() => Events.Add("message:" + StatusMessage);
        protected override void OnStatusMaxChanged() => Events.Add("max");
        protected override void OnStatusValueChanged() => Events.Add("value:" + StatusValue);
        protected override void OnProgressCompleted() => Events.Add("completed:" + StatusMessage);
    }

    [Fact]
    public void Hooks_fire_only_on_real_changes_and_value_before_message()
    {
        var progress = new RecordingProgress(new ListLogger());

        progress.Update("step 1", 10);
        // A repeated Update with the same message and value adds no events.
        progress.Update("step 1", 10);
        progress.Title = null!;
        progress.StatusMax = 100;

        // Setting Title to null and StatusMax to 100 raise no hooks here, and Update sets the
        // value before the message.
        Assert.Equal(["value:10", "message:step 1"], progress.Events);
    }

    [Fact]
    public void Complete_runs_once_and_dispose_forces_it_with_a_warning()
    {
        var logger = new ListLogger();
        var done = new RecordingProgress(logger);
        done.Complete("finished");
        // A second Complete adds no event, so the first message stays.
        done.Complete("again");
        // Disposing after Complete writes no warning.
        done.Dispose();
        Assert.Equal(["completed:finished"], done.Events);
        Assert.Empty(logger.Entries);

        var unfinished = new RecordingProgress(logger);
        unfinished.Dispose();
        Assert.True(unfinished.Completed);
        // Disposing a progress that was never completed completes it with the message "Completed"
        // and logs a single warning.
        Assert.Equal(["completed:Completed"], unfinished.Events);
        Assert.Single(logger.Entries);
    }
}
