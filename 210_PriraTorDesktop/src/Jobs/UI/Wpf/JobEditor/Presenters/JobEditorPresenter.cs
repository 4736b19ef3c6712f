/*
 * Runs the job editor window. It lists the configured jobs, keeps one JobEditorTypePresenter for
 * the selected job, and wires view-model commands for new, copy, rename, delete, save, show/hide
 * and close. Choosing a job in the view model calls LoadJobSettings, which makes that job current
 * and builds a new type presenter; the edit commands then re-check whether they are enabled. Every
 * change to the job list first goes through SaveJobSettingsAndEnsureFoldersAreValid, which checks
 * the LITE job limit, writes the pending job into the configuration, saves it to disk and
 * validates the job's folders. Closing fills Result with the chosen action and page-range options.
 * Long operations run through ExecuteAsync, which sets the busy state, shows a spinner and owns a
 * cancellation source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Mappings.ObjectSchema;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.Testing.Extensions;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Documents;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using AppContext = PriraTor.Core.Common.AppContext;
using MessageBox = System.Windows.Forms.MessageBox;
using Size = System.Drawing.Size;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal class JobEditorPresenter : PresenterWindowBaseDeprecated<JobEditorViewModel>, IJobEditorPresenter, INotifyPropertyChanged, IUserWaitableTaskExecutor
    {
        /// <summary>
        /// Lowest window height while job details, the tab area, are shown; ResizeWindow never sets
        /// a smaller height in that state.
        /// </summary>
        private const int MIN_EXPANDED_HEIGHT = 650;
        /// <summary>
        /// Minimum height used when details are collapsed and the window sizes itself to its
        /// content.
        /// </summary>
        private const int MIN_COLLAPSED_HEIGHT = 100;
        /// <summary>
        /// Job count a LITE license allows. WarnIfOverLiteLicenseJobLimit trips only when the count
        /// is strictly greater, so 14 jobs pass and 15 fail.
        /// </summary>
        private const int LITE_MAX_JOBS = 14;

        /// <summary>
        /// Format string filled by WarnIfOverLiteLicenseJobLimit, with the application name as {0}
        /// and LITE_MAX_JOBS as {1}.
        /// </summary>
        private const string LITE_JOB_LIMIT_WARNING = "This {0} workstation is running on a LITE license and has more than the maximum allowed number of jobs. Running jobs has been disabled." +
                                                      "\r\n\r\nTo fix this problem, please delete jobs until there are {1} or less, or re-license the workstation.";

        private const string LITE_JOB_LIMIT_CAPTION = "Job limit exceeded";

        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        private readonly JobFormParams _setupParams;
        private readonly IMemoryServices _memoryServices;
        private readonly Func<IWin32Window> _ownerWindowProvider;
        /// <summary>
        /// Set while RefreshJobTypesList replaces ViewModel.Jobs, so a SelectedJob change raised
        /// during the refresh does not reload job settings halfway through.
        /// </summary>
        private bool _refreshingJobsList;
        /// <summary>
        /// Window size remembered when details are collapsed and restored when they are expanded
        /// again. It is first captured in View_Loaded.
        /// </summary>
        private Size _previousExpandedSize;
        /// <summary>
        /// Backing field of SelectedJobPresenter. It is null for a moment during LoadJobSettings,
        /// and stays null if loading returns early or throws before the presenter is built.
        /// </summary>
        private JobEditorTypePresenter _selectedJobPresenter;
        /// <summary>
        /// Non-null only while ExecuteAsync is running an operation; CancelCurrentTask uses it to
        /// request cancellation.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Resolves placeholders in the job's input directory, or in the default one. Callers can
        /// pass a replacer so both folders share one instance, as
        /// SaveJobSettingsAndEnsureFoldersAreValid does.
        /// </summary>
        private string CurrentInputFolder(JobConfiguration job, PlaceholderReplacer placeholder_replacer = null)
        {
            return (placeholder_replacer ?? JobUtil.JobPlaceholderReplacer(job, _appContext, _logger))
                .Replace(job.GetDefInputDirectoryOrDefault(_appContext));
        }

        /// <summary>
        /// Output-folder counterpart of CurrentInputFolder, taking the same optional shared
        /// replacer.
        /// </summary>
        private string CurrentOutputFolder(JobConfiguration job, PlaceholderReplacer placeholder_replacer = null)
        {
            return (placeholder_replacer ?? JobUtil.JobPlaceholderReplacer(job, _appContext, _logger))
                .Replace(job.GetDefOutputDirectoryOrDefault(_appContext));
        }

        /// <summary>
        /// Stays null until CloseWindow or View_Closing assigns it. View_Closing treats null as a
        /// close through the title bar rather than through one of the editor's own commands.
        /// </summary>
        public JobFormResult Result { get; set; }

        /// <summary>
        /// Builds the view model, picks the first job and loads its settings before any command is
        /// created, because the command predicates read SelectedJobPresenter and
        /// ViewModel.SelectedJob.
        /// </summary>
        public JobEditorPresenter(AppContext app_context, JobFormParams setup_params, IMemoryServices memory_services, ILogger logger)
        {
            _appContext = app_context;
            _setupParams = setup_params;
            _memoryServices = memory_services;
            _logger = logger;
            // Resolved only when called, since the view handle does not exist yet while the
            // constructor runs.
            _ownerWindowProvider = () => SimpleNativeWindow.FromHandleOrNull(GetViewHandle());
            ViewModel = new JobEditorViewModel();

            RefreshJobTypesList();

            // Ensure the requested job is selected at open, otherwise the current or default job.
            JobConfiguration job;
            // A requested job name overrides the current job name in the configuration.
            // SettingsUtil.CurrentJob then resolves it and its name references are validated.
            if (!string.IsNullOrEmpty(_setupParams.SelectJobName))
            {
                _appContext.AppConfig.CurrentJobName = _setupParams.SelectJobName;
                job = SettingsUtil.CurrentJob(_appContext);
                ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, job, _logger);
            }
            else
            {
                job = CurrentOrDefaultJob();
            }
            // Settings are loaded by a direct call just below, and AttachViewModelEvents runs
            // last, after this first selection and load.
            SelectJobByName(job.Name);

            // Load up the Settings UI with the selected job
            LoadJobSettings();

            // Setup commands
            ViewModel.NewCommand = new DelegateCommand(JobNew, CanEnableJobTypeEditCommands);
            // New and Copy depend only on CanEnableJobTypeEditCommands. Rename and Delete also
            // exclude the default job, and those two are passed through Register.
            ViewModel.CopyCommand = new DelegateCommand(JobCopy, CanEnableJobTypeEditCommands);
            ViewModel.RenameCommand = Register(new DelegateCommand(RenameJob, () => CanEnableJobTypeEditCommands() && !IsDefaultJobTypeSelected()));
            ViewModel.DeleteCommand = Register(new DelegateCommand(DeleteJob, () => CanEnableJobTypeEditCommands() && !IsDefaultJobTypeSelected()));
            ViewModel.CloseCommand = new DelegateCommand(() => CloseWindow(JobEditorActions.None));
            ViewModel.ShowHideCommand = new DelegateCommand(ShowHide);
            ViewModel.SaveCommand = new DelegateCommand(JobSave);
            // Cancel is enabled only while ViewModel.ShowWaitSpinner is true, which ExecuteAsync
            // keeps set for the whole operation.
            ViewModel.CancelTask = Register(new DelegateCommand(CancelCurrentTask, () => ViewModel.ShowWaitSpinner), nameof(ViewModel.ShowWaitSpinner));

            // The commands were created after the first load, so their enabled state is refreshed
            // once here.
            UpdateJobTypeEditCommands();

            AttachViewModelEvents();
        }

        /// <summary>
        /// Looks up the current job by name and falls back to the job named DEFAULT_ITEM. A null
        /// CurrentJobName becomes an empty name, so that first lookup simply misses.
        /// </summary>
        private JobConfiguration CurrentOrDefaultJob()
        {
            return _appContext.AppConfig.Jobs.ItemOrNullByName(_appContext.AppConfig.CurrentJobName ?? string.Empty)
                   ?? _appContext.AppConfig.Jobs.ItemOrNullByName(ApplicationConstants.DEFAULT_ITEM);
        }

        /// <summary>
        /// Hooks window events after the base wiring: logger key bindings, size capture on load,
        /// initial focus after rendering, and the unsaved-changes check on closing.
        /// </summary>
        protected override void AttachViewEvents()
        {
            base.AttachViewEvents();

            WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
            View.Loaded += View_Loaded;
            View.ContentRendered += View_ContentRendered;
            View.Closing += View_Closing;

            FenveTiaOrWindow.AttachAnyTestingEvents(View);
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Ensure this gets set after view has rendered so height has been calculated
            _previousExpandedSize = new Size(View.Width, View.Height);

            // Ensure window is resized to size of job details
            ResizeWindow();
        }

        private void View_ContentRendered(object sender, EventArgs e)
        {
            // Runs after content is rendered, so focus goes to a control that is already on
            // screen.
            SelectedJobPresenter.SetInitialFocus();
        }

        /// <summary>
        /// Runs on every close. When Result is already set, the close came through CloseWindow,
        /// which has already handled pending changes, so nothing more is done here.
        /// </summary>
        private void View_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Make sure the dialog was closed from the form rather than the x
            if (Result == null)
            {
                // If there are pending changes ask them if they want to save them
                if (!ConfirmCloseIfPendingChanges())
                {
                    // Cancelling the event keeps the window open after a Cancel answer or a failed
                    // save.
                    e.Cancel = true;
                    return;
                }

#pragma warning disable CS0618 // Type or member is obsolete for JobFormResult
                // A title-bar close that is allowed to proceed always reports no action.
                Result = new JobFormResult() { Action = JobEditorActions.None };
#pragma warning restore CS0618 // Type or member is obsolete for JobFormResult
            }
        }

        /// <summary>
        /// Rebuilds ViewModel.Jobs from the configuration in natural order, for example Job_1,
        /// Job_2, Job_10. The try/finally clears the refresh flag even if building the list throws.
        /// </summary>
        private void RefreshJobTypesList()
        {
            _refreshingJobsList = true;
            try
            {
                // Get a list of Jobs, sorted alphabetically.
                // To prevent the alphanumeric naming convention being 'Job_1, Job_10, Job_11... Job_19, Job_2, Job_20' etc.,
                // add the naturalOrder custom comparer.
                var jobsList = _appContext.AppConfig.Jobs
                    .Select(job => new JobTypeOptionViewModel()
                    {
                        Name = job.Name,
                        Uid = job.Meta.Uid
                    })
                    .OrderBy(job => job.Name, new NaturalComparer(StringComparison.CurrentCultureIgnoreCase, true))
                    .ToList();

                // JobNew, JobCopy and DeleteJob call SelectJobByName right after this to choose a
                // job in the new list.
                ViewModel.Jobs = jobsList;
            }
            finally
            {
                _refreshingJobsList = false;
            }
        }

        /// <summary>
        /// The edit commands need four things: the caller allows changing jobs, the full editor
        /// rather than the restricted scan-only one, expanded details, and a selected job. A null
        /// presenter or presenter view model gives false.
        /// </summary>
        private bool CanEnableJobTypeEditCommands()
        {
            return _setupParams.AllowChangingJobs && _setupParams.OnlyShowRestrictedScanTab == false &&
                   SelectedJobPresenter?.ViewModel?.ShowJobDetails == true &&
                   ViewModel.SelectedJob != null;
        }

        private bool IsDefaultJobTypeSelected()
        {
            // Compares the selected job's name with DEFAULT_ITEM, ignoring case; no selection
            // gives false.
            return string.Equals(ViewModel.SelectedJob?.Name, ApplicationConstants.DEFAULT_ITEM, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Property changed notifier.
        /// For job editor tabs. Occurs when the type (eg upload) Presenter changes after another job is selected.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when the instance really changes, so LoadJobSettings setting
        /// null and then a new presenter produces two notifications.
        /// </summary>
        public JobEditorTypePresenter SelectedJobPresenter
        {
            get { return this._selectedJobPresenter; }
            private set
            {
                if (value != this._selectedJobPresenter)
                {
                    this._selectedJobPresenter = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedJobPresenter)));
                }
            }
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                // Reloads settings for a newly chosen job, unless the change came from
                // RefreshJobTypesList.
                case nameof(ViewModel.SelectedJob):

                    // LoadJobSettings will eventually update this
                    if (_refreshingJobsList)
                    {
                        return;
                    }

                    LoadJobSettings();
                    UpdateJobTypeEditCommands();
                    break;

                case nameof(ViewModel.SelectedTab):

                    // When changing tabs to anything but email/Integration, hide the email &
                    // integration tab if visible. 
                    if (ViewModel.SelectedTab != JobEditorTabs.Email &&
                        ViewModel.SelectedTab != JobEditorTabs.Integration)
                    {
                        // Email and Integration are hidden whenever any other tab is chosen, so
                        // they show only while one of them is selected.
                        SelectedJobPresenter.EmailViewModel.TabVisible = false;
                        SelectedJobPresenter.IntegrationViewModel.TabVisible = false;
                    }


                    // Refresh the counter displayed on the Identifiers tab in the Indexing Dependencies Settings.
                    if (ViewModel.SelectedTab == JobEditorTabs.Identifiers)
                    {
                        // DONT await.
                        View.Dispatcher.InvokeAsync(SelectedJobPresenter.RefreshServerIdCounters);
                    }
                    break;
            }
        }

        /// <summary>
        /// Makes the four edit commands re-check their predicates. It runs after selection changes
        /// and after details are shown or hidden, since both feed CanEnableJobTypeEditCommands.
        /// </summary>
        private void UpdateJobTypeEditCommands()
        {
            // Update some commands appropriately
            ViewModel.NewCommand.RaiseCanExecuteChanged();
            ViewModel.CopyCommand.RaiseCanExecuteChanged();
            ViewModel.RenameCommand.RaiseCanExecuteChanged();
            ViewModel.DeleteCommand.RaiseCanExecuteChanged();
        }

        private void SelectJobByName(string name)
        {
            // The name match ignores case; an unknown name sets SelectedJob to null.
            ViewModel.SelectedJob = ViewModel.Jobs.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Makes the selected job current in the configuration, validates its references, builds a
        /// new type presenter and resizes the window for its details state. A job missing from the
        /// configuration, or an exception before the presenter is built, leaves
        /// SelectedJobPresenter null; exceptions are logged.
        /// </summary>
        private void LoadJobSettings()
        {
            // needed to correctly select the user control. Cannot be the same name.
            SelectedJobPresenter = null;

            try
            {
                _logger.LogInformation("Loading job '{Name}', Uid={Uid}", ViewModel.SelectedJob.Name, ViewModel.SelectedJob.Uid);

                // Get the selected job configuration
                var job = _appContext.AppConfig.Jobs.ItemOrNullByUid(ViewModel.SelectedJob.Uid);

                // This should never happen but just in case.
                if (job == null)
                {
                    LoggingNotification.LogWarningAndShowUser($"Could not find Job '{ViewModel.SelectedJob.Name}'",
                        ApplicationInstance.ApplicationInfo.ApplicationName);
                    return;
                }

                // Make sure selected job is current job
                _appContext.AppConfig.CurrentJobName = job.Name;
                
                // validate the references
                ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, job, _logger);

                // This presenter is passed twice, in both positions the constructor takes, because
                // it implements both IJobEditorPresenter and IUserWaitableTaskExecutor.
                SelectedJobPresenter =
                    new JobEditorTypePresenter(_appContext, job, this, _memoryServices, _logger, this);

                _logger.LogDebug("Settings loaded successfully");

                ResizeWindow();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Asks the type presenter to save its edits, validating folders only when asked. It then
        /// replaces the same-named job in the configuration with PendingJob and writes settings to
        /// disk. Returns false if the presenter refuses or anything throws; exceptions are logged
        /// and not rethrown.
        /// </summary>
        private bool JobSettingsSave(bool perform_folder_validation)
        {
            try
            {
                _logger.LogInformation("Saving Job '{Name}', Uid={Uid}", ViewModel.SelectedJob.Name, ViewModel.SelectedJob.Uid);

                if (!SelectedJobPresenter.Save(perform_folder_validation))
                {
                    return false;
                }

                _appContext.AppConfig.Jobs.ReplaceItemByName(ViewModel.SelectedJob.Name, SelectedJobPresenter.PendingJob);
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Creates a job only after the current job has saved and validated. It can then create a
        /// KFI and an upload with the same name and link them to the job. Nothing is written to
        /// disk here; selecting the new job loads it through OnViewModelPropertyChanged.
        /// </summary>
        private void JobNew()
        {
            if (SaveJobSettingsAndEnsureFoldersAreValid() &&
                JobAdd(_appContext, string.Empty, out var new_job))
            {
                // Pre-fill the upload fields
                if (_appContext.AppConfig.PromptToCreateKfiAndUpload &&
                    _appContext.License.LicensedForKfi &&
                    MessageBox.Show(
                            "Do you also want to create and connect a new KFI called '" + new_job.Name + "'?",
                            "Create matching KFI?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                        DialogResult.Yes)
                {
                    // An existing KFI with this name is left alone and not linked, and the upload
                    // prompt is then skipped as well.
                    if (!_appContext.AppConfig.Kfis.ContainsName(new_job.Name))
                    {
                        var new_kfi = new KfiConfiguration();
                        new_kfi.Name = new_job.Name;
                        new_kfi.Meta = Configuration.Models.PrimaryMetaSettings.Now();
                        _appContext.AppConfig.Kfis.Add(new_kfi);

                        // The same reference is stored on the job and used as the new upload's
                        // SourceKfi.
                        var new_kfi_ref = new_kfi.ToNamedReference();
                        new_job.Kfi = new_kfi_ref;
                        
                        // select the kfi
                        new_job.IntegrationType = "KFI";

                        // UPLOAD
                        if (_appContext.License.LicensedForUpload &&
                            MessageBox.Show(
                                    "Do you also want to create and connect a new UPLOAD called '" + new_job.Name +
                                    "'?", "Create matching Upload?", MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) ==
                                DialogResult.Yes)
                        {
                            if (!_appContext.AppConfig.Uploads.ContainsName(new_job.Name))
                            {
                                var new_upload = new UploadConfiguration();
                                new_upload.Name = new_job.Name;
                                new_upload.Meta = Configuration.Models.PrimaryMetaSettings.Now();
                                _appContext.AppConfig.Uploads.Add(new_upload);

                                // The upload is looked up again by name right after Add; both
                                // values point it at the KFI just created.
                                _appContext.AppConfig.Uploads[new_job.Name].SourceKfi = new_kfi_ref;
                                _appContext.AppConfig.Uploads[new_job.Name].KfiFileIndex = 0;

                                new_job.Upload = new NamedObjectReference<UploadConfiguration>()
                                {
                                    Name = new_upload.Name,
                                    Uid = new_upload.Meta.Uid
                                };
                            }
                            else
                            {
                                MessageBox.Show("The upload named '" + new_job.Name + "' already exists, leaving as-is.",
                                    "Upload already exists", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("The KFI named '" + new_job.Name + "' already exists, leaving as-is.",
                            "KFI already exists", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // Cleared for every new job, including jobs that got no KFI or upload.
                new_job.PreviousADFPagesToScan = string.Empty;

                // Don't save settings yet in case they want to cancel form        
                _logger.LogInformation("Selecting new job {Name}", new_job.Name);
                // The list is rebuilt after the job was added, so SelectJobByName can find the new
                // name.
                RefreshJobTypesList();
                SelectJobByName(new_job.Name);
            }
        }

        /// <summary>
        /// Adds the new job to the config (but doesn't save changes)
        /// Note: This only creates a new job, does not copy job settings across
        /// </summary>
        private bool JobAdd(AppContext app_context, string copy_from_name, out JobConfiguration new_job)
        {
            new_job = null;

            string new_job_name = string.Empty;

            // Prompts with copy_from_name as the starting value and rejects names already in the
            // job list. JobNew, the only caller, passes an empty string, so new jobs always take
            // the blank-job branch.
            if (SettingsItemNameUIUtil.PromptForNewName("Enter a name for the new job", "Enter new job name",
                "The job name '{0}' is already in use. Please try another name.",
                copy_from_name, ref new_job_name,
                app_context.AppConfig.Jobs.Names, false))
            {
                _logger.LogDebug("New job name: " + new_job_name);

                // A confirmed but empty name is logged as a failure and returns false.
                if (!string.IsNullOrEmpty(new_job_name))
                {
                    if (!string.IsNullOrEmpty(copy_from_name))
                    {
                        var from_job = app_context.AppConfig.Jobs[copy_from_name];

                        // CloneAsNew copies the named job under the new name.
                        new_job = from_job.CloneAsNew(new_job_name);
                    }
                    else
                    {
                        new_job = new JobConfiguration();
                        new_job.Name = new_job_name;
                        // Gets a fresh Meta, whose Uid is what RefreshJobTypesList and
                        // LoadJobSettings use to identify the job.
                        new_job.Meta = Configuration.Models.PrimaryMetaSettings.Now();
                    }

                    app_context.AppConfig.Jobs.Add(new_job);

                    // Lets pre-populate some extensions if we are adding a new job
                    if (string.IsNullOrEmpty(copy_from_name) && !app_context.License.IsLite)
                    {
                        if (app_context.License.LicensedForEmailCapture)
                        {
                            var ext = new_job.FilesToImport;
                            ext += "|*.eml|*.msg";
                            new_job.FilesToImport = ext;
                        }

                        if (app_context.License.LicensedForOfficeCapture)
                        {
                            var ext = new_job.FilesToImport;
                            ext += "|*.doc|*.docx|*.ppt|*.pptx|*.xls|*.xlsx|*.odt|*.ods|*.odp";
                            new_job.FilesToImport = ext;
                        }
                    }

                    return true;
                }
                else
                {
                    _logger.LogWarning("Adding the new job '" + new_job_name + "' failed.");
                }
            }

            new_job = null;
            return false;
        }

        /// <summary>
        /// Saves and validates first, then marks the view busy and shows the copy dialog. On a
        /// confirmed copy it refreshes the list and selects the new job. IsBusy is cleared whether
        /// or not the dialog was confirmed.
        /// </summary>
        private void JobCopy()
        {
            _logger.LogDebug("Called JobCopy");

            // First make sure settings are valid, otherwise might show settings after invalid ones in confirmation screen 
            if (SaveJobSettingsAndEnsureFoldersAreValid())
            {
                var original_job = ViewModel.SelectedJob;
                ViewModel.IsBusy = true;

                // Copies PendingJob, the presenter's in-memory job, which was just saved.
                if (JobCopy(SelectedJobPresenter.PendingJob, _ownerWindowProvider(), out var new_job_name))
                {
                    _logger.LogInformation($"Copied job {original_job} to {new_job_name}.");

                    RefreshJobTypesList();
                    SelectJobByName(new_job_name);
                }

                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Gets confirmation and copies the job and returns the new name.
        /// </summary>
        private bool JobCopy(JobConfiguration job, IWin32Window owner_window, out string new_job_name)
        {
            // Use owner_window, not "this"      
            using (var dialog = new CopyJob_Dialog(_appContext, _logger))
            {
                var dr = dialog.ShowCopyJobDialog(job, owner_window, out new_job_name);
                return dr == DialogResult.OK;
            }
        }

        /// <summary>
        /// Saves and validates first, then refuses the default job by exact name. On success it
        /// pushes the new name to both the list entry and the type presenter's view model.
        /// </summary>
        private void RenameJob()
        {
            _logger.LogDebug("Called RenameJob");

            // First save to make sure we aren't screwing up settings
            if (SaveJobSettingsAndEnsureFoldersAreValid())
            {
                var original_job_name = SelectedJobPresenter.PendingJob.Name;
                string new_job_name = string.Empty;

                // Don't allow renaming of default entry
                if (original_job_name.Equals(ApplicationConstants.DEFAULT_ITEM))
                {
                    MessageBox.Show("You are not allowed to rename the default entry.", "Can't rename default entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ViewModel.IsBusy = true;

                if (JobRename(_appContext, SelectedJobPresenter.PendingJob, SelectedJobPresenter.ViewModel, original_job_name, ref new_job_name))
                {
                    // view model will have been updated by this point, update appropriately
                    ViewModel.SelectedJob.Name = new_job_name;
                    SelectedJobPresenter.ViewModel.Name = new_job_name;
                }

                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Renames the job and handles replacing the current PendingJob with the new one
        /// </summary>
        /// <param name="pending_job">PendingJob</param>
        /// <param name="view_model">Job view model</param>
        /// <param name="job_name">Current Job Name</param>
        /// <param name="new_job_name">new value for Current JobName</param>
        private bool JobRename(AppContext app_context, JobConfiguration pending_job, JobTypeViewModel view_model, string job_name,
            ref string new_job_name)
        {
            try
            {
                // Get the new name, allowing only empty match (ie no change) target name.
                if (SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this job", "Rename job as",
                    "The job name '{0}' is already in use. Please try another name.", job_name, ref new_job_name,
                    app_context.AppConfig.Jobs.Names, true))
                {
                    // Set the view model name
                    view_model.Name = new_job_name;

                    // Update the name of the pending job
                    app_context.AppConfig.Jobs.UpdateName(pending_job, new_job_name);

                    // Now rename the separator pages if required
                    if (!string.Equals(job_name, new_job_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The folder moves only when the names differ other than by case; renaming
                        // Job_a to Job_A keeps the same folder.
                        var old_save_dir = Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), job_name);

                        if (Directory.Exists(old_save_dir))
                        {
                            _logger.LogDebug("Renaming custom separator directory " + old_save_dir + ".");

                            var new_save_dir = Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), new_job_name);
                            Directory.Move(old_save_dir, new_save_dir);
                        }
                    }

                    // make sure the real configuration has the correct current job name which needs to be saved
                    app_context.AppConfig.CurrentJobName = pending_job.Name;

                    // Rename any config refs.
                    ConfigurationReferenceRenamer.RenameJobReferences(app_context.AppConfig, job_name, new_job_name, pending_job.Meta.Uid, _logger);

                    // Save config
                    SettingsUtil.SerialiseAndSaveAppSettings(app_context, _logger);

                    _logger.LogInformation("Replaced job " + job_name + " with " + new_job_name);

                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // Something went wrong or did not complete
            return false;
        }

        /// <summary>
        /// Remembers the selected job's position, deletes it after confirmation, and selects the
        /// job above it in the refreshed list. IsBusy brackets the whole step.
        /// </summary>
        private void DeleteJob()
        {
            _logger.LogDebug("Called DeleteJob");

            var job = ViewModel.SelectedJob;

            // Don't allow deleting of default job
            if (job.Equals(ApplicationConstants.DEFAULT_ITEM))
            {
                MessageBox.Show("You are not allowed to delete the default entry from the list.",
                    "Can't delete default entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            ViewModel.IsBusy = true;
            // Position in the list before the refresh. Deleting the job at index 3 selects index 2
            // afterwards; deleting index 0 selects the new first entry.
            var index = ViewModel.Jobs.ToList().IndexOf(ViewModel.SelectedJob);

            // Do the deleting
            if (JobDelete(_appContext, job.Name))
            {
                RefreshJobTypesList();

                // If removing a job other than default, select previous one, otherwise select first entry if can't get right index
                var selectIndex = Math.Max(0, index - 1);
                SelectJobByName(ViewModel.Jobs[selectIndex].Name);
            }

            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Deletes the job from the app settings (doesn't save changes)
        /// </summary>
        private bool JobDelete(AppContext app_context, string job_name)
        {
            try
            {
                if (MessageBox.Show("Are you sure you want to delete the job named '" + job_name + "'?",
                        "Really delete this job?", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    _logger.LogDebug("Deleting job '" + job_name + "'.");

                    // Delete the separator custom save directory if present
                    var save_dir = Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), job_name);

                    if (Directory.Exists(save_dir))
                    {
                        _logger.LogDebug("Deleting custom separator pages from " + save_dir + ".");
                        Directory.Delete(save_dir, true);
                    }

                    var job = app_context.AppConfig.Jobs[job_name];
                    app_context.AppConfig.Jobs.Remove(job);

                    _logger.LogInformation("Deleted job '" + job_name + "'.");
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // Something went wrong or did not complete
            return false;
        }

        /// <summary>
        /// Saves with folder validation and, on success, shows a fading confirmation owned by this
        /// window.
        /// </summary>
        private void JobSave()
        {
            _logger.LogDebug("Save button clicked.");

            if (JobSettingsSave(true))
            {
                FadingNotification.Show("Job '" + ViewModel.SelectedJob.Name + "' saved", SimpleNativeWindow.FromHandleOrNull(GetViewHandle()), (Form)null, _logger);
            }
        }

        /// <summary>
        /// Gate before new, copy and rename, also used by ValidateAndSaveJob. It fails when a LITE
        /// license is already over the job limit. Otherwise it saves without folder validation and
        /// then checks the raw and resolved input and output folders, passing in whether import
        /// processing or input polling is on.
        /// </summary>
        private bool SaveJobSettingsAndEnsureFoldersAreValid()
        {
            // If saver/validation a errors occurred or it was cancelled the change.
            if (!WarnIfOverLiteLicenseJobLimit(_appContext, show_warning: true) && 
                JobSettingsSave(false))
            {
                // Now make sure the folders are valid in case they've recently updated them
                var job = SelectedJobPresenter.PendingJob;
                var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);
                return ScanImportUtil.JobFoldersAreValid(_appContext,
                    job.GetDefInputDirectoryOrDefault(_appContext),
                    CurrentInputFolder(job, placeholder_replacer),
                    job.EnableImportFileProcessing || job.EnableInputQueuePolling,
                    job.GetDefOutputDirectoryOrDefault(_appContext),
                    CurrentOutputFolder(job, placeholder_replacer), _logger);
            }
            return false;
        }

        /// <summary>
        /// Returns true when nothing changed, when the user chose No, or when Yes saved
        /// successfully. Returns false for Cancel or a failed save.
        /// </summary>
        private bool ConfirmCloseIfPendingChanges()
        {
            // If there are pending changes ask them if they want to save them
            if (SelectedJobPresenter.SettingsHaveChanged())
            {
                switch (MessageBox.Show("Settings for the current job have changed. Save changes?",
                    "Save Changed Settings?", MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.Cancel:
                        _logger.LogDebug("Not closing Job Form");
                        return false;

                    case DialogResult.No:
                        _logger.LogDebug("Not saving setting changes");
                        break;

                    case DialogResult.Yes:
                        _logger.LogInformation("Saving changes to job");

                        if (!JobSettingsSave(true))
                        {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Only an action of None asks about unsaved changes. It builds page-range options from the
        /// starting page and document action, stores them in Result and closes the view.
        /// View_Closing then sees Result set and does not ask again.
        /// </summary>
        private bool CloseWindow(JobEditorActions editor_actions = JobEditorActions.None)
        {
            try
            {
                // Make sure they don't want to save settings before closing form because they forgot to push save
                // PagesToScan is returned so we don't have to reload all the job settings.
                if (editor_actions == JobEditorActions.None)
                {
                    if (!ConfirmCloseIfPendingChanges())
                    {
                        return false;
                    }
                }

                // Insert and Append set only the batch action besides FirstPageNumber. Other
                // DocumentActions values leave BatchPageAction unset.
                var action_options = new PageRangeActionOptions { FirstPageNumber = SelectedJobPresenter.ViewModel.StartingPage };

                switch (SelectedJobPresenter.ViewModel.DocumentAction)
                {
                    case DocumentActions.Insert:
                        action_options.BatchPageAction = Documents.BatchPageActions.Insert;
                        break;
                    case DocumentActions.Append:
                        action_options.BatchPageAction = Documents.BatchPageActions.Append;
                        break;
                    case DocumentActions.Replace:
                        action_options.BatchPageAction = Documents.BatchPageActions.Replace;
                        // The count is inclusive: starting page 3 to page 7 replaces 7 - 3 + 1 = 5
                        // pages.
                        action_options.ReplacePageCount = SelectedJobPresenter.ViewModel.ReplaceToPage - SelectedJobPresenter.ViewModel.StartingPage + 1;
                        break;
                }

#pragma warning disable CS0618 // Type or member is obsolete for JobFormResult
                Result = new JobFormResult
                {
                    Action = editor_actions,
                    PagesToScan = SelectedJobPresenter.ViewModel.PagesToScan,
                    PageRangeAction = action_options
                };
#pragma warning restore CS0618 // Type or member is obsolete for JobFormResult
                View.Close();

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        private void ShowHide()
        {
            // Resizing and the command refresh follow because both depend on ShowJobDetails.
            SelectedJobPresenter.ViewModel.ShowJobDetails = !SelectedJobPresenter.ViewModel.ShowJobDetails;
            ResizeWindow();

            // Update some commands appropriately
            UpdateJobTypeEditCommands();
        }

        /// <summary>
        /// Performs a window resize appropriate to whether the job details are being shown or not
        /// </summary>
        private void ResizeWindow()
        {
            // Does nothing unless the view is a JobEditorView. Expanding restores the remembered
            // size, at least 650 high and at least MinWidth wide, so a remembered height of 500
            // becomes 650. Collapsing first stores the current size and then lets WPF size the
            // window to its content.
            if (View is JobEditorView view)
            {
                if (SelectedJobPresenter.ViewModel.ShowJobDetails)
                {
                    // Tab control needs some space
                    view.TabRowDefinition.Height = new GridLength(1.0, GridUnitType.Star);
                    view.SizeToContent = SizeToContent.Manual;
                    view.MinHeight = MIN_EXPANDED_HEIGHT;
                    view.Height = Math.Max(_previousExpandedSize.Height, MIN_EXPANDED_HEIGHT);
                    view.Width = Math.Max(_previousExpandedSize.Width, View.MinWidth);
                }
                else
                {
                    // When hiding job details, grab the current size, including any set by the user
                    _previousExpandedSize = new Size(view.Width, view.Height);

                    // No need for space in tab control
                    view.TabRowDefinition.Height = new GridLength(0.0, GridUnitType.Auto);
                    view.MinHeight = MIN_COLLAPSED_HEIGHT;
                    view.SizeToContent = SizeToContent.WidthAndHeight;
                }
            }
        }

        /// <summary>
        /// Checks if LITE license and if number of jobs exceeds the limit. Optionally displays a warning if so.
        /// </summary>
        /// <param name="app_context">Application app_context and settings.</param>
        /// <param name="show_warning">Show the warning message.</param>
        private static bool WarnIfOverLiteLicenseJobLimit(AppContext app_context, bool show_warning = true)
        {
            // Returns true when over the limit so callers stop. The message is shown only when
            // show_warning is true.
            if (app_context.License.IsLite && app_context.AppConfig.Jobs.Count > LITE_MAX_JOBS)
            {
                if(show_warning)
                {
                    LoggingNotification.LogWarningAndShowUser(
                        string.Format(LITE_JOB_LIMIT_WARNING,
                            ApplicationInstance.ApplicationInfo.ApplicationName, LITE_MAX_JOBS),
                        LITE_JOB_LIMIT_CAPTION);
                }

                return true;
            }

            return false;
        }

        #region IJobEditorPresenter

        JobFormParams IJobEditorPresenter.SetupParams => _setupParams;

        /// <summary>
        /// A batch counts as loaded whenever BatchPageCount is above zero; CurrentBatch itself is
        /// not checked.
        /// </summary>
        bool IJobEditorPresenter.BatchIsLoaded => _setupParams.BatchPageCount > 0;
        
        Batch IJobEditorPresenter.CurrentBatch => _setupParams.CurrentBatch;

        void IJobEditorPresenter.GoToTab(JobEditorTabs tab)
        {
            ViewModel.SelectedTab = tab;
        }

        IWin32Window IJobEditorPresenter.GetWindowHandle()
        {
            // With no view there is no handle, so SimpleNativeWindow.UnsureOwner() is returned
            // instead.
            if (View != null)
            {
                var result = SimpleNativeWindow.FromHandleOrNull(GetViewHandle());
                return result;
            }

            return SimpleNativeWindow.UnsureOwner();
        }

        bool IJobEditorPresenter.ValidateAndSaveJob()
        {
            return SaveJobSettingsAndEnsureFoldersAreValid();
        }

        bool IJobEditorPresenter.CloseWindow(JobEditorActions editor_action)
        {
            return CloseWindow(editor_action);
        }

        #region IUserWaitableTaskExecutor

        /// <summary>
        /// Creates a new cancellation source on each call and shows the busy state and spinner
        /// while awaiting the operation. The inner finally runs first, so the spinner, and with it
        /// the Cancel command, turns off before the source is disposed and cleared.
        /// </summary>
        async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> operation)
        {
            _cancellationTokenSource = new CancellationTokenSource();

            try
            {
                ViewModel.IsBusy = true;
                ViewModel.ShowWaitSpinner = true;

                try
                {
                    return await operation(_cancellationTokenSource);
                }
                finally
                {
                    ViewModel.IsBusy = false;
                    ViewModel.ShowWaitSpinner = false;
                }
            }
            finally
            {
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Does nothing when no operation is running or cancellation was already requested.
        /// </summary>
        private void CancelCurrentTask()
        {
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        #endregion

        #endregion

        #region Settings Properties

        /// <summary>
        /// Inputs from whoever opens the editor: whether jobs may be changed, the restricted
        /// scan-only mode, batch details, and the job to select first.
        /// </summary>
        internal class JobFormParams
        {
            public bool AllowChangingJobs { get; set; }

            public BatchPageActions BatchPageAction { get; set; }

            public int BatchPageCount { get; set; }

            public AppContext AppContext { get; set; }

            public JobContext JobContext { get; set; }

            public Batch CurrentBatch { get; set; }

            public bool OnlyShowRestrictedScanTab { get; set; }

            public int ScanStartingPage { get; set; }

            public string SelectJobName { get; set; }
        }

        /// <summary>
        /// Handed back to the opener after the window closes: the action, pages to scan and
        /// page-range options. CloseWindow does not set ImportFileDetails.
        /// </summary>
        internal class JobFormResult
        {
            public JobEditorActions Action { get; set; }

            public int PagesToScan { get; set; }

            public ImportFileDetails ImportFileDetails { get; set; }

            public PageRangeActionOptions PageRangeAction { get; set; }
        }

        #endregion
    }
}
