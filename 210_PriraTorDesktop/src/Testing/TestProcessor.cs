using System.Net.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using FluentResults;

using PriraTor.Documents.Abstractions;
using PriraTor.Pages.View;
using PriraTor.Core.Logging;

namespace PriraTor.Desktop.Testing;

internal class TestProcessor
{
    private readonly ILogger _logger;

    /// <summary>
    /// The shared <see cref="TestProcessor" /> instance
    /// </summary>
    public static TestProcessor Instance { get; private set; } = null!;

    /// <summary>
    /// Only the first call creates the instance; later calls, even with a different logger, are
    /// ignored.
    /// </summary>
    public static void Initialise(ILogger logger)
    {
        if (Instance is null)
        {
            Instance = new(logger);
        }
    }

    public static void Close()
    {
        // Only clears the container; the instance, its handlers and its loaded cases stay in
        // place.
        Instance?.Unload();
    }

    /// <summary>
    /// Holds the <see cref="ITestStepHandler" /> registered for each step type.
    /// </summary>
    private readonly Dictionary<string, ITestStepHandler> _stepHandlers =
            new(StringComparer.InvariantCultureIgnoreCase);

    private string _configText = string.Empty;

    public string ConfigPath { get; private set; } = string.Empty;

    /// <summary>
    /// We use a stack here, since the windows are second class citizens (they are just facades
    /// over actual forms).
    /// </summary>
    internal Stack<FenveTiaOrWindow> FentaZo { get; } = new();

    internal List<TestCase> TestCases { get; private set; } = new();

    public TestProcessor(
            ILogger logger)
    {
        _logger = logger;
    }

    internal ITestContainer Container { get; private set; }

    /// <summary>
    /// Tracks which Test Case we're at. Testing will resume at this index when they next <see cref="ContinueTesting" />
    /// </summary>
    internal int CaseIndex { get; private set; } = 0;

    /// <summary>
    /// The <see cref="TestCase" /> that will be run when testing resumes.
    /// </summary>
    public TestCase CurrentCase => TestCases[CaseIndex];

    internal bool Halted { get; private set; } = false;

    public async Task<bool> Load(string config_path, ITestContainer container)
    {
        ConfigPath = config_path;

        Container = container;

        Result<string> config_result = await ReadConfig(ConfigPath);

        if (config_result.IsSuccess)
        {
            _configText = config_result.Value;
            // Cases are replaced only when the read succeeds; a failed load keeps any earlier
            // cases.
            TestCases = ParseJSONConfig(_configText);
            CaseIndex = 0;
            Halted = false;
        }

        return config_result.IsSuccess;
    }

