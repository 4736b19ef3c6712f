/*
 * Runs one test case as a resumable sequence of steps. ContinueTest drives steps from StepIndex
 * onward and asks each one to continue. It returns early when a step reports InProgress, so a
 * later call picks up at that same step. Each step's log error and warning counts are snapshotted
 * before and after it runs, so a step that completed can still be turned into a failure. FromJSON
 * builds the case and its steps from one test's JSON object.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

using PriraTor.Core.Logging;

namespace PriraTor.Desktop.Testing;

/// <summary>
/// Represents a Test Case in-and-of-itself
/// </summary>
internal class TestCase
{
    private readonly ILogger _logger;
    public string Name { get; private set; }

    public TestProcessor Processor { get; private set; }

    /// <summary>
    /// Default when neither "halt" nor "continue" appears in the JSON.
    /// TestProcessor.ContinueTesting reads it to decide whether a failed case stops all further
    /// testing.
    /// </summary>
    public bool HaltOnFailure { get; set; } = true;

    public List<TestStep> TestSteps { get; private set; } = new();

    public TestCase(
        string name,
        TestProcessor processor,
        ILogger logger)
    {
        Name = name;
        Processor = processor;
        _logger = logger;
    }

    /// <summary>
    /// Tracks which step we're at. This is where testing will resume when <see cref="ContinueTest" /> is next called.
    /// </summary>
    public int StepIndex { get; private set; } = 0;

    /// <summary>
    /// The <see cref="TestStep" /> that will be run next
    /// </summary>
    public TestStep CurrentStep => TestSteps[StepIndex];

    /// <summary>
    /// The test's <see cref="TestStatuses" />
    /// </summary>
    public TestStatuses Status { get; private set; }

    /// <summary>
    /// Set by the processor once this case reaches a final status, so later ContinueTesting calls
    /// move past it.
    /// </summary>
    internal bool Finished { get; set; }

    /// <summary>
    /// Continues the test
    /// </summary>
    /// <returns></returns>
    public async Task<TestStatuses> ContinueTest()
    {
        // Past the last step the case is complete and the loop below never runs. A case with no
        // steps lands here at once, since 0 >= 0.
        if (StepIndex >= TestSteps.Count)
            Status = TestStatuses.Completed;

        // Loops only while the status is NotStarted or InProgress. A case already Completed or
        // Failed returns its status without touching any step.
        while (TestProcessor.NeedsProcessingStatus(Status))
        {
            if (Status == TestStatuses.NotStarted)
                Status = TestStatuses.InProgress;

            TestStep step = CurrentStep;
            int step_index = StepIndex;

            // Timing and the before snapshot are taken only on a step's first visit, so resuming
            // an in-progress step keeps its original start.
            if (step.Status == TestStatuses.NotStarted)
            {
                _logger.LogInformation($"    Starting Step {step_index + 1} '{step.StepType}'");
                step.EventStatisticsBefore = OILogController.Statistics.Clone();
                step.StartTiming();
            }

            if (!step.Finished)
            {
                // A handler exception does not reach here, because the step itself turns it into
                // Failed.
                await step.ContinueTest();

                if (!step.Finished)
                {
                    // Timing stops and the after snapshot is taken only once the step leaves
                    // InProgress, so the counts span every resumed call of that step.
                    if (step.Status != TestStatuses.InProgress)
                    {
                        step.StopTiming();
                        step.EventStatisticsAfter = OILogController.Statistics.Clone();

                        // For steps that complete successfully, we might fail them
                        // if they emit errors or warnings.
                        if (step.Status == TestStatuses.Completed)
                        {
                            // Errors are checked before warnings, so a step that raised both is
                            // reported for its errors. Example: 2 errors before and 5 after fails
                            // the step with "3 errors".
                            if (step.FailOnError
                                && (step.EventStatisticsBefore.ErrorCount != step.EventStatisticsAfter.ErrorCount))
                            {
                                step.Status = TestStatuses.Failed;
                                _logger.LogWarning($"    Failing step {step_index + 1} '{step.StepType}' as it generated {step.EventStatisticsAfter.ErrorCount - step.EventStatisticsBefore.ErrorCount} errors");
                            }
                            else if (step.FailOnWarning
                                && (step.EventStatisticsBefore.WarningCount != step.EventStatisticsAfter.WarningCount))
                            {
                                step.Status = TestStatuses.Failed;
                                _logger.LogWarning($"    Failing step {step_index + 1} '{step.StepType}' as it generated {step.EventStatisticsAfter.WarningCount - step.EventStatisticsBefore.WarningCount} warnings");
                            }
                        }
                    }

                    if (step.Status == TestStatuses.Completed)
                    {
                        _logger.LogInformation($"    Step {step_index + 1} '{step.StepType}' Succeeded in {step.ElapsedMilliseconds()} msec");
                    }
                    else if ((step.Status == TestStatuses.Failed)
                             && !step.HaltOnFailure)
                    {
                        _logger.LogWarning($"    Step {step_index + 1} '{step.StepType}' Failed after {step.ElapsedMilliseconds()} msec - continuing with next step");
                    }

                    // A halting failure ends the case as Failed. A non-halting failure falls
                    // through and advances like a success, so the case can still end Completed.
                    if ((step.Status == TestStatuses.Failed)
                        && step.HaltOnFailure)
                    {
                        _logger.LogWarning($"    Step {step_index + 1} '{step.StepType}' Failed after {step.ElapsedMilliseconds()} msec - halting testing of case '{step.TestCase.Name}'");
                        Status = TestStatuses.Failed;
                    }
                    else
                    {
                        // Returns without marking the step finished, so the next call re-enters
                        // this same step and resumes it.
                        if (step.Status == TestStatuses.InProgress)
                        {
                            _logger.LogInformation($"    Step {step_index + 1} in-progress: '{step.StepType}'");
                            return Status;
                        }
                        else if (step_index >= (TestSteps.Count - 1))
                        {
                            Status = TestStatuses.Completed;
                        }
                        else
                        {
                            StepIndex++;
                        }
                    }

                    // Set after any final outcome, so if this step is visited again the branches
                    // below only move past it.
                    step.Finished = true;
                }
            }
            else if (step_index >= (TestSteps.Count - 1))
            {
                // Reached only for a step that was already finished: the case completes if it was
                // the last step, otherwise the index moves on.
                Status = TestStatuses.Completed;
            }
            else
            {
                StepIndex++;
            }
        }

        return Status;
    }

    internal static TestCase FromJSON(TestProcessor processor, JToken testcase_json, ILogger logger)
    {
        // A missing name becomes an empty string.
        TestCase result = new((string)testcase_json["name"] ?? string.Empty, processor, logger);

        // Support both 'halt' or 'continue' as supported values
        string halt = (string)testcase_json["halt"] ?? string.Empty;
        // A non-empty "halt" wins over "continue". Only the text "true" (any case) counts, so
        // "halt":"yes" means keep going, while "continue":"false" gives HaltOnFailure true.
        if (!string.IsNullOrEmpty(halt))
        {
            result.HaltOnFailure = string.Equals(halt, "true", StringComparison.InvariantCultureIgnoreCase);
        }
        else
        {
            string @continue = (string)testcase_json["continue"] ?? string.Empty;
            if (!string.IsNullOrEmpty(@continue))
                result.HaltOnFailure = !string.Equals(@continue, "true", StringComparison.InvariantCultureIgnoreCase);
        }

        // A missing "steps" array yields a case with no steps, which ContinueTest reports as
        // Completed at once.
        if (testcase_json["steps"] is not null)
        {
            foreach (JToken step_json in testcase_json["steps"]!)
            {
                // Each step is parsed with this case as its owner, and that link is how the step
                // reaches the processor and its handlers.
                TestStep step = TestStep.FromJSON(result, step_json, logger);
                result.TestSteps.Add(step);
            }
        }

        return result;
    }
}
