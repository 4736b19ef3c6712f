/*
 * Drives one numbered job button in the job buttons view. It turns a JobButtonConfiguration into
 * display state (image, colour, caption, description, file count) and runs the button's job
 * through the runner when clicked. Edit mode follows a fixed order: BeginEdit snapshots the
 * configuration, editor and clear calls change it, then CancelChanges restores the snapshot or
 * CommitChanges drops it. While editing, the editor window works on the live configuration and
 * reloads the display on each property change. Moving a button is handed back to the owner through
 * the move callback, using 1-based numbers.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons.MoveJobButton;
using PriraTor.Desktop.JobButtons.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;

using MsUserControl = System.Windows.Controls.UserControl;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonPresenter : PresenterBaseDeprecated<JobButtonViewModel, MsUserControl>
{
    /// <summary>
    /// Used whenever the configured colour is empty and for every unassigned button.
    /// </summary>
    private const string DEFAULT_BUTTON_COLOUR = "#DEDEDE";
    /// <summary>
    /// Formats the caption as number, a dot, then text. For example, button 3 with alias "Scan"
    /// shows "3. Scan".
    /// </summary>
    private const string BUTTON_TEXT_FORMAT = "{0}. {1}";
    private const string BUTTON_NO_JOB_TEXT = "< Select a job >";
    private const string COMMIT_BUTTON_TEXT = "Commit: ";
    private const string LOAD_BUTTON_TEXT = "Load: ";

    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private readonly JobButtonsManager _jobButtonsManager;
    private readonly IJobButtonRunner _jobButtonRunner;
    /// <summary>
    /// Not readonly, because CancelChanges, Clear, DisplayEditor and the JobButton setter replace
    /// it.
    /// </summary>
    private JobButtonConfiguration _jobButton;
    private readonly Action<int, int> _onMoveJobButton;
    /// <summary>
    /// Snapshot taken by BeginEdit and restored by CancelChanges. It is null outside edit mode.
    /// </summary>
    private JobButtonConfiguration _jobButtonCopy;
    private bool _inEditMode;
    /// <summary>
    /// Set only by BeginEdit. MoveButton passes it to the move dialog as the number of available
    /// positions.
    /// </summary>
    private int _buttonCount;

    /// <summary>
    /// gets the button index
    /// </summary>
    public int Index { get; }

    /// <summary>
    /// gets the button number
    /// </summary>
    public int Number { get; }

    /// <summary>
    /// Gets or sets whether this button is in edit mode
    /// </summary>
    public bool InEditMode
    {
        get { return _inEditMode; }
        set
        {
            _inEditMode = value;
            // The view model copy is kept in step so the view can show edit-mode visuals. It does
            // not re-query CanClick, which is why callers raise RaiseCanExecuteChanged after
            // setting this.
            ViewModel.InEditMode = value;
        }
    }

    /// <summary>
    /// Gets whether this button needs to have its file count updates
    /// </summary>
    public bool RequiresFileCountUpdates { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="app_context"></param>
    /// <param name="job_buttons_manager"></param>
    /// <param name="job_button_runner"></param>
    /// <param name="button_number"></param>
    /// <param name="job_button"></param>
    /// <param name="on_move_job_button"></param>
    /// <param name="logger"></param>
    internal JobButtonPresenter(AppContext app_context,
        JobButtonsManager job_buttons_manager, IJobButtonRunner job_button_runner,
        int button_number, JobButtonConfiguration job_button, Action<int, int> on_move_job_button,
        ILogger logger)
    {
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _jobButtonsManager = job_buttons_manager ?? throw new ArgumentNullException(nameof(job_buttons_manager));
        _jobButtonRunner = job_button_runner ?? throw new ArgumentNullException(nameof(job_button_runner));
        _jobButton = job_button ?? throw new ArgumentNullException(nameof(job_button));
        _onMoveJobButton = on_move_job_button;
        _logger = logger;

        // The runner takes a zero-based index while the captions and the move callback use the
        // 1-based number. For example, button 1 runs index 0.
        this.Index = button_number - 1;
        this.Number = button_number;

        ViewModel = new JobButtonViewModel();
        ViewModel.FontSize = _jobButtonsManager.ButtonFontSize;

        ViewModel.Click = new AsyncDelegateCommand(JobButtonClick, CanClick);
        ViewModel.MoveButton = new DelegateCommand(MoveButton);

        // Load fills the view model before the first enable query, so CanClick sees the loaded
        // configuration.
        Load();
        ViewModel.Click.RaiseCanExecuteChanged();

        AttachViewModelEvents();
    }

    /// <summary>
    /// Invoked when asking whether this button can be clicked
    /// </summary>
    /// <returns></returns>
    private bool CanClick()
    {
        // In edit mode we always want to enable the button otherwise the user won't be able to
        // click it to edit it.

        if (InEditMode)
            return true;

        // Outside edit mode an unassigned button is disabled because there is nothing to run.
        return (_jobButton.ButtonType != JobButtonTypes.None);
    }

    /// <summary>
    /// Load the button settings
    /// </summary>
    internal void Load()
    {
        // Reset on each load. It ends up true only for an ImportJob button with ShowFileCount set.
        RequiresFileCountUpdates = false;

        // An unassigned button gets a blank default look and returns early, skipping both the
        // image and the caption logic below.
        if (_jobButton.ButtonType == JobButtonTypes.None)
        {
            ViewModel.ButtonImage = JobButtonImages.None;
            ViewModel.Colour = DEFAULT_BUTTON_COLOUR;
            ViewModel.Description = string.Empty;
            ViewModel.Name = string.Empty;
            ViewModel.ShowDescription = false;
            ViewModel.ShowFileCount = false;

            return;
        }

        ViewModel.ShowFileCount = false;

        ViewModel.Colour = _jobButton.Colour;
        if (string.IsNullOrEmpty(ViewModel.Colour))
            ViewModel.Colour = DEFAULT_BUTTON_COLOUR;

        switch (_jobButton.ButtonType)
        {
            case JobButtonTypes.AuditReport: // Run Audit Report
                ViewModel.ButtonImage = JobButtonImages.AuditReport;
                break;

            case JobButtonTypes.Barcode: // Create new separator barcode level
                ViewModel.ButtonImage = JobButtonImages.Barcode;
                break;

            case JobButtonTypes.CommandLine: // Run a command line
                ViewModel.ButtonImage = JobButtonImages.CommandLine;
                break;

            case JobButtonTypes.Commit: // Commit files to the current Job
                ViewModel.ButtonImage = JobButtonImages.Commit;
                break;

            // When no job action is set, a default source is looked up for the named job. The
            // result is written back into the configuration itself, so a later Save includes it.
            case JobButtonTypes.ImportJob:
                if (_jobButton.ButtonType == JobButtonTypes.ImportJob)
                {
                    if (_jobButton.JobAction == DocumentSources.None)
                    {
                        _jobButton.JobAction = 
                            ScanImportUtil.GetJobDefaultSource(_jobButton.Name, _appContext, _logger);
                    }
                }

                // The job may be missing. That is a valid state here, and both image checks below
                // fall back to the plain image when it is null.
                var job = _appContext.AppConfig.Jobs.ItemOrNullByName(_jobButton.Name);
                // A job action other than these three cases leaves ButtonImage as it was before
                // this load.
                switch (_jobButton.JobAction)
                {
                    case DocumentSources.Scan: // Scan into Job action
                        ViewModel.ButtonImage = JobButtonImages.ScanBatch;
                        break;

                    case DocumentSources.File: // Import into Job action
                        if (job != null && JobUtil.ImportFromEdrmsEnabled(job, _appContext, _logger))
                            ViewModel.ButtonImage = JobButtonImages.ImportFileFromEdrms;
                        else
                            ViewModel.ButtonImage = JobButtonImages.ImportFile;
                        break;

                    case DocumentSources.ImportFolder: // Import folder into Job action
                        if (job != null && JobUtil.JobImportsFromEmailSource(job))
                            ViewModel.ButtonImage = JobButtonImages.ImportFolderFromEmail;
                        else
                            ViewModel.ButtonImage = JobButtonImages.ImportFolder;
                        break;
                }

                // Only job or load buttons support showing a file count
                if (_jobButton.ShowFileCount)
                {
                    RequiresFileCountUpdates = true;
                    ViewModel.ShowFileCount = true;
                }

                break;

            case JobButtonTypes.HotKeys: // Send hotkeys button
                ViewModel.ButtonImage = JobButtonImages.HotKeys;
                break;

            case JobButtonTypes.KeptBatches: // Kept batches button
                ViewModel.ButtonImage = JobButtonImages.KeptBatches;
                break;

            case JobButtonTypes.LoadBatch: // Load a saved batch button
                ViewModel.ButtonImage = JobButtonImages.LoadDirectory;
                break;

            case JobButtonTypes.KfiLookup: // KFI lookup
                ViewModel.ButtonImage = JobButtonImages.KfiLookup;
                break;

            case JobButtonTypes.UploadEdrms: // Upload to EDRMS
                ViewModel.ButtonImage = JobButtonImages.UploadEdrms;
                break;

            case JobButtonTypes.UploadRoute: // Upload route
                ViewModel.ButtonImage = JobButtonImages.RunRoute;
                break;

            case JobButtonTypes.CommandUrl: // Command Url
                ViewModel.ButtonImage = JobButtonImages.OpenUrl;
                break;
        }

        // The description panel is shown only when there is description text. A null or empty
        // description hides it.
        ViewModel.ShowDescription = !string.IsNullOrEmpty(_jobButton.Description);
        ViewModel.Description = _jobButton.Description;

        // Caption priority is alias, then job name, then a fallback. Commit and LoadBatch prefix
        // the job name, so button 2 committing to job "Invoices" shows "2. Commit: Invoices", and
        // with no job shows "2. Commit: < Select a job >". Other types with neither alias nor name
        // show an empty caption.
        switch (_jobButton.ButtonType)
        {
            case JobButtonTypes.Commit:
                if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
                    return;
                }
                if (!string.IsNullOrEmpty(_jobButton.Name))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, COMMIT_BUTTON_TEXT + _jobButton.Name);
                    return;
                }

                ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, $"{COMMIT_BUTTON_TEXT}{BUTTON_NO_JOB_TEXT}");
                return;

            case JobButtonTypes.LoadBatch:
                if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
                    return;
                }
                if (!string.IsNullOrEmpty(_jobButton.Name))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, LOAD_BUTTON_TEXT + _jobButton.Name);
                    return;
                }

                ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, $"{LOAD_BUTTON_TEXT}{BUTTON_NO_JOB_TEXT}");
                return;

            default:
                if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
                    return;
                }
                if (!string.IsNullOrEmpty(_jobButton.Name))
                {
                    ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.Name);
                    return;
                }

                ViewModel.Name = string.Empty;
                return;
        }
    }

    /// <summary>
    /// Saves this buttons settings
    /// </summary>
    /// <returns>A copy of the save settings</returns>
    public JobButtonConfiguration Save()
    {
        // Callers get a deep copy, so changing the returned object does not affect this button
        // until it is assigned back through JobButton.
        return _jobButton.DeepClone();
    }

    /// <summary>
    /// Starts this buttons edit mode (aka edit settings mode)
    /// </summary>
    /// <param name="button_count"></param>
    public void BeginEdit(int button_count)
    {
        // The snapshot is taken before edit mode starts, so CancelChanges can undo the editor
        // changes and Clear made during the session.
        _jobButtonCopy = _jobButton.DeepClone();

        InEditMode = true;
        ViewModel.Click.RaiseCanExecuteChanged();

        // The count is stored for MoveButton, so a move dialog opened before the first BeginEdit
        // gets zero.
        _buttonCount = button_count;
    }

    /// <summary>
    /// Throws an exception if this button is not in edit mode
    /// </summary>
    private void ThrowIfNotInEditMode()
    {
        if (!InEditMode)
            throw new InvalidOperationException("Job Button is not in edit mode");
    }

    /// <summary>
    /// Cancels this buttons edit mode
    /// </summary>
    public void CancelChanges()
    {
        // Without this guard, a cancel outside edit mode would assign the null snapshot to the
        // live configuration.
        ThrowIfNotInEditMode();

        // The snapshot object itself becomes the live configuration, and the reload redraws the
        // button from it.
        _jobButton = _jobButtonCopy;
        _jobButtonCopy = null;
        Load();

        InEditMode = false;
        ViewModel.Click.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Commits any made changes and stops this buttons edit mode
    /// </summary>
    public void CommitChanges(bool skip_edit_check)
    {
        // Passing true allows a commit when the button was never put into edit mode. The snapshot
        // and edit flag are cleared either way.
        if (!skip_edit_check)
            ThrowIfNotInEditMode();

        _jobButtonCopy = null;
        InEditMode = false;
        ViewModel.Click.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Clears this buttons settings
    /// </summary>
    public void Clear()
    {
        ThrowIfNotInEditMode();
        // The fresh configuration stays undoable until the session ends, because CancelChanges
        // restores the BeginEdit snapshot.
        _jobButton = new JobButtonConfiguration();
        Load();
    }

    #region Handles Buttons Events

    /// <summary>
    /// Invoked when the pages button is clicked
    /// </summary>
    /// <returns></returns>
    private async Task JobButtonClick()
    {
        if (InEditMode)
        {
            // In edit mode a click opens the editor instead of running the job, which is why
            // CanClick keeps every button enabled then.
            DisplayEditor();
        }
        else
        {
            _logger.LogDebug($"Job buttons: selected '{Index}'");
            await _jobButtonRunner.RunAsync(Index);
        }
    }

    private void MoveButton()
    {
        // The dialog's placement comes from saved settings, with the Windows default location as
        // the fallback, and it is tied to this control's owner window.
        var settings = new WindowPositionFromSettings(_appContext.ConfigFile,
            this.GetOwnerWindow().Handle, _logger, WindowStartPositions.WindowsDefaultLocation, null);

        var presenter = new MoveJobButtonPresenter(Number, _buttonCount,
            ApplicationInstance.ApplicationInfo, settings, _logger);

        bool? result = presenter.ShowDialog();
        // ShowDialog returns a nullable bool, so only an explicit true counts as confirmed. Both
        // false and null take the cancel branch.
        if (result == true)
        {
            if (Number != presenter.SelectedButton)
            {
                _logger.LogInformation("Moving Job Button from position {number} to {selected_number}",
                    Number, presenter.SelectedButton);
                // The owner gets the old and new 1-based positions and performs the move. Choosing
                // the same position never calls it.
                _onMoveJobButton(Number, presenter.SelectedButton);
            }
            else
                _logger.LogInformation("Ignoring moving Job Button from position {number} to the same position",
                    Number);
        }
        else
        {
            _logger.LogInformation("Cancelled move of Job Button {button}", presenter.SelectedButton);
        }
    }

    /// <summary>
    /// Displays the job button editor window
    /// </summary>
    private void DisplayEditor()
        {
            // clone job button to enable cancel of updates
            var jobButtonClone = _jobButton.DeepClone();

            // wire up property changed events
            var wpfViewModel = new JobButtonEditorViewModel(_jobButton, Number);
            // The editor view model wraps the live configuration rather than the clone, so each
            // edit changes this button at once, and this handler reloads the display to show it.
            wpfViewModel.PropertyChanged += PropertyChangedInEditor;

            // The finally block unhooks the handler even if the editor throws, so a closed editor
            // cannot keep triggering reloads.
            try
            {
                // create new ref list of colors for selection
                var colourPickerColours = _jobButtonsManager.ColourPickerColours.ToList();

                // The editor gets its own list of the manager's colours rather than the manager's
                // sequence.
                using (var form = new JobButtonEditor_Form(_appContext, wpfViewModel, colourPickerColours, _logger))
                {
                    var dialogResult = form.ShowDialog(this.GetOwnerWindow());
                    // Any result other than OK, including closing the window, puts back the clone
                    // taken before the editor opened and redraws the button from it.
                    if (dialogResult != DialogResult.OK)
                    {
                        // restore changes
                        _jobButton = jobButtonClone;

                        // reload the buttons
                        Load();
                    }
                }
            }
            finally
            {
                // remove to the property changed events
                wpfViewModel.PropertyChanged -= PropertyChangedInEditor;
            }
        }

        private void PropertyChangedInEditor(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change reloads the whole button, so caption, image and colour stay in
            // step with the editor.
            Load();
        }

        public void UpdateFileCount()
        {
            // Only ImportJob buttons with ShowFileCount set are counted, the same condition that
            // makes Load set RequiresFileCountUpdates. Every other button returns without work.
            if (_jobButton.ButtonType == JobButtonTypes.ImportJob 
                && _jobButton.ShowFileCount)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                try
                {
                    var job = _appContext.AppConfig.Jobs.ItemOrNullByName(_jobButton.Name);
                    if (job != null)
                    {
                        // The input directory is first expanded to the job's default when needed,
                        // then its job placeholders are replaced. The count goes to the view only
                        // when the call reports success, so a failed count leaves the previous
                        // number on screen.
                        if (FileSystemEnumerator.CountFilesToProcess(job,
                                JobUtil.JobPlaceholderReplacer(job, _appContext, _logger)
                                    .Replace(new JobDefaultValues(_appContext)
                                        .ExpandInputDirectoryOrDefault(job.DefInputDirectory)),
                                out int file_count, _logger))
                        {
                            _logger.LogInformation(
                                $"Updating Job button {Index} '{ViewModel.Name}', Import folder file count = {file_count}");
                            ViewModel.FileCount = file_count;
                        }
                    }
                    // else the job has been deleted since this form was loaded
                }
                finally
                {
                    stopwatch.Stop();
                }

                // The timing covers the job lookup as well, and it is logged even when the job was
                // not found.
                _logger.LogDebug($"Job button {Index} name {ViewModel.Name} updated in {stopwatch.ElapsedMilliseconds}ms");
            }
        }

    public JobButtonConfiguration JobButton
    {
        get { return _jobButton; }
        // Assigning here does not reload the display. Load must be called afterwards for the
        // button to show the new configuration.
        set { _jobButton = value; }
    }

    private void app(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
    {
        Load();
    }

    #endregion
}
