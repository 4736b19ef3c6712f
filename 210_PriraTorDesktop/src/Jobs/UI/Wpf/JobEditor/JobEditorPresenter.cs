/*
 * Drives the job editor window: it fills a naturally sorted job list from the app configuration,
 * keeps one JobEditorTypePresenter for the selected job, and rebuilds it when the selection
 * changes outside a list refresh. New, copy and rename first save the pending edits and check the
 * job folders; they, and delete after confirmation, then change AppConfig.Jobs, refresh the list
 * and reselect a job by name, which reloads the editor. Closing, through CloseWindow or the
 * window's own close, ends with a JobFormResult carrying the chosen action and a page range built
 * from the editor's document action. Long operations run through ExecuteAsync, which shares one
 * cancellation source with the Cancel command.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Documents;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Jobs.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Documents;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using MessageBox = System.Windows.Forms.MessageBox;

/// <summary>
/// Presenter for the job editor view; it also serves the per-job presenter as its
/// IJobEditorPresenter and IUserWaitableTaskExecutor, since it passes itself twice to each
/// JobEditorTypePresenter it creates.
/// </summary>
internal class JobEditorPresenter : PresenterWindowBaseDeprecated<JobEditorViewModel>, IJobEditorPresenter, INotifyPropertyChanged, IUserWaitableTaskExecutor
{
    /// <summary>
    /// Lower height bounds for the two window layouts; ResizeWindow applies the same values as the
    /// literals 650 and 100.
    /// </summary>
    private const int MIN_EXPANDED_HEIGHT = 650;

    private const int MIN_COLLAPSED_HEIGHT = 100;

    private const string LITE_JOB_LIMIT_WARNING =
        $"This {{0}} workstation is running on a LITE license and has more than the maximum allowed number of jobs. Running jobs has been disabled.\r\n\r\nTo fix this problem, please delete jobs until there are {{1}} or less, or re-license the workstation.";

    private const string LITE_JOB_LIMIT_CAPTION = "Job limit exceeded";

    private readonly AppContext _appContext;

    private readonly JobDefaultValues _jobDefaultValues;

    private readonly ILogger _logger;

    private readonly JobFormParams _setupParams;

    private readonly IMemoryServices _memoryServices;

    /// <summary>
    /// Evaluated at call time so the owner wraps the view's handle as it is then, rather than at
    /// construction, before the view exists.
    /// </summary>
    private readonly Func<IWin32Window> _ownerWindowProvider;

    /// <summary>
    /// True only while RefreshJobTypesList replaces the job list, so that a SelectedJob change
    /// raised meanwhile does not load settings for a half-built list.
    /// </summary>
    private bool _refreshingJobsList;

    /// <summary>
    /// Window size remembered when the details are collapsed, so expanding again restores it; first
    /// taken when the view loads.
    /// </summary>
    private Size _previousExpandedSize;

    /// <summary>
    /// Null while LoadJobSettings is running and stays null if the selected job can no longer be
    /// found by Uid.
    /// </summary>
    private JobEditorTypePresenter _selectedJobPresenter;

    /// <summary>
    /// Non-null only while ExecuteAsync is awaiting an operation; CancelCurrentTask uses null to
    /// mean nothing is running.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    /// <summary>
    /// Resolves the job's input folder: the stored setting is first expanded to its default when
    /// unset, then placeholders are replaced. Passing a replacer lets a caller reuse one instead of
    /// building a new one per call.
    /// </summary>
    private string CurrentInputFolder(JobConfiguration job, PlaceholderReplacer placeholderReplacer = null)
    {
        PlaceholderReplacer placeholderReplacer2 = placeholderReplacer ?? JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);
        return placeholderReplacer2.Replace(_jobDefaultValues.ExpandInputDirectoryOrDefault(job.DefInputDirectory));
    }

    private string CurrentOutputFolder(JobConfiguration job, PlaceholderReplacer placeholderReplacer = null)
    {
        PlaceholderReplacer placeholderReplacer2 = placeholderReplacer ?? JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);
        return placeholderReplacer2.Replace(_jobDefaultValues.ExpandOutputDirectoryOrDefault(job.DefOutputDirectory));
    }

    /// <summary>
    /// Stays null until CloseWindow or View_Closing fills it; View_Closing treats null as a close
    /// that has not yet been confirmed.
    /// </summary>
    public JobFormResult Result { get; set; }

    public JobEditorPresenter(AppContext app_context, JobFormParams setup_params, IMemoryServices memory_services, ILogger logger)
    {
        _appContext = app_context;
        _jobDefaultValues = new JobDefaultValues(app_context);
        _setupParams = setup_params;
        _memoryServices = memory_services;
        _logger = logger;
        // Falls back to an empty owner when the view has no handle yet.
        _ownerWindowProvider = () => SimpleNativeWindow.FromHandleOrEmpty(GetViewHandle());

        ViewModel = new JobEditorViewModel();
        // Must run before SelectJobByName, which searches ViewModel.Jobs and throws if no entry
        // has the name.
        RefreshJobTypesList();
        JobConfiguration job;
        // An explicit job name becomes the current job; otherwise the stored current job is used,
        // or the default entry if that is not found.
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

        SelectJobByName(job.Name);
        // Called directly because the view-model handlers are attached only at the end of this
        // constructor.
        LoadJobSettings();
        ViewModel.NewCommand = new DelegateCommand(JobNew, CanEnableJobTypeEditCommands);
        ViewModel.CopyCommand = new DelegateCommand(JobCopy, CanEnableJobTypeEditCommands);
        // Rename and delete are further barred on the default entry, compared case-insensitively.
        ViewModel.RenameCommand = Register(new DelegateCommand(RenameJob, () => CanEnableJobTypeEditCommands() && !IsDefaultJobTypeSelected()));
        ViewModel.DeleteCommand = Register(new DelegateCommand(DeleteJob, () => CanEnableJobTypeEditCommands() && !IsDefaultJobTypeSelected()));
        ViewModel.CloseCommand = new DelegateCommand(delegate
        {
            CloseWindow();
        });
        ViewModel.ShowHideCommand = new DelegateCommand(ShowHide);
        ViewModel.SaveCommand = new DelegateCommand(JobSave);
        // Cancel is available only while the wait spinner shows; the property name is passed with
        // the command so its state can follow ShowWaitSpinner.
        ViewModel.CancelTask = Register(new DelegateCommand(CancelCurrentTask, () => ViewModel.ShowWaitSpinner), "ShowWaitSpinner");
        UpdateJobTypeEditCommands();
        AttachViewModelEvents();
    }

    private JobConfiguration CurrentOrDefaultJob()
    {
        // A null current name is looked up as an empty string and so falls through to the default
        // entry.
        return _appContext.AppConfig.Jobs.ItemOrNullByName(_appContext.AppConfig.CurrentJobName ?? string.Empty) ?? _appContext.AppConfig.Jobs.ItemOrNullByName(ApplicationConstants.DEFAULT_ITEM);
    }

    protected override void AttachViewEvents()
    {
        base.AttachViewEvents();
        WindowManagerDeprecated.AttachLoggerKeyBindings(base.View, _logger);
        base.View.Loaded += View_Loaded;
        base.View.ContentRendered += View_ContentRendered;
        base.View.Closing += View_Closing;
        FenveTiaOrWindow.AttachAnyTestingEvents(base.View);
    }

    private void View_Loaded(object sender, RoutedEventArgs e)
    {
        // Captures the initial window size before the first resize, so a collapsed start still has
        // a size to expand back to.
        _previousExpandedSize = new Size(base.View.Width, base.View.Height);
        ResizeWindow();
    }

    private void View_ContentRendered(object sender, EventArgs e)
    {
        SelectedJobPresenter.SetInitialFocus();
    }

    private void View_Closing(object sender, CancelEventArgs e)
    {
        // Result is already set when CloseWindow closed the view; only other closes reach the
        // pending-changes prompt here.
        if (Result == null)
        {
            if (!ConfirmCloseIfPendingChanges())
            {
                // Cancelling the close keeps the editor open when the user chose Cancel or a
                // requested save failed.
                e.Cancel = true;
                return;
            }

            Result = new JobFormResult
            {
                Action = JobEditorActions.None,
                PageRangeAction = new PageRangeActionOptions()
            };
        }
    }

    private void RefreshJobTypesList()
    {
        _refreshingJobsList = true;
        try
        {
            // Sorting is natural and case-insensitive, so for example "Job2" comes before "Job10".
            // Each entry carries the job's Uid, which LoadJobSettings uses to find the job even if
            // names differ in case.
            ViewModel.Jobs = _appContext.AppConfig.Jobs.Select((JobConfiguration job) => new JobTypeOptionViewModel
            {
                Name = job.Name,
                Uid = job.Meta.Uid
            }).OrderBy((JobTypeOptionViewModel job) => job.Name, new NaturalComparer(StringComparison.CurrentCultureIgnoreCase, true)).ToList();
        }
        finally
        {
            _refreshingJobsList = false;
        }
    }

    /// <summary>
    /// Editing commands need the caller to allow job changes, the restricted scan view to be off,
    /// and the selected job's details to be expanded; a missing presenter counts as not expanded.
    /// </summary>
    private bool CanEnableJobTypeEditCommands()
    {
        if (_setupParams.AllowChangingJobs)
        {
            return !_setupParams.OnlyShowRestrictedScanTab && SelectedJobPresenter?.ViewModel?.ShowJobDetails == true;
        }

        return false;
    }

    private bool IsDefaultJobTypeSelected()
    {
        return string.Equals(ViewModel.SelectedJob?.Name, ApplicationConstants.DEFAULT_ITEM, StringComparison.CurrentCultureIgnoreCase);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public JobEditorTypePresenter SelectedJobPresenter
    {
        get
        {
            return _selectedJobPresenter;
        }
        private set
        {
            if (value != _selectedJobPresenter)
            {
                _selectedJobPresenter = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedJobPresenter"));
            }
        }
    }

    /// <summary>
    /// Only SelectedJob and SelectedTab changes matter; other property names return straight away.
    /// </summary>
    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        if (!(e.PropertyName == "SelectedJob"))
        {
            if (!(e.PropertyName == "SelectedTab"))
            {
                return;
            }
        }
        else
        {
            if (_refreshingJobsList)
            {
                return;
            }

            // Loading replaces the job presenter, which changes whether the edit commands can run,
            // so their state is refreshed afterwards.
            LoadJobSettings();
            UpdateJobTypeEditCommands();
            return;
        }

        // Leaving the Email or Integration tab hides both tabs' content; moving between those two
        // leaves them as they are.
        if (ViewModel.SelectedTab != JobEditorTabs.Email && ViewModel.SelectedTab != JobEditorTabs.Integration)
        {
            SelectedJobPresenter.EmailViewModel.TabVisible = false;
            SelectedJobPresenter.IntegrationViewModel.TabVisible = false;
        }

        if (ViewModel.SelectedTab == JobEditorTabs.Identifiers)
        {
            // Queued on the dispatcher so the counters refresh after the tab switch has been
            // handled.
            base.View.Dispatcher.InvokeAsync(SelectedJobPresenter.RefreshServerIdCounters);
        }
    }

    private void UpdateJobTypeEditCommands()
    {
        ViewModel.NewCommand.RaiseCanExecuteChanged();
        ViewModel.CopyCommand.RaiseCanExecuteChanged();
        ViewModel.RenameCommand.RaiseCanExecuteChanged();
        ViewModel.DeleteCommand.RaiseCanExecuteChanged();
    }

    private void SelectJobByName(string name)
    {
        // Setting SelectedJob triggers LoadJobSettings through OnViewModelPropertyChanged unless a
        // list refresh is running. First throws when no entry matches, so callers pass names taken
        // from AppConfig.Jobs.
        ViewModel.SelectedJob = ViewModel.Jobs.First((JobTypeOptionViewModel i) => string.Equals(i.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    private void LoadJobSettings()
    {
        // Cleared first so that during loading, and after a failure, no presenter of the previous
        // job remains selected.
        SelectedJobPresenter = null;
        try
        {
            _logger.LogInformation("Loading job '" + ViewModel.SelectedJob.Name + "', Uid=" + ViewModel.SelectedJob.Uid);
            // Looked up by Uid rather than by name, so a list entry whose name text is stale still
            // finds its job.
            JobConfiguration job = _appContext.AppConfig.Jobs.ItemOrNullByUid(ViewModel.SelectedJob.Uid);
            if (job == null)
            {
                LoggingNotification.LogWarningAndShowUser("Could not find Job '" + ViewModel.SelectedJob.Name + "'", ApplicationInstance.ApplicationInfo.ApplicationName);
                return;
            }

            // The loaded job becomes the configuration's current job, which CurrentOrDefaultJob
            // reads next time.
            _appContext.AppConfig.CurrentJobName = job.Name;
            ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, job, _logger);
            SelectedJobPresenter = new JobEditorTypePresenter(_appContext, job, this, _memoryServices, _logger, this);
            _logger.LogDebug("Settings loaded successfully");
            // Resizing depends on the new presenter's ShowJobDetails, so it follows the
            // presenter's creation.
            ResizeWindow();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Saves through the job presenter, which can refuse, for example when validation fails. On
    /// success the pending job replaces the stored one of the selected name and all app settings
    /// are written; any exception is logged and reported as false.
    /// </summary>
    private bool JobSettingsSave(bool perform_folder_validation)
    {
        try
        {
            _logger.LogInformation("Saving Job '" + ViewModel.SelectedJob.Name + "', Uid=" + ViewModel.SelectedJob.Uid);
            if (!SelectedJobPresenter.Save(perform_folder_validation))
            {
                return false;
            }
            // Replaced by the selected list name, so a rename must already be reflected in that
            // name before saving.
            _appContext.AppConfig.Jobs.ReplaceItemByName(ViewModel.SelectedJob.Name, SelectedJobPresenter.PendingJob);
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    private void JobNew()
    {
        // Pending edits must save and the folders must be valid before a new job is added; a
        // cancelled name prompt also stops here.
        if (!SaveJobSettingsAndEnsureFoldersAreValid() || !JobAdd(_appContext, string.Empty, out var new_job))
        {
            return;
        }

        // The KFI and upload prompts are offered only when the configuration asks for them and the
        // licence allows; an upload is offered only after a new KFI has been created.
        if (_appContext.AppConfig.PromptToCreateKfiAndUpload && _appContext.License.LicensedForKfi && MessageBox.Show("Do you also want to create and connect a new KFI called '" + new_job.Name + "'?", "Create matching KFI?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            if (!_appContext.AppConfig.Kfis.ContainsName(new_job.Name))
            {
                KfiConfiguration new_kfi = new KfiConfiguration
                {
                    Name = new_job.Name,
                    Meta = PrimaryMetaSettings.Now()
                };
                _appContext.AppConfig.Kfis.Add(new_kfi);
                NamedObjectReference<KfiConfiguration> namedKfi = new_kfi.ToNamedReference();
                new_job.Kfi = namedKfi;
                new_job.IntegrationType = "KFI";
                if (_appContext.License.LicensedForUpload && MessageBox.Show("Do you also want to create and connect a new UPLOAD called '" + new_job.Name + "'?", "Create matching Upload?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!_appContext.AppConfig.Uploads.ContainsName(new_job.Name))
                    {
                        UploadConfiguration new_upload = new UploadConfiguration
                        {
                            Name = new_job.Name,
                            Meta = PrimaryMetaSettings.Now()
                        };
                        _appContext.AppConfig.Uploads.Add(new_upload);
                        // The upload is fetched again by the job's name to link it to the new KFI
                        // as its source, with file index 0.
                        _appContext.AppConfig.Uploads[new_job.Name].SourceKfi = namedKfi;
                        _appContext.AppConfig.Uploads[new_job.Name].KfiFileIndex = 0;
                        new_job.Upload = new NamedObjectReference<UploadConfiguration>
                        {
                            Name = new_upload.Name,
                            Uid = new_upload.Meta.Uid
                        };
                    }
                    else
                    {
                        MessageBox.Show("The upload named '" + new_job.Name + "' already exists, leaving as-is.", "Upload already exists", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            else
            {
                MessageBox.Show("The KFI named '" + new_job.Name + "' already exists, leaving as-is.", "KFI already exists", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        // Cleared on every new job, whether or not a KFI or upload was created.
        new_job.PreviousADFPagesToScan = string.Empty;
        _logger.LogInformation("Selecting new job " + new_job.Name);
        // Refreshing and then selecting by name makes the new job the loaded one.
        RefreshJobTypesList();
        SelectJobByName(new_job.Name);
    }

    /// <summary>
    /// Prompts for a unique name against the existing job names and adds the job to AppConfig.Jobs.
    /// With a source name it clones that job; otherwise it builds a fresh job. Returns false with a
    /// null job when the prompt is cancelled or yields an empty name.
    /// </summary>
    private bool JobAdd(AppContext app_context, string copy_from_name, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out JobConfiguration new_job)
    {
        new_job = null;
        string new_job_name = string.Empty;
        if (SettingsItemNameUIUtil.PromptForNewName("Enter a name for the new job", "Enter new job name", "The job name '{0}' is already in use. Please try another name.", copy_from_name, ref new_job_name, app_context.AppConfig.Jobs.Names))
        {
            _logger.LogDebug("New job name: " + new_job_name);
            if (!string.IsNullOrEmpty(new_job_name))
            {
                if (!string.IsNullOrEmpty(copy_from_name))
                {
                    JobConfiguration jobConfiguration = app_context.AppConfig.Jobs[copy_from_name];
                    new_job = jobConfiguration.CloneAsNew(new_job_name);
                }
                else
                {
                    new_job = new JobConfiguration
                    {
                        Name = new_job_name,
                        Meta = PrimaryMetaSettings.Now()
                    };
                }

                app_context.AppConfig.Jobs.Add(new_job);
                // Only fresh jobs on a non-LITE licence get the extra import patterns; copies keep
                // the source's list. Each licence appends its extensions with a leading "|"
                // separator.
                if (string.IsNullOrEmpty(copy_from_name) && !app_context.License.IsLite)
                {
                    if (app_context.License.LicensedForEmailCapture)
                    {
                        new_job.FilesToImport += "|*.eml|*.msg";
                    }

                    if (app_context.License.LicensedForOfficeCapture)
                    {
                        new_job.FilesToImport += "|*.doc|*.docx|*.ppt|*.pptx|*.xls|*.xlsx|*.odt|*.ods|*.odp";
                    }
                }

                return true;
            }

            _logger.LogWarning("Adding the new job '" + new_job_name + "' failed.");
        }

        new_job = null;
        return false;
    }

    private void JobCopy()
    {
        _logger.LogDebug("Called JobCopy");
        if (SaveJobSettingsAndEnsureFoldersAreValid())
        {
            JobTypeOptionViewModel selectedJob = ViewModel.SelectedJob;
            ViewModel.IsBusy = true;
            // The copy dialog works from the pending job, which the save just above has made
            // current.
            if (JobCopy(SelectedJobPresenter.PendingJob, _ownerWindowProvider(), out var new_job_name))
            {
                _logger.LogInformation($"Copied job {selectedJob} to {new_job_name}.");
                RefreshJobTypesList();
                SelectJobByName(new_job_name);
            }

            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// The dialog is disposed when this returns; only an OK result counts as a copy and supplies
    /// the new name.
    /// </summary>
    private bool JobCopy(JobConfiguration job, IWin32Window owner_window, out string new_job_name)
    {
        using CopyJob_Dialog copyJob_Dialog = new CopyJob_Dialog(_appContext, _logger);
        return copyJob_Dialog.ShowCopyJobDialog(job, owner_window, out new_job_name) == DialogResult.OK;
    }

    private void RenameJob()
    {
        _logger.LogDebug("Called RenameJob");
        if (!SaveJobSettingsAndEnsureFoldersAreValid())
        {
            return;
        }

        string jobName = SelectedJobPresenter.PendingJob.Name;
        string new_job_name = string.Empty;
        // Guards the default entry by exact, case-sensitive name, in addition to the command's own
        // case-insensitive check.
        if (jobName.Equals(ApplicationConstants.DEFAULT_ITEM))
        {
            MessageBox.Show("You are not allowed to rename the default entry.", "Can't rename default entry", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        ViewModel.IsBusy = true;
        if (JobRename(_appContext, SelectedJobPresenter.PendingJob, SelectedJobPresenter.ViewModel, jobName, ref new_job_name))
        {
            // Updates the list entry and the editor in place instead of refreshing the list, so
            // the selection and loaded presenter stay as they are.
            ViewModel.SelectedJob.Name = new_job_name;
            SelectedJobPresenter.ViewModel.Name = new_job_name;
        }

        ViewModel.IsBusy = false;
    }

    /// <summary>
    /// After a confirmed, different name is entered, the job is renamed in the collection, its
    /// separator pages folder moves with it, references elsewhere in the configuration are renamed
    /// by old name and Uid, and all settings are saved. Exceptions are logged and give false.
    /// </summary>
    private bool JobRename(AppContext app_context, JobConfiguration pending_job, JobTypeViewModel view_model, string job_name, ref string new_job_name)
    {
        try
        {
            if (SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this job", "Rename job as", "The job name '{0}' is already in use. Please try another name.", job_name, ref new_job_name, app_context.AppConfig.Jobs.Names, mustDiffer: true))
            {
                view_model.Name = new_job_name;
                app_context.AppConfig.Jobs.UpdateName(pending_job, new_job_name);
                // A change only in letter case keeps the folder, since the old and new paths
                // compare equal ignoring case.
                if (!string.Equals(job_name, new_job_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    string separatorPagesFolder = Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), job_name);
                    if (Directory.Exists(separatorPagesFolder))
                    {
                        _logger.LogDebug("Renaming custom separator directory " + separatorPagesFolder + ".");
                        Directory.Move(separatorPagesFolder, Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), new_job_name));
                    }
                }

                app_context.AppConfig.CurrentJobName = pending_job.Name;
                ConfigurationReferenceRenamer.RenameJobReferences(app_context.AppConfig, job_name, new_job_name, pending_job.Meta.Uid, _logger);
                SettingsUtil.SerialiseAndSaveAppSettings(app_context, _logger);
                _logger.LogInformation("Replaced job " + job_name + " with " + new_job_name);
                return true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    private void DeleteJob()
    {
        _logger.LogDebug("Called DeleteJob");
        JobTypeOptionViewModel selectedJob = ViewModel.SelectedJob;
        // Unlike new, copy and rename, deleting does not save pending edits first.
        if (selectedJob.Equals(ApplicationConstants.DEFAULT_ITEM))
        {
            MessageBox.Show("You are not allowed to delete the default entry from the list.", "Can't delete default entry", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        ViewModel.IsBusy = true;
        // The old position picks the neighbour to select afterwards: deleting index 3 selects the
        // new index 2, and deleting index 0 selects index 0.
        int oldIndex = ViewModel.Jobs.ToList().IndexOf(ViewModel.SelectedJob);
        if (JobDelete(_appContext, selectedJob.Name))
        {
            RefreshJobTypesList();
            int index = Math.Max(0, oldIndex - 1);
            SelectJobByName(ViewModel.Jobs[index].Name);
        }

        ViewModel.IsBusy = false;
    }

    private bool JobDelete(AppContext app_context, string job_name)
    {
        try
        {
            // The No button is the default, so pressing Enter does not delete.
            if (MessageBox.Show("Are you sure you want to delete the job named '" + job_name + "'?", "Really delete this job?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                _logger.LogDebug("Deleting job '" + job_name + "'.");
                // The job's separator pages folder is removed recursively before the job leaves
                // the configuration.
                string separatorPagesFolder = Path.Combine(Path.Combine(app_context.CommonDataFolder, "Separator_Pages"), job_name);
                if (Directory.Exists(separatorPagesFolder))
                {
                    _logger.LogDebug("Deleting custom separator pages from " + separatorPagesFolder + ".");
                    Directory.Delete(separatorPagesFolder, recursive: true);
                }

                JobConfiguration job = app_context.AppConfig.Jobs[job_name];
                app_context.AppConfig.Jobs.Remove(job);
                _logger.LogInformation("Deleted job '" + job_name + "'.");
                return true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    private void JobSave()
    {
        _logger.LogDebug("Save button clicked.");
        // Folder validation runs inside the job presenter's save here, unlike the editing
        // commands, which check folders separately afterwards.
        if (JobSettingsSave(perform_folder_validation: true))
        {
            FadingNotification.Show("Job '" + ViewModel.SelectedJob.Name + "' saved", SimpleNativeWindow.FromHandleOrNull(GetViewHandle()), null, _logger);
        }
    }

    /// <summary>
    /// Gate for commands that leave the current job: over the LITE job limit nothing is saved.
    /// Otherwise the pending job is saved without folder checks, then its input and output folders
    /// are expanded and validated, with a missing-folder action factory owned by the editor window.
    /// Only the first error is shown.
    /// </summary>
    private bool SaveJobSettingsAndEnsureFoldersAreValid()
    {
        if (WarnIfOverLiteLicenseJobLimit(_appContext))
        {
            return false;
        }

        if (JobSettingsSave(perform_folder_validation: false))
        {
            JobConfiguration pendingJob = SelectedJobPresenter.PendingJob;
            PlaceholderReplacer placeholder_replacer = JobUtil.JobPlaceholderReplacer(pendingJob, _appContext, _logger);
            MissingFolderActionFactory missingFolderActionFactory = new MissingFolderActionFactory(_appContext, this.GetOwnerWindow<JobEditorViewModel, Window>(), _logger);
            // Input folder checks apply only when the job imports files or polls an input queue.
            bool isInput = pendingJob.EnableImportFileProcessing || pendingJob.EnableInputQueuePolling;
            PathSettingConverterFactory pathSettingConverterFactory = new PathSettingConverterFactory(_appContext);
            string folderOrDefault = pathSettingConverterFactory.PathConverterForJobInputFolder().ExpandPathSettingOrDefault(pendingJob.DefInputDirectory);
            string folderOrDefault2 = pathSettingConverterFactory.PathConverterForJobOutputFolder().ExpandPathSettingOrDefault(pendingJob.DefOutputDirectory);
            Result result = ScanImportUtil.JobFoldersAreValid(_appContext, folderOrDefault, isInput, folderOrDefault2, missingFolderActionFactory, placeholder_replacer, _logger);
            if (result.IsSuccess)
            {
                return true;
            }

            System.Windows.Forms.MessageBox.Show(result.Errors.First().Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }

        return false;
    }

    /// <summary>
    /// Returns true when the caller may go on: no changes, No (changes dropped), or Yes with a
    /// successful save. Cancel, or a failed save, returns false.
    /// </summary>
    private bool ConfirmCloseIfPendingChanges()
    {
        if (SelectedJobPresenter.SettingsHaveChanged())
        {
            switch (MessageBox.Show("Settings for the current job have changed. Save changes?", "Save Changed Settings?", MessageBoxButtons.YesNoCancel))
            {
                case DialogResult.Cancel:
                    _logger.LogDebug("Not closing Job Form");
                    return false;
                case DialogResult.No:
                    _logger.LogDebug("Not saving setting changes");
                    break;
                case DialogResult.Yes:
                    _logger.LogInformation("Saving changes to job");
                    if (!JobSettingsSave(perform_folder_validation: true))
                    {
                        return false;
                    }

                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// With no action, pending changes are confirmed first; other actions skip the prompt. The
    /// result is set before closing so View_Closing sees it and does not prompt again. Returns
    /// false if the prompt was cancelled or an exception was logged.
    /// </summary>
    private bool CloseWindow(JobEditorActions editor_actions = JobEditorActions.None)
    {
        try
        {
            if (editor_actions == JobEditorActions.None && !ConfirmCloseIfPendingChanges())
            {
                return false;
            }

            PageRangeActionOptions pageRangeAction = new PageRangeActionOptions
            {
                FirstPageNumber = SelectedJobPresenter.ViewModel.StartingPage
            };
            switch (SelectedJobPresenter.ViewModel.DocumentAction)
            {
                case DocumentActions.Append:
                    pageRangeAction.BatchPageAction = BatchPageActions.Append;
                    break;
                case DocumentActions.Insert:
                    pageRangeAction.BatchPageAction = BatchPageActions.Insert;
                    break;
                case DocumentActions.Replace:
                    pageRangeAction.BatchPageAction = BatchPageActions.Replace;
                    // The replaced count includes both ends: pages 3 to 5 give 5 - 3 + 1 = 3.
                    pageRangeAction.ReplacePageCount = SelectedJobPresenter.ViewModel.ReplaceToPage - SelectedJobPresenter.ViewModel.StartingPage + 1;
                    break;
            }

            // Document actions other than the three above leave BatchPageAction at its default.
            Result = new JobFormResult
            {
                Action = editor_actions,
                PagesToScan = SelectedJobPresenter.ViewModel.PagesToScan,
                PageRangeAction = pageRangeAction
            };
            base.View.Close();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private void ShowHide()
    {
        // Toggling details changes both the layout and whether the edit commands can run, so both
        // are refreshed.
        SelectedJobPresenter.ViewModel.ShowJobDetails = !SelectedJobPresenter.ViewModel.ShowJobDetails;
        ResizeWindow();
        UpdateJobTypeEditCommands();
    }

    private void ResizeWindow()
    {
        // Expanded: the tab row fills the space and the window is sized by hand, no smaller than
        // 650 high or its minimum width. Collapsed: the current size is saved first, the tab row
        // shrinks to its content and the window sizes to content, at least 100 high.
        if (base.View is JobEditorView jobEditorView)
        {
            if (SelectedJobPresenter.ViewModel.ShowJobDetails)
            {
                jobEditorView.TabRowDefinition.Height = new GridLength(1.0, GridUnitType.Star);
                jobEditorView.SizeToContent = SizeToContent.Manual;
                jobEditorView.MinHeight = 650.0;
                jobEditorView.Height = Math.Max(_previousExpandedSize.Height, 650.0);
                jobEditorView.Width = Math.Max(_previousExpandedSize.Width, base.View.MinWidth);
            }
            else
            {
                _previousExpandedSize = new Size(jobEditorView.Width, jobEditorView.Height);
                jobEditorView.TabRowDefinition.Height = new GridLength(0.0, GridUnitType.Auto);
                jobEditorView.MinHeight = 100.0;
                jobEditorView.SizeToContent = SizeToContent.WidthAndHeight;
            }
        }
    }

    private static bool WarnIfOverLiteLicenseJobLimit(AppContext app_context, bool show_warning = true)
    {
        // The check is strictly greater than 14, so 14 jobs pass and 15 are blocked. The result is
        // true when blocked, whether or not the warning is shown.
        if (app_context.License.IsLite && app_context.AppConfig.Jobs.Count > 14)
        {
            if (show_warning)
            {
                LoggingNotification.LogWarningAndShowUser(string.Format("This {0} workstation is running on a LITE license and has more than the maximum allowed number of jobs. Running jobs has been disabled.\r\n\r\nTo fix this problem, please delete jobs until there are {1} or less, or re-license the workstation.", ApplicationInstance.ApplicationInfo.ApplicationName, 14), "Job limit exceeded");
            }

            return true;
        }

        return false;
    }

    JobFormParams IJobEditorPresenter.SetupParams => _setupParams;

    /// <summary>
    /// A batch counts as loaded only when it has at least one page.
    /// </summary>
    bool IJobEditorPresenter.BatchIsLoaded => _setupParams.BatchPageCount > 0;

    Batch IJobEditorPresenter.CurrentBatch => _setupParams.CurrentBatch;

    void IJobEditorPresenter.GoToTab(JobEditorTabs tab)
    {
        ViewModel.SelectedTab = tab;
    }

    IWin32Window IJobEditorPresenter.GetWindowHandle()
    {
        // Without a view there is no handle to wrap, so a fallback owner is returned.
        if (base.View != null)
        {
            return SimpleNativeWindow.FromHandleOrEmpty(GetViewHandle());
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

    async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> operation)
    {
        // Each operation gets a new source, stored so the Cancel command can reach it while the
        // operation is awaited.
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
            // Disposed and cleared afterwards so a later Cancel finds nothing and does nothing.
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }
    }

    private void CancelCurrentTask()
    {
        // Skips cancelling when no operation is running or a cancel was already requested.
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }
    }

    /// <summary>
    /// Inputs the caller fills before opening the editor. An empty SelectJobName makes the
    /// constructor fall back to the current or default job; BatchPageCount above zero means a batch
    /// is loaded.
    /// </summary>
    internal class JobFormParams
    {
        public bool AllowChangingJobs { get; set; }

        public BatchPageActions BatchPageAction { get; set; }

        public int BatchPageCount { get; set; }

        public required AppContext AppContext { get; init; }

        public required Job Job { get; init; }

        public Batch CurrentBatch { get; set; }

        public bool OnlyShowRestrictedScanTab { get; set; }

        public int ScanStartingPage { get; set; }

        public required string SelectJobName { get; init; }
    }

    /// <summary>
    /// Outcome read by the caller after the window closes; Action is None when the user closed
    /// without choosing an editor action.
    /// </summary>
    internal class JobFormResult
    {
        public JobEditorActions Action { get; set; }

        public int PagesToScan { get; init; }

        public required PageRangeActionOptions PageRangeAction { get; init; }
    }
}
