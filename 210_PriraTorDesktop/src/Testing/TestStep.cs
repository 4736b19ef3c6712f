/*
 * Holds one step of a test case: its type, the flags and parameters read from JSON, its timing and
 * its log-statistics snapshots. FromJSON builds a step and asks the processor to register a
 * handler for its type. ContinueTest later looks that handler up through TestCase and Processor
 * and lets it advance the step. Any exception from the lookup or from the handler turns the step
 * into Failed.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

using PriraTor.Core.Logging;

namespace PriraTor.Desktop.Testing;

internal class TestStep
{
    private DateTime _startTime;
    private DateTime _stopTime;

    public ILogger Logger { get; }

    /// <summary>
    /// Defaults used when the JSON omits these flags: a failing step halts its case, and a new log
    /// error fails a step that otherwise completed.
    /// </summary>
    public bool HaltOnFailure { get; set; } = true;
    public bool FailOnError { get; set; } = true;

    private string _stepType = "UNDEFINED";

    public TestStep(ILogger logger)
    {
        Logger = logger;
    }

    /// <summary>
    /// A unique value. This must be unique, as the <see cref="TestStep" /> MUST have a corresponding
    /// registered <see cref="ITestStepHandler"/>
    /// </summary>
    public string StepType
    {
        // Reading the type before it has been set throws, so a step built outside FromJSON must
        // set StepType first.
        get
        {
            if (_stepType == "UNDEFINED")
            {
                throw new NotImplementedException("You need to set the step type in your TestStep implementation");
            }

            return _stepType;
        }
        protected set { _stepType = value; }
    }

    /// <summary>
    /// The Status of the TestStep
    /// </summary>
    public TestStatuses Status { get; set; } = TestStatuses.NotStarted;

    /// <summary>
    /// The <see cref="ITestStepHandler" /> to use to process this step
    /// </summary>
    public ITestStepHandler StepHandler => Processor.GetHandler(StepType);

    /// <summary>
    /// The Container we're in
    /// </summary>
    public ITestContainer Container => Processor.Container;

    public TestCase TestCase { get; private set; } = null!;

    public bool FailOnWarning { get; set; } = false;

    /// <summary>
    /// Set by TestCase once the step has reached a final outcome.
    /// </summary>
    internal bool Finished { get; set; }

    public EventStatistics EventStatisticsBefore { get; set; } = null!;
    public EventStatistics EventStatisticsAfter { get; set; } = null!;

    public Dictionary<string, string> Params { get; set; } = null!;

    /// <summary>
    /// Requires Params to be set, which FromJSON does. A missing key yields the caller's default,
    /// and keys match case-sensitively.
    /// </summary>
    public string Param(string key, string default_value)
    {
        if (!Params.Keys.Contains(key))
            return default_value;

        return Params[key];
    }

    public TestProcessor Processor => TestCase.Processor;

    /// <summary>
    /// Continues the test step
    /// </summary>
    /// <returns></returns>
    public async Task<TestStatuses> ContinueTest()
    {
        try
        {
            // An unregistered type makes the handler lookup throw KeyNotFoundException, which is
            // caught below and fails the step.
            Status = await StepHandler.ContinueTest(this);
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);
            Status = TestStatuses.Failed;
        }

        return Status;

    }

    public void StartTiming()
    {
        _startTime = DateTime.Now;
    }

    public void StopTiming()
    {
        _stopTime = DateTime.Now;
    }

    /// <summary>
    /// Only meaningful after both StartTiming and StopTiming have run. The difference is truncated
    /// to whole milliseconds.
    /// </summary>
    public int ElapsedMilliseconds()
    {
        return (int)((_stopTime - _startTime).TotalMilliseconds);
    }

    public static TestStep FromJSON(TestCase test_case, JToken step_json, ILogger logger)
    {
        string step_type = (string)step_json["type"] ?? string.Empty;
        if (step_type is null)
            throw new KeyNotFoundException("The test step 'type' was not found");

        TestStep result = new(logger);
        result.StepType = step_type;
        result.TestCase = test_case;

        // Registration happens at parse time. If it fails, an error is logged but the step is
        // still created, and it then fails when run.
        test_case.Processor.RegisterHandlerUse(step_type);

        var parameters = new Dictionary<string, string>(step_json.Children().Count() - 1, StringComparer.CurrentCulture);
        foreach (var child in step_json.Children())
        {
            JProperty property = (JProperty)child;

            // Names are lower-cased before matching, so "Halt" and "FailOnError" are recognised.
            // If both "halt" and "continue" appear, the later property wins.
            switch (property.Name.ToLowerInvariant())
            {
                case "halt":
                    result.HaltOnFailure = string.Equals((string)property.Value, "true", StringComparison.InvariantCultureIgnoreCase);
                    break;
                case "continue":
                    result.HaltOnFailure = !(string.Equals((string)property.Value, "true", StringComparison.InvariantCultureIgnoreCase));
                    break;
                case "failonerror":
                    result.FailOnError = string.Equals((string)property.Value, "true", StringComparison.InvariantCultureIgnoreCase);
                    break;
                // All three spellings set the same warning flag.
                case "failonwarnsevere":
                case "failonwarnnormal":
                case "failonwarning":
                    result.FailOnWarning = string.Equals((string)property.Value, "true", StringComparison.InvariantCultureIgnoreCase);
                    break;
                case "type":
                    // We've already worked that
                    break;
                // Any other property becomes a parameter under its original name, and a null value
                // is stored as an empty string.
                default:
                    parameters.Add(property.Name, (string)property.Value ?? string.Empty);
                    break;
            }
        }

        result.Params = parameters;

        return result;
    }
}