    private async Task<Result<string>> ReadConfig(string config_path)
    {
        // Are we downloading it?
        if (config_path[..4].ToLowerInvariant() == "http")
        {
            try
            {
                using HttpClient client = new();
                _logger.LogInformation("Downloading TestMode config from " + config_path);
                return await client.GetStringAsync(config_path);
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to download TestMode config");
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        // Are we loading from a file
        if (File.Exists(config_path))
        {
            try
            {
                _logger.LogInformation("Loading TestMode config file '{path:l}'", config_path);
                return await File.ReadAllTextAsync(config_path);
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to read TestMode config file '{path:l}'", config_path);
                _logger.LogError("{ex}", ex);

                return new ExceptionalError(ex);
            }
        }

        _logger.LogError("Could not find TestMode file '" + config_path + "'");
        return Result.Fail("Could not find TestMode file '" + config_path + "'");
    }

    /// <summary>
    /// Parses the JSON config into a <see cref="List{TestCase}"/>
    /// </summary>
    /// <param name="config_json"></param>
    /// <returns></returns>
    private List<TestCase> ParseJSONConfig(string config_json)
    {
        List<TestCase> result = new();

        JObject configJson = JObject.Parse(config_json);

        if (configJson["tests"] is not null)
        {
            foreach (JToken test in configJson["tests"]!)
            {
                // Parsing each case also registers or loads the handler for each of its steps.
                result.Add(TestCase.FromJSON(this, test, _logger));
            }
        }

        _logger.LogInformation("Parsed {count} tests", result.Count);

        return result;
    }

    /// <summary>
    /// Adds the <see cref="ITestStepHandler" /> handler to the TestProcessor.
    /// The inclusion of the handler causes the Test Step to marked as "active", in that it will use
    /// the handler to do its actions.
    /// </summary>
    /// <param name="step_handler"></param>
    public TestProcessor AddHandler(ITestStepHandler step_handler)
    {
        // Dictionary.Add throws on a duplicate step id, including ids that differ only by case.
        _stepHandlers.Add(step_handler.StepId, step_handler);
        return this;
    }

    public TestProcessor AddHandlers(IEnumerable<ITestStepHandler> step_handlers)
    {
        foreach (var handler in step_handlers)
            _stepHandlers.Add(handler.StepId, handler);

        return this;
    }


    public bool ContainsHandler(string step_id)
    {
        return _stepHandlers.ContainsKey(step_id);
    }

    public ITestStepHandler GetHandler(string step_id)
    {
        return _stepHandlers[step_id];
    }

    public void RemoveHandler(string step_id)
    {
        _stepHandlers.Remove(step_id);
    }

    /// <summary>
    /// Returns true if a handler exists or can be created by convention from the class named
    /// "PriraTor.Desktop.Testing.&lt;step_id&gt;_TestStep".
    /// </summary>
    internal bool RegisterHandlerUse(string step_id)
    {
        if (_stepHandlers.ContainsKey(step_id))
        {
            return true;
        }

        // First we try and load our own handler, since its probably easy enough
        var type_name = "PriraTor.Desktop.Testing." + step_id + "_TestStep";

        try
        {
            // Activator.CreateInstance with a null assembly name looks in the calling assembly,
            // and the cast throws if the type is not an ITestStepHandler. Only a missing type is
            // caught here; other failures propagate.
            var test_step = (ITestStepHandler)Activator.CreateInstance(null, type_name)!.Unwrap();
            _stepHandlers.Add(step_id, test_step);
            return true;
        }
        catch (TypeLoadException)
        {
            _logger.LogError($"Test step '{step_id}' does not have a valid handler registered and class '{type_name}' does not exist");
            return false;
        }
    }

    /// <summary>
    /// Continues testing. Returns the status of testing.
    /// </summary>
    /// <returns></returns>
    public async Task<TestStatuses> ContinueTesting()
    {
        // Once a halting case has failed, every later call fails at once without running anything.
        if (Halted)
            return TestStatuses.Failed;

        TestStatuses status = TestStatuses.Completed;

        // With no cases the loop is skipped and the result is Completed.
        bool continue_testing = CaseIndex < TestCases.Count;
        while(continue_testing)
        {
            TestCase test_case = CurrentCase;
            int case_index = CaseIndex;

            if (test_case.Status == TestStatuses.NotStarted)
            {
                _logger.LogInformation($"Running test {case_index + 1}: '{CurrentCase.Name}'");
            }

            if (!test_case.Finished)
            {
                status = await test_case.ContinueTest();

                if (Halted) return TestStatuses.Failed;

                // A case that ContinueTest leaves unfinished is finished here once its status is
                // final, so the next call skips it.
                if (!test_case.Finished)
                {
                    if (!NeedsProcessingStatus(test_case.Status))
                    {
                        test_case.Finished = true;

                        // Are we finished yet?
                        switch (test_case.Status)
                        {
                            case TestStatuses.Completed:
                                _logger.LogInformation($"Test {case_index + 1}: '{test_case.Name}' Succeeded");
                                break;
                            case TestStatuses.Failed:
                                _logger.LogInformation($"Test {case_index + 1}: '{test_case.Name}' Failed");

                                // A failing case that does not halt is logged and testing moves on
                                // to the next case.
                                if (test_case.HaltOnFailure)
                                {
                                    Halted = true;
                                    return TestStatuses.Failed;
                                }

                                break;
                        }
                    }

                    // Modify our loop variable so testing is halted when the test is "InProgress"
                    continue_testing = (status != TestStatuses.InProgress) && (CaseIndex < TestCases.Count - 1);
                }

                if (continue_testing)
                {
                    CaseIndex++;
                }
            }
            else
            {
                if (Halted) return TestStatuses.Failed;

                // If we have been ContinueTesting()'d AFTER encountering an error, we just resume from there.
                continue_testing = CaseIndex < TestCases.Count - 1;
                if (continue_testing)
                {
                    CaseIndex++;
                }
                else
                {
                    // Holy cow -- we are finished and didn't realise It.
                    return TestStatuses.Completed;
                }
            }
        }

        // Every status except InProgress is reported as Completed here, even when a non-halting
        // case failed.
        if (status != TestStatuses.InProgress)
        {
            _logger.LogInformation("Testing Finished");
            status = TestStatuses.Completed;
        }

        return status;
    }

    public void Unload()
    {
        Container = null!;
    }

    /// <summary>
    /// True while a case or step still has work left to do.
    /// </summary>
    internal static bool NeedsProcessingStatus(TestStatuses status)
        => (status == TestStatuses.NotStarted) || (status == TestStatuses.InProgress);
}
