/*
 * Implements the handlers for desktop UI test steps. Each handler exposes a StepId and a
 * ContinueTest method that reads parameters from the TestStep, acts on the shared application
 * context or the UI, and reports a TestStatuses value. Steps that open or close windows run in two
 * passes: the first call marks the step InProgress and starts the UI action, and a later call,
 * made once testing resumes, marks it Completed. FenveTiaOrWindow wraps either a FenveTia or a WPF
 * Window and is what the test processor's FentaZo stack holds. Its event handlers push a window
 * once its content has rendered, resume testing, and pop the window when it closes. CloseForm,
 * ShowForm and the window events all act on the top of that stack, so the order of pushes and pops
 * decides which window a step touches.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using PriraTor.Core.Logging;
using PriraTor.Desktop.UI.WinForms;
using System.IO;
using System.Threading;
using PriraTor.Configuration.Models;
using PriraTor.Core.Routing.Output;
using System.Windows;
using System.Windows.Threading;
using PriraTor.Desktop.Logging;
using PriraTor.Core.Routing;
using PriraTor.Core.Routing.Rules;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Core.Logging.Adapters;
using PriraTor.Desktop.UI.Wpf.MainViewer;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Controls;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Core.Settings;
using PriraTor.IO;
using PriraTor.Core.Common;
using System.Linq;
using PriraTor.Core.Json.Deserializer;
using PriraTor.Desktop.Jobs.Deserialization;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;
using ImportFolderOptions = PriraTor.Desktop.Jobs.Input.ImportFolderOptions;

namespace PriraTor.Desktop.Testing
{
    /// <summary>
    /// Fails the step if the log statistics have counted any error by the time it runs; this step
    /// does not reset the count.
    /// </summary>
    class CheckNoErrors_TestStep : ITestStepHandler
    {
        public string StepId => "CheckNoErrors";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            // Sets the status on the step as well as returning it: an ErrorCount of 0 gives
            // Completed, and 1 or more gives Failed.
            test_step.Status = OILogController.Statistics.ErrorCount > 0 ? TestStatuses.Failed : TestStatuses.Completed;
            return Task.FromResult(test_step.Status);
        }
    }

    /// <summary>
    /// Checks the output file extension that DocumentOutputManagerBase works out for one rule of
    /// one route against an expected value passed as a parameter.
    /// </summary>
    class CheckRuleOutputFileExtension_TestStep : ITestStepHandler
    {
        public string StepId => "CheckRuleOutputFileExtension";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var routeName = test_step.Param("routeName", String.Empty);
            var ruleName = test_step.Param("ruleName", String.Empty);
            var originalFile = test_step.Param("originalFile", String.Empty);
            var workingFile = test_step.Param("workingFile", String.Empty);
            // forceOriginal has no usable default. An empty or non-boolean value makes bool.Parse
            // throw FormatException, so each test must pass 'true' or 'false' (case is ignored).
            var forceOriginal = bool.Parse(test_step.Param("forceOriginal", String.Empty));
            var expectedExtension = test_step.Param("extension", String.Empty);
            // The blank checks run before any configuration lookup, and each failure logs its
            // reason and fails the step.
            if (string.IsNullOrEmpty(routeName))
            {
                test_step.Logger.LogError("RouteName param cannot be blank");
                return Task.FromResult(TestStatuses.Failed);
            }

            if (string.IsNullOrEmpty(ruleName))
            {
                test_step.Logger.LogError("RuleName param cannot be blank");
                return Task.FromResult(TestStatuses.Failed);
            }

            var routeConfig = test_step.Container.AppContext.AppConfig.Routes[routeName];
            if (routeConfig == null)
            {
                test_step.Logger.LogError("Could not find Route: " + routeName);
                return Task.FromResult(TestStatuses.Failed);
            }

            // The rule is looked up only inside the named route, so a rule name that exists only
            // under another route still fails.
            var ruleConfig = routeConfig.RuleOrNullByName(ruleName);
            if (ruleConfig == null)
            {
                test_step.Logger.LogError("Could not find Rule: " + ruleName);
                return Task.FromResult(TestStatuses.Failed);
            }

            // The original file's extension wins when it is given. For example, originalFile
            // 'scan.TIF' with workingFile 'scan.pdf' gives '.TIF', and an empty originalFile gives
            // '.pdf'. Path.GetExtension keeps the leading dot.
            var originalExtension =
                !string.IsNullOrEmpty(originalFile) ? Path.GetExtension(originalFile) : Path.GetExtension(workingFile);

            test_step.Logger.LogInformation("Executing GetRuleOutputFileExtension");
            var result = DocumentOutputManagerBase.GetRuleOutputFileExtension(
                routeConfig, ruleConfig, forceOriginal, originalExtension);

            test_step.Logger.LogInformation($"Result is '{result}', expected '{expectedExtension}");
            // The comparison ignores case under the current culture, so a result of '.PDF' passes
            // against an expected '.pdf'.
            return Task.FromResult(string.Equals(result, expectedExtension, StringComparison.CurrentCultureIgnoreCase)
                ? TestStatuses.Completed
                : TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Closes the topmost window or form on the FentaZo stack after a delay, using a one-shot
    /// timer. This call returns at once, and the close runs later on a thread-pool thread.
    /// </summary>
    class CloseForm_TestStep : ITestStepHandler
    {
        public string StepId => "CloseForm";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            if (test_step.Status == TestStatuses.NotStarted)
            {
                // A missing or non-numeric delay falls back to 500 ms; a delay of 2000 waits two
                // seconds before closing.
                if (!int.TryParse(test_step.Param("delay", String.Empty), out var delay))
                    delay = 500;
                // The step runs in two passes. The first pass schedules the close and marks the
                // step InProgress. The next call, made once the test processor resumes, marks it
                // Completed. The form closed is whichever one is on top of the FentaZo stack
                // when this pass runs.
                var top_form = test_step.Processor.FentaZo.Peek();
                // The step is marked InProgress before either timer is created, so this pass
                // returns InProgress whichever branch runs.
                test_step.Status = TestStatuses.InProgress;
                // An entry holds either a FenveTia or a Window, so a null FenveTia means the entry
                // was built from a Window and the WPF branch is taken.
                if (top_form.FenveTia != null)
                {
                    var form = top_form.FenveTia;
                    System.Threading.Timer timer = null;
                    // A period of Timeout.Infinite makes the timer fire once, after delay
                    // milliseconds. The callback runs on a thread-pool thread, which is why Close
                    // goes through Invoke when InvokeRequired is true.
                    timer = new System.Threading.Timer((obj) =>
                    {
                        try
                        {
                            if (form.InvokeRequired)
                            {
                                form.Invoke(new Action(() =>
                                {
                                    form.Close();
                                }));
                            }
                            else
                            {
                                form.Close();
                            }
                        }
                        finally
                        {
                            // The finally block disposes the timer after the close attempt even if
                            // Close throws. The timer is reached through the closure, which is why
                            // the variable is declared before it is assigned.
                            timer?.Dispose();
                        }
                    }, null, delay, Timeout.Infinite);
                }
                else
                {
                    var window = top_form.Window;
                    System.Threading.Timer timer = null;
                    timer = new System.Threading.Timer((obj) =>
                    {
                        try
                        {
                            // For a WPF window the Dispatcher decides the thread: Close runs
                            // directly if this thread owns the window, and otherwise it is sent to
                            // the window's thread with a synchronous Dispatcher.Invoke.
                            if (window.Dispatcher.CheckAccess())
                            {
                                window.Close();
                            }
                            else
                            {
                                window.Dispatcher.Invoke(new Action(() => { window.Close(); }));
                            }
                        }
                        finally
                        {
                            timer?.Dispose();
                        }
                    }, null, delay, Timeout.Infinite);
                }
            }
            else if (test_step.Status == TestStatuses.InProgress)
            {
                // The second pass marks the step Completed without looking at the stack or the
                // window.
                test_step.Status = TestStatuses.Completed;
            }

            // Any status other than NotStarted or InProgress is returned unchanged.
            return Task.FromResult(test_step.Status);
        }
    }

    /// <summary>
    /// Copies one file into a directory after expanding path tokens at the start of the source
    /// ([DATA], [SAMPLES]) and of the destination ([INPUT], [ROUTEINPUT]).
    /// </summary>
    class CopyFile_TestStep : ITestStepHandler
    {
        private const string JOB_INPUT_DIR = "[INPUT]";
        private const string ROUTING_INPUT_DIR = "[ROUTEINPUT]";
        private const string DATA_DIR = "[DATA]";
        private const string SAMPLES_DIR = "[SAMPLES]";

        public string StepId => "CopyFile";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            // LoggerFactory here is the PriraTor.Core.Logging one, through the alias at the top of
            // the file; a new logger is requested on each call.
            var logger = LoggerFactory.Instance.CreateLogger("CopyFile_TestStep");
            var source = test_step.Param("source", String.Empty);
            var destination = test_step.Param("dest", String.Empty);
            // createmissingdest defaults to 'yes', and the match ignores case. Any other value,
            // such as 'no' or 'false', turns off creating a missing destination directory.
            var createMissingDest = string.Equals(test_step.Param("createmissingdest", "yes"),
                "yes", StringComparison.CurrentCultureIgnoreCase);

            // The / character causes problems if we're copying files on a Windows box
            source = source.Replace("/", "\\");
            destination = destination.Replace("/", "\\");
            // Only a token at the very start selects a folder, but Replace then swaps every
            // occurrence. For example, '[DATA]/in/a.pdf' becomes '[DATA]\in\a.pdf', and then the
            // common data folder followed by '\in\a.pdf'.
            if (source.StartsWith(DATA_DIR))
            {
                source = source.Replace(DATA_DIR, test_step.Container.AppContext.CommonDataFolder);
            }
            else if (source.StartsWith(SAMPLES_DIR))
            {
                source = source.Replace(SAMPLES_DIR,
                    ApplicationInstance.ApplicationFolders.SamplesFolder);
            }

            // Fully qualify, source will be based off the test case directory otherwise
            if (!Path.IsPathRooted(source))
            {
                // Directory.GetParent of ConfigPath is the folder holding the test configuration
                // file, so a source of 'files\a.pdf' resolves next to that file.
                source = Path.Combine(Directory.GetParent(test_step.Processor.ConfigPath).FullName, source);
            }

            // Destination tokens are expanded, but the destination is not rooted against the
            // config folder, so a relative destination stays relative to the process's working
            // directory.
            if (destination.StartsWith(JOB_INPUT_DIR))
            {
                destination = destination.Replace(JOB_INPUT_DIR, JobSourceFolder(test_step));
            }
            else if (destination.StartsWith(ROUTING_INPUT_DIR))
            {
                destination = destination.Replace(ROUTING_INPUT_DIR, RouteSourceFolder(test_step));
            }

            // Each failure path logs a warning and falls through to Failed; a missing source or
            // destination raises no exception here.
            if (File.Exists(source))
            {
                // Because of short-circuiting, DirectoryUtil.Create is tried only when the
                // directory is absent and creation is allowed. A result other than Success counts
                // as a missing destination.
                if (Directory.Exists(destination) ||
                    (createMissingDest && DirectoryUtil.Create(destination, logger) == FileSystemResult.Success))
                {
                    logger.LogInformation($"CopyFile: Copying from '{source}' to '{destination}'");
                    // The destination is always treated as a directory. The file keeps its own
                    // name inside it, and an existing file of that name is overwritten.
                    File.Copy(source, Path.Combine(destination, new FileInfo(source).Name), true);
                    return Task.FromResult(TestStatuses.Completed);
                }

                logger.LogWarning($"CopyFile: destination directory does not exist: '{destination}'");
            }
            else
            {
                logger.LogWarning($"CopyFile: source file does not exist: '{source}'");
            }

            return Task.FromResult(TestStatuses.Failed);
        }

        /// <summary>
        /// Resolves the current job's input folder: the job's DefInputDirectory goes through
        /// JobDefaultValues.ExpandInputDirectoryOrDefault, and then the job placeholder replacer is
        /// applied to the result.
        /// </summary>
        private static string JobSourceFolder(TestStep test_step)
        {
            var currentJob = SettingsUtil.CurrentJob(test_step.Container.AppContext);
            var replacer = JobUtil.JobPlaceholderReplacer(currentJob, test_step.Container.AppContext, test_step.Logger);
            var jobValues = new JobDefaultValues(test_step.Container.AppContext);
            var jobInputFolder =
                replacer.Replace(jobValues.ExpandInputDirectoryOrDefault(currentJob.DefInputDirectory));
            return jobInputFolder;
        }

        /// <summary>
        /// Resolves the current route's source path with that route's placeholder replacer. The
        /// route is the one named by CurrentRoutingName at the time of the call, so an earlier
        /// SetCurrentRoute step decides it.
        /// </summary>
        private static string RouteSourceFolder(TestStep test_step)
        {
            var currentRoute = test_step.Container.AppContext.AppConfig.Routes[
                test_step.Container.AppContext.AppConfig.CurrentRoutingName];
            var routePlaceholderReplacer =  new RoutePlaceholderReplacerFactory(
                test_step.Container.AppContext, test_step.Logger).Create(currentRoute);
            // A null result becomes an empty string; in that case a destination of
            // '[ROUTEINPUT]\x' becomes '\x'.
            var source = routePlaceholderReplacer.Replace(currentRoute.SourcePath?.Value) ?? string.Empty;
            return source;
        }
    }

    /// <summary>
    /// Opens a main-viewer feature through the MainPresenter in two passes: the first call starts
    /// it and marks the step InProgress, and the next call marks it Completed.
    /// </summary>
    class ExecuteViewerFeature_TestStep : ITestStepHandler
    {
        private readonly MainPresenter _mainPresenter;

        public ExecuteViewerFeature_TestStep(MainPresenter main_presenter)
        {
            _mainPresenter = main_presenter;
        }

        public string StepId => "ExecuteViewerFeature";

        public async Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            // Every status other than InProgress, not just NotStarted, takes the branch that
            // starts the feature.
            if (test_step.Status == TestStatuses.InProgress)
            {
                test_step.Status = TestStatuses.Completed;
            }
            else
            {
                var formName = test_step.Param("name", "UNDEFINED");
                // InProgress is set before the switch, so the step already reads as started while
                // an awaited presenter call runs. Only the missing-name and unknown-name cases
                // move it to Failed.
                test_step.Status = TestStatuses.InProgress;
                // Names match case-insensitively, so 'ShowAbout' and 'showabout' both reach
                // ShowAboutForm. Only the batch manager and job cases are awaited.
                switch (formName.ToUpperInvariant())
                {
                    case "SHOWABOUT":
                        _mainPresenter.ShowAboutForm();
                        break;
                    case "SHOWBATCHMANAGER":
                        await _mainPresenter.ShowBatchManagerForm();
                        break;
                    case "SHOWJOB":
                        await _mainPresenter.ShowJobForm();
                        break;
                    case "SHOWKFI":
                        _mainPresenter.ShowKfiForm();
                        break;
                    case "SHOWUPLOAD":
                        _mainPresenter.ShowUploadForm();
                        break;
                    case "SHOWROUTING":
                        _mainPresenter.ShowRoutingForm();
                        break;
                    case "SHOWBARCODEPRINTING":
                        _mainPresenter.ShowBarcodePrinterDialog();
                        break;
                    case "SHOWWORKSTATIONOPTIONS":
                        _mainPresenter.ShowWorkstationOptions();
                        break;
                    case "SHOWAUDITREPORTING":
                        _mainPresenter.ShowAuditReports();
                        break;
                    case "SHOWLOOKUPS":
                        _mainPresenter.ShowLookupsEditor();
                        break;
                    case "SHOWSPELLINGDICTIONARIES":
                        _mainPresenter.ShowDictionaryManagementForm();
                        break;
                    case "SHOWIMPORTSETTINGS":
                        // One presenter method serves both import and export, chosen by the flag:
                        // false for SHOWIMPORTSETTINGS, true for SHOWEXPORTSETTINGS.
                        _mainPresenter.ShowImportExportForm(false);
                        break;
                    case "SHOWEXPORTSETTINGS":
                        _mainPresenter.ShowImportExportForm(true);
                        break;
                    case "SHOWLICENSING":
                        _mainPresenter.ShowLicensingForm();
                        break;
                    // UNDEFINED is the default used when the name parameter is absent, so a name
                    // given literally as 'undefined' lands here as well.
                    case "UNDEFINED":
                        test_step.Logger.LogWarning(
                            $"Test Step '{test_step.StepType}' is missing s 'name' parameter");
                        test_step.Status = TestStatuses.Failed;
                        break;
                    default:
                        test_step.Logger.LogWarning(
                            $"Test Step '{test_step.StepType}' failed due to no handler defined for opening a form called '{formName}'");
                        test_step.Status = TestStatuses.Failed;
                        break;
                }
            }

            return test_step.Status;
        }
    }

    partial class ImportJob_TestStep : ITestStepHandler
    {
        public string StepId => "ImportJob";
    }

    /// <summary>
    /// Holds either a FenveTia or a WPF Window, never both, as an entry of the test processor's
    /// FentaZo stack. Each constructor sets one property and leaves the other null.
    /// </summary>
    class FenveTiaOrWindow
    {
        public FenveTiaOrWindow(FenveTia fenvetia)
        {
            FenveTia = fenvetia;
        }

        public FenveTiaOrWindow(Window window)
        {
            Window = window;
        }

        public FenveTia FenveTia { get; }
        public Window Window { get; }

        /// <summary>
        /// Hooks a WPF window into the test flow. The guard returns when there is no TestProcessor
        /// instance (the null-conditional gives null, which is not false) or when the processor is
        /// halted, so such windows are left unhooked.
        /// </summary>
        public static void AttachAnyTestingEvents(Window window)
        {
            if (TestProcessor.Instance?.Halted != false)
            {
                return;
            }

            // ContentRendered pushes the window and resumes testing, and Closing pops it. Both
            // handlers are static, so no instance of this class is kept for the window.
            window.ContentRendered += Window_ContentRendered;
            window.Closing += Window_Closing;
        }

        /// <summary>
        /// This handler is async void because it is an event handler. A window goes onto the
        /// FentaZo stack only after its content has rendered, and only then is testing resumed.
        /// This lets a later step act on a window that is fully shown.
        /// </summary>
        static async void Window_ContentRendered(object sender, EventArgs e)
        {
            if (sender is Window window)
            {
                // The push comes before ContinueTesting so that the resumed step finds this window
                // on top of the stack.
                TestProcessor.Instance.FentaZo.Push(new FenveTiaOrWindow(window));
                await TestProcessor.Instance.ContinueTesting().ConfigureAwait(false);
            }
        }

        static void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (sender is Window window)
                {
                    // The window is popped only when it is the top entry; a window closing from
                    // lower in the stack stays where it is. Any() keeps Peek from running on an
                    // empty stack.
                    if (TestProcessor.Instance?.FentaZo.Any() == true
                        && window == TestProcessor.Instance.FentaZo.Peek().Window)
                    {
                        TestProcessor.Instance.FentaZo.Pop();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so they do not escape into the window's
                // Closing event; this handler never sets e.Cancel.
                ControlLogger.Instance.LogError("{ex}", ex);
            }
        }
    }

    /// <summary>
    /// Runs a job action on the main view for a named job, making that job current first.
    /// </summary>
    class RunJob_TestStep : ITestStepHandler
    {
        private readonly AppPresenter _appPresenter;

        public RunJob_TestStep(AppPresenter app_presenter)
        {
            _appPresenter = app_presenter;
        }

        public string StepId => "RunJob";

        public async Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            // Without a name parameter the current job name is used, so the step runs whatever job
            // an earlier SetCurrentJob step selected.
            var jobName = test_step.Param("name", test_step.Container.AppContext.AppConfig.CurrentJobName);
            var action = test_step.Param("action", "UNDEFINED");
            // This sentinel check is exact, while the switch below ignores case, so 'folder' and
            // 'FOLDER' both work.
            if (action == "UNDEFINED")
            {
                test_step.Logger.LogWarning("RunJob_TestStep: required 'action' parameter not found");
                return TestStatuses.Failed;
            }

            var jobConfig = test_step.Container.AppContext.AppConfig.Jobs.ItemOrNullByName(jobName);
            if (jobConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current job to '{jobName}'");
                // CurrentJobName is written only when it differs, but the job's name references
                // are validated either way before the action. The step's status does not depend on
                // that validation call.
                if (test_step.Container.AppContext.AppConfig.CurrentJobName != jobName)
                {
                    test_step.Container.AppContext.AppConfig.CurrentJobName = jobName;
                }

                ConfigurationReferenceValidator.ValidateNameReferencesOnJob(test_step.Container.AppContext.AppConfig,
                    jobConfig, test_step.Logger);

                // The current job has already changed before the action is checked, so an
                // unsupported action still leaves the named job current when the step fails.
                switch (action.ToUpperInvariant())
                {
                    case "FOLDER":
                        // FOLDER is the only supported action. It asks the app presenter to import
                        // from a folder with this job's configuration, and the step completes once
                        // that call's task finishes.
                        await this._appPresenter.PerformJobActionOnMainView(new JobActionOptions
                        {
                            Action = JobUserActions.ImportFromFolder,
                            ImportFolder = new ImportFolderOptions
                            {
                                JobConfiguration = jobConfig
                            }
                        });
                        break;
                    default:
                        test_step.Logger.LogWarning(
                            $"Job action '{action}' is not a valid action for this test - job name is '{jobName}'");
                        return TestStatuses.Failed;
                }
                return TestStatuses.Completed;
            }
            else
            {
                test_step.Logger.LogWarning(
                    $"Can't set current job to '{jobName}' because it doesn't exist");
                return TestStatuses.Failed;
            }
        }
    }

    /// <summary>
    /// Makes a barcode print template current by name; unlike the other SetCurrent steps, it runs
    /// no reference validation.
    /// </summary>
    class SetCurrentBarcode_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentBarcode";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            // The name comes straight from the Params indexer, without the default that Param
            // supplies.
            var barcodeName = test_step.Params["name"];
            if (test_step.Container.AppContext.AppConfig.BarcodePrintTemplates.ContainsName(barcodeName))
            {
                test_step.Logger.LogInformation($"Setting current barcode to '{barcodeName}'");
                test_step.Container.AppContext.AppConfig.CurrentBarcodePrintTemplateName = barcodeName;
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current barcode to '{barcodeName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Makes a job current by name and then validates the job's name references against the
    /// configuration. An unknown name fails the step and leaves the current job unchanged.
    /// </summary>
    class SetCurrentJob_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentJob";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var jobName = test_step.Params["name"];
            var jobConfig = test_step.Container.AppContext.AppConfig.Jobs.ItemOrNullByName(jobName);
            if (jobConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current job to '{jobName}'");
                test_step.Container.AppContext.AppConfig.CurrentJobName = jobName;

                ConfigurationReferenceValidator.ValidateNameReferencesOnJob(test_step.Container.AppContext.AppConfig,
                    jobConfig, test_step.Logger);
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current job to '{jobName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Follows the SetCurrentJob sequence for a Kfi configuration: look it up by name, set
    /// CurrentKfiName, then validate its references.
    /// </summary>
    class SetCurrentKfi_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentKfi";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var kfiName = test_step.Params["name"];
            var kfiConfig = test_step.Container.AppContext.AppConfig.Kfis.ItemOrNullByName(kfiName);
            if (kfiConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current kfi to '{kfiName}'");
                test_step.Container.AppContext.AppConfig.CurrentKfiName = kfiName;
                ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(test_step.Container.AppContext.AppConfig,
                    kfiConfig, test_step.Logger);
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current kfi to '{kfiName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Follows the same lookup, set and validate sequence for a report; validation runs after the
    /// current name has changed.
    /// </summary>
    class SetCurrentReport_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentReport";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var reportName = test_step.Params["name"];
            var reportConfig = test_step.Container.AppContext.AppConfig.Reports.ItemOrNullByName(reportName);
            if (reportConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current report to '{reportName}'");
                test_step.Container.AppContext.AppConfig.CurrentReportName = reportName;
                ConfigurationReferenceValidator.ValidateNameReferencesOnReport(
                    test_step.Container.AppContext.AppConfig, reportConfig, test_step.Logger);
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current report to '{reportName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Sets CurrentRoutingName after checking that the route exists; CopyFile reads this name later
    /// to expand the [ROUTEINPUT] token.
    /// </summary>
    class SetCurrentRoute_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentRoute";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var routeName = test_step.Params["name"];
            var routeConfig = test_step.Container.AppContext.AppConfig.Routes.ItemOrNullByName(routeName);
            if (routeConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current route to '{routeName}'");
                test_step.Container.AppContext.AppConfig.CurrentRoutingName = routeName;
                ConfigurationReferenceValidator.ValidateNameReferencesOnRoute(
                    test_step.Container.AppContext.AppConfig, routeConfig, test_step.Logger);
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current route to '{routeName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }

    /// <summary>
    /// Follows the same sequence for an upload configuration; the returned status reflects only
    /// whether the name was found.
    /// </summary>
    class SetCurrentUpload_TestStep : ITestStepHandler
    {
        public string StepId => "SetCurrentUpload";

        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var uploadName = test_step.Params["name"];
            var uploadConfig = test_step.Container.AppContext.AppConfig.Uploads.ItemOrNullByName(uploadName);
            if (uploadConfig != null)
            {
                test_step.Logger.LogInformation($"Setting current upload to '{uploadName}'");
                test_step.Container.AppContext.AppConfig.CurrentUploadName = uploadName;
                ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(
                    test_step.Container.AppContext.AppConfig, uploadConfig, test_step.Logger);
                return Task.FromResult(TestStatuses.Completed);
            }

            test_step.Logger.LogWarning(
                $"Can't set current upload to '{uploadName}' because it doesn't exist");
            return Task.FromResult(TestStatuses.Failed);
        }
    }


    /// <summary>
    /// Acts on the window or form already on top of the FentaZo stack to open a sub-form, so it
    /// relies on the right window being on top when it runs.
    /// </summary>
    class ShowForm_TestStep : ITestStepHandler
    {
        public string StepId => "ShowForm";

        /// <summary>
        /// On the first call the step is marked InProgress, and it is completed on the following
        /// call, which a shown window makes while it is open (its ContentRendered resumes testing).
        /// Any outcome that leaves the status at InProgress after the switch is turned into Failed,
        /// and so is a missing name.
        /// </summary>
        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            if (test_step.Status == TestStatuses.InProgress)
            {
                test_step.Status = TestStatuses.Completed;
            }
            else if (test_step.Status == TestStatuses.NotStarted)
            {
                test_step.Status = TestStatuses.InProgress;
                var formName = test_step.Param("name", String.Empty);
                if (!string.IsNullOrEmpty(formName))
                {
                    // Form names are matched case-insensitively. Each case acts on the window or
                    // form currently on top of the FentaZo stack.
                    switch (formName.ToLowerInvariant())
                    {
                        // The as-cast gives null when the top entry is a Window or another form
                        // type; in that case nothing is shown and the step ends Failed.
                        case "kfifield":
                            (test_step.Processor.FentaZo.Peek().FenveTia as Kfi_Form)?.ShowKFIFieldForm();
                            break;
                        case "outputoptions":
                            {
                                // If the top entry isn't a JobEditorView, nothing is logged and
                                // the step falls through to Failed.
                                if (test_step.Processor.FentaZo.Peek().Window is JobEditorView job_editor_window)
                                {
                                    var job_editor_presenter = job_editor_window.DataContext as JobEditorPresenter;
                                    // The pattern '{ } output_options_command' matches only a
                                    // non-null command and binds it, so a null anywhere in the
                                    // presenter chain leads to the no-command warning.
                                    if (job_editor_presenter?.SelectedJobPresenter?.OutputViewModel
                                            ?.FiletypeOptionsCommand is { } output_options_command)
                                    {
                                        // CanExecute with a null parameter gates the call; when it
                                        // returns false, only a warning is written.
                                        if (output_options_command.CanExecute(null))
                                        {
                                            output_options_command.Execute(null);
                                        }
                                        else
                                        {
                                            test_step.Logger.LogWarning(
                                                $"Test Step '{test_step.StepType}' failed due to the Output Options command not being disabled");
                                        }
                                    }
                                    else
                                    {
                                        test_step.Logger.LogWarning(
                                            $"Test Step '{test_step.StepType}' failed due to no Output Options command being set");
                                    }
                                }
                            }
                            break;
                        default:
                            test_step.Logger.LogWarning(
                                $"Test Step '{test_step.StepType}' failed due to no handler defined for opening a form called '{formName}'");
                            break;
                    }

                    // Only a status that was changed away from InProgress while the switch ran
                    // escapes this; otherwise the first pass ends Failed.
                    if (test_step.Status == TestStatuses.InProgress)
                    {
                        test_step.Status = TestStatuses.Failed;
                    }
                }
                else
                {
                    test_step.Logger.LogWarning(
                        $"Test Step '{test_step.StepType}' is missing a '{"name"}' parameter");
                    test_step.Status = TestStatuses.Failed;
                }
            }

            return Task.FromResult(test_step.Status);
        }
    }
}
