/*
 * Lets the user edit the named report configurations kept in the application config, and run audit
 * reports from them. The selected report is deep-cloned into _reportCopy. LoadReport pushes that
 * copy into the controls, and SaveReport writes the controls back into it, replaces the stored
 * entry with a clone and saves the settings. The _ignoreLoad and _ignoreSave flags let code change
 * Reports_ComboBox without the selection handler loading, or saving first. ShowReportForm runs
 * SetupForm, which fills the column list and report list and then selects the current report.
 * Running a report expands the folder path, may create the folder or initialise the audit
 * database, and maps checked column indexes to SQL select expressions through GetColumnNameSql.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Logging;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.IO;
using PriraTor.Windows.Native;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;

using PriraTor.Collections.Extensions;
using PriraTor.Core.Common.Settings;
using PriraTor.Core.IO;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Core.Auditing;

namespace PriraTor.Desktop.Auditing.UI.WinForms;

/// <summary>
/// A dialog built on FenveTia, which supplies _appContext, _logger and ShowOIDialog as this code
/// uses them. All edits go through one working copy of the selected report.
/// </summary>
internal class ReportCriteria_Form : FenveTia
{
    /// <summary>
    /// Used by RunReport to check whether the audit database exists or can be initialised, and
    /// handed to AuditReports to run the query.
    /// </summary>
    private readonly AuditDatabaseReader _auditDatabase;
    /// <summary>
    /// RenameReport compares this name with the combo text ignoring case to block renaming, so
    /// "_default" is refused too; Delete_Button_Click checks ApplicationConstants.DEFAULT_ITEM
    /// instead.
    /// </summary>
    private const string DEFAULT_REPORT_NAME = "_Default";
    /// <summary>
    /// While true, Reports_ComboBox_SelectedIndexChanged skips saving the outgoing report and only
    /// loads the newly selected one; set around programmatic selections and the retry of a failed
    /// save.
    /// </summary>
    private bool _ignoreSave = false;
    /// <summary>
    /// While true, Reports_ComboBox_SelectedIndexChanged does nothing at all; RefreshReportsList
    /// sets it while refilling the list, and the handler itself sets it before reverting the combo
    /// text.
    /// </summary>
    private bool _ignoreLoad = false;
    /// <summary>
    /// Working deep clone of the selected report that all controls read from and write to; it stays
    /// null until the first selection loads one, which is why that first selection must go through
    /// SetCurrentReportWithoutSaving.
    /// </summary>
    private ReportConfiguration? _reportCopy = null;


    /// <summary>
    /// Keeps the audit reader for RunReport and builds the controls; no report is loaded until
    /// ShowReportForm runs SetupForm.
    /// </summary>
    public ReportCriteria_Form(
        Core.Common.AppContext app_context,
        AuditDatabaseReader audit_database,
        ILogger logger)
        : base(app_context, logger)
    {
        _auditDatabase = audit_database;
        InitializeComponent();
    }

    /// <summary>
    /// Saves the report being left, then loads the newly chosen one, unless a flag says the change
    /// came from code. When saving fails, the handler tries the save once more and puts the combo
    /// back to CurrentReportName, so the unsaved edits stay on screen instead of being replaced.
    /// </summary>
    private void Reports_ComboBox_SelectedIndexChanged(object? sender, EventArgs e)
    {
        _logger.LogInformation("Ignore Load: " + _ignoreLoad.ToString());
        _logger.LogInformation("Ignore Save: " + _ignoreSave.ToString());
        if (!_ignoreLoad)
        {
            EnableDisableButtons(false);

            // _reportCopy is still the report being left at this point, so its edits are written
            // back before the selection moves on.
            if (!_ignoreSave && !SaveReport(_reportCopy!))
            {
                // This second SaveReport call runs with _ignoreSave set and its result is not
                // checked; the flag only affects this handler, not SaveReport.
                _ignoreSave = true;
                SaveReport(_reportCopy!);
                _ignoreSave = false;
                // Setting _ignoreLoad before reverting the text makes any SelectedIndexChanged
                // raised by the next line return at once, and it also sends this call to the else
                // branch below, which clears the flag.
                _ignoreLoad = true;
                Reports_ComboBox.Text = _appContext.AppConfig.CurrentReportName;
            }

            if (_ignoreLoad == false)
            {
                // The chosen name becomes the current report in the config, and the next lines
                // persist that choice so it is selected again the next time the dialog opens.
                _appContext.AppConfig.CurrentReportName = Reports_ComboBox.Text;
                // The stored entry is cloned so that edits made in the dialog stay out of the
                // config until SaveReport replaces the entry.
                _reportCopy = _appContext.AppConfig.Reports[_appContext.AppConfig.CurrentReportName].DeepClone();
                // Name references in the copy are checked against the current config before its
                // values reach the controls.
                ConfigurationReferenceValidator.ValidateNameReferencesOnReport(_appContext.AppConfig, _reportCopy, _logger);
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                LoadReport(_reportCopy);
            }
            else
            {
                _ignoreLoad = false;
            }

            EnableDisableButtons(true);
        }
    }

    /// <summary>
    /// Opens the folder picker at the expanded form of the typed path. When the expanded path is
    /// empty, the picker starts at CommonDataFolder\Reports. Any exception is only logged.
    /// </summary>
    private void Browse_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Placeholders are replaced using the current user session and the server identity
            // from settings, so the picker is given a real folder rather than the raw template.
            string path_to_display = PlaceholderReplacerFactory
                .CreateSession(new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger)
                .Replace(ReportFolder_TextBox.Text);

            if (string.IsNullOrEmpty(path_to_display))
            {
                path_to_display = PriraTor.IO.PathUtil.Combine(new[] { _appContext.CommonDataFolder, @"Reports" });
            }

            if (OIFileDialog.BrowseForFolder(this, "Select report directory", path_to_display, out var selected_dir))
            {
                // Only the chosen folder is stored in the text box, not an expanded template;
                // SaveReport trims it and writes it to the report.
                ReportFolder_TextBox.Text = selected_dir;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Saves the current edits first, and runs the report only when that save succeeds and, for
    /// Save To Folder output, a usable folder exists or has just been created.
    /// </summary>
    private void RunReport_Button_Click(object sender, EventArgs e)
    {
        bool OK = true;

        try
        {
            EnableDisableButtons(false);

            // The path is expanded before SaveReport trims the text box, so surrounding spaces in
            // the typed text reach this expansion.
            string expanded_path = PlaceholderReplacerFactory
                .CreateSession(new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger)
                .Replace(ReportFolder_TextBox.Text);

            if (SaveReport(_reportCopy!))
            {
                //Does the report output directory exist?
                if (SaveToFolder_RadioButton.Checked && !System.IO.Directory.Exists(expanded_path))
                {
                    // An empty path never exists on disk, so it reaches this branch and is refused
                    // outright rather than offered for creation.
                    if (string.IsNullOrEmpty(expanded_path))
                    {
                        LoggingNotification.LogWarningAndShowUser(@"The path to the report folder cannot be blank.", "Folder path missing");
                        OK = false;
                    }
                    else
                    {
                        if (MessageBox.Show(@"Folder '" + expanded_path + @"' does not exist. Continue and create the folder?", @"Create Report Folder?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {

                            System.IO.Directory.CreateDirectory(expanded_path);
                            // Success is judged by checking the folder again after creating it,
                            // not by the create call alone.
                            OK = System.IO.Directory.Exists(expanded_path);
                            if (!OK) { LoggingNotification.LogWarningAndShowUser(@"Failed to create directory '" + expanded_path + @"'", "Failed to Create Directory"); }
                        }
                        else
                        {
                            OK = false;
                        }
                    }
                }

                if (OK) { RunReport(); }
            }

            EnableDisableButtons(true);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Creates a new report from the current one; AddReport suggests a free numbered name such as
    /// "Weekly 2".
    /// </summary>
    private void Copy_Button_Click(object? sender, EventArgs e)
    {
        AddReport(_reportCopy!.Name);
    }

    /// <summary>
    /// Deletes the selected report after confirmation, then selects a neighbouring entry without
    /// saving, so the removed report is not written back.
    /// </summary>
    private void Delete_Button_Click(object? sender, EventArgs e)
    {
        EnableDisableButtons(enable: false);

        string name = Reports_ComboBox.Text;

        if (name == ApplicationConstants.DEFAULT_ITEM)
        {
            LoggingNotification.LogWarningAndShowUser("You are not allowed to delete the default entry from the list", "Can't Delete");
        }
        else if (
            MessageBox.Show("Are you sure you want to delete Report'" + name + @"'", @"Are you sure?", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            // The entry matching the working copy is removed from the config, and the config is
            // saved before the combo box changes.
            _appContext.AppConfig.Reports.RemoveMatching(_reportCopy!);

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            _ignoreSave = true;

            int selected_index = Reports_ComboBox.SelectedIndex;
            Reports_ComboBox.Items.RemoveAt(selected_index);
            // Selects the entry above the deleted one, or index 0 when the first entry was
            // deleted; for example, deleting index 3 selects index 2. With _ignoreSave set, the
            // handler only loads that report.
            Reports_ComboBox.SelectedIndex = Math.Max(0, selected_index - 1);

            _ignoreSave = false;
        }

        EnableDisableButtons(true);
    }

    /// <summary>
    /// These three handlers enable the folder text box and Browse button only for Save To Folder
    /// output; they run on both check and uncheck events.
    /// </summary>
    private void DisplayOnly_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportFolder_TextBox.Enabled = false;
        Browse_Button.Enabled = false;
    }

    private void Email_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportFolder_TextBox.Enabled = false;
        Browse_Button.Enabled = false;
    }

    private void SaveToFolder_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportFolder_TextBox.Enabled = true;
        Browse_Button.Enabled = true;
    }

    /// <summary>
    /// An empty name means AddReport suggests no name, and the new report starts from a default
    /// ReportConfiguration.
    /// </summary>
    private void New_Button_Click(object sender, EventArgs e)
    {
        AddReport(string.Empty);
    }

    /// <summary>
    /// Fills the name combo with job names; the Routing handler below does the same with route
    /// names. Both run whenever either button's Checked value changes.
    /// </summary>
    private void ScanningImport_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        FillNameComboBox("Job:", _appContext.AppConfig.Jobs.Names);
    }

    private void Routing_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        FillNameComboBox("Route:", _appContext.AppConfig.Routes.Names);
    }

    /// <summary>
    /// The five work-type handlers all defer to ReportTypeCheckedChanged, which reads the current
    /// checked state rather than the sender.
    /// </summary>
    private void Outstanding_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportTypeCheckedChanged();
    }

    private void InProgress_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportTypeCheckedChanged();
    }

    private void Deleted_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportTypeCheckedChanged();
    }

    private void Routed_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportTypeCheckedChanged();
    }

    private void Completed_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ReportTypeCheckedChanged();
    }

    /// <summary>
    /// Copies the Select All state to every column item, so unchecking it clears the whole
    /// selection.
    /// </summary>
    private void SelectAll_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        foreach (ListViewItem item in DetailReport_ListView.Items)
        {
            item.Checked = SelectAll_CheckBox.Checked;
        }
    }

    /// <summary>
    /// Writes the current controls to the stored report on request; a failure is only logged inside
    /// SaveReport.
    /// </summary>
    private void SaveReport_Button_Click(object sender, EventArgs e)
    {
        SaveReport(_reportCopy!);
    }

    private void Rename_Button_Click(object sender, EventArgs e)
    {
        RenameReport();
    }

    /// <summary>Display the dialog.</summary>
    /// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window and represents the top-level window that will own the modal dialog box.</param>
    public DialogResult ShowReportForm(IWin32Window owner)
    {
        // Hands SetupForm to ShowOIDialog as a lambda; a null CurrentReportName is passed on as an
        // empty string.
        return ShowOIDialog(owner,
            () => SetupForm(_appContext.AppConfig.CurrentReportName ?? string.Empty),
            null);
    }

    /// <summary>
    /// The order matters. The column list must be filled before a report is selected, because
    /// LoadReport checks items by index, and the report list is refilled before the current name is
    /// selected, through the path that does not save, because _reportCopy is still null here.
    /// </summary>
    private bool SetupForm(string report_name)
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + @" - Report Criteria";

        FillDetailReportListView();

        // The default date range runs from six days before now up to now; for example, opened at
        // noon on a Friday, it covers from noon the previous Saturday.
        From_DateTimePicker.Value = DateTime.Now.AddDays(-6);
        To_DateTimePicker.Value = DateTime.Now;

        RefreshReportsList();

        SetCurrentReportWithoutSaving(report_name);

        // Column width is set after the items are added, so the header-based sizing applies to the
        // filled list.
        DetailReport_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

        return true;
    }


    /// <summary>
    /// Refills Reports_ComboBox with the config's report names, sorted by NaturalSort ignoring
    /// case, while _ignoreLoad keeps the selection handler from saving or loading during the
    /// refill. The finally block clears the flag even if filling throws.
    /// </summary>
    private void RefreshReportsList()
    {
        _ignoreLoad = true;
        try
        {
            Reports_ComboBox.FillComboBox(_appContext.AppConfig.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase), canBeBlank: true);
        }
        finally
        {
            _ignoreLoad = false;
        }
    }

    /// <summary>
    /// Setting the combo text selects the matching entry and raises the selection handler, which
    /// then loads that report but skips saving the previous one. The finally block clears the flag
    /// again.
    /// </summary>
    private void SetCurrentReportWithoutSaving(string report_name)
    {
        _ignoreSave = true;
        try
        {
            Reports_ComboBox.Text = report_name;
        }
        finally
        {
            _ignoreSave = false;
        }
    }

    /// <summary>
    /// The order of these 26 items fixes the indexes 0 to 25 that SaveReport stores in
    /// DetailColumns and that GetColumnNameSql turns into SQL. Inserting or reordering items here
    /// changes the meaning of every saved report. Every item starts checked.
    /// </summary>
    private void FillDetailReportListView()
    {
        DetailReport_ListView.Items.Add("Date Processed");
        DetailReport_ListView.Items.Add("ID");
        DetailReport_ListView.Items.Add("Job Name");
        DetailReport_ListView.Items.Add("Output Filename");
        DetailReport_ListView.Items.Add("Pages Processed");
        DetailReport_ListView.Items.Add("Module Type");
        DetailReport_ListView.Items.Add("Other Destination");
        DetailReport_ListView.Items.Add("Input Filename");
        DetailReport_ListView.Items.Add("Input Folder");
        DetailReport_ListView.Items.Add("Output Folder");
        DetailReport_ListView.Items.Add("Output Email Address");
        DetailReport_ListView.Items.Add("Output FTP Server Address");
        DetailReport_ListView.Items.Add("Output Format");
        DetailReport_ListView.Items.Add("Output Size");
        DetailReport_ListView.Items.Add("Elapsed Time");
        DetailReport_ListView.Items.Add("Routing Rule Name");
        DetailReport_ListView.Items.Add("Processed By");
        DetailReport_ListView.Items.Add("KFI Index File");
        DetailReport_ListView.Items.Add("KFI Index File 2");
        DetailReport_ListView.Items.Add("Key Strokes");
        DetailReport_ListView.Items.Add("Workstation Name");
        DetailReport_ListView.Items.Add("Operator Name");
        DetailReport_ListView.Items.Add("Zone Errors");
        DetailReport_ListView.Items.Add("Scanner Settings");
        DetailReport_ListView.Items.Add("Enhancement Settings");
        DetailReport_ListView.Items.Add("Date Created");

        foreach (ListViewItem item in DetailReport_ListView.Items)
        {
            item.Checked = true;
        }
        DetailReport_ListView.SelectedItems.Clear();
    }

    /// <summary>
    /// Turns the seven action buttons, Close included, on or off together; callers switch them off
    /// before saving, loading or running and back on afterwards.
    /// </summary>
    private void EnableDisableButtons(bool enable)
    {
        if (!enable) { Cursor = Cursors.Cross; }

        New_Button.Enabled = enable;
        Copy_Button.Enabled = enable;
        Rename_Button.Enabled = enable;
        Delete_Button.Enabled = enable;
        SaveReport_Button.Enabled = enable;
        RunReport_Button.Enabled = enable;
        Close_Button.Enabled = enable;

        if (!enable) { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Asks for a new name, refusing the default report and names already in use, and renames only
    /// after the current edits save successfully. Any exception is logged, and the report keeps its
    /// old name.
    /// </summary>
    private void RenameReport()
    {
        try
        {
            //Get the current report name
            string current_name = Reports_ComboBox.Text;
            string new_name = current_name;

            if (string.Compare(DEFAULT_REPORT_NAME, current_name, ignoreCase: true) != 0)
            {
                // The existing report names are passed in so the prompt can reject a name already
                // in use, using the message template given here.
                if (SettingsItemNameUIUtil.PromptForNewName(
                    "Enter a name for the new report",
                    "New Report Name",
                    "The report name '{0}' is already in use. Please try another name.",
                    current_name,
                    ref new_name,
                    _appContext.AppConfig.Reports.Names,
                    useInputBox: true))
                {
                    using (new ShowWaitCursor(this, _logger))
                    {
                        //Confirm no issues on save before renaming
                        if (SaveReport(_reportCopy!))
                        {
                            RenameCurrentReport(new_name);
                        }
                    }
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(@"The default report entry ('" + DEFAULT_REPORT_NAME + @"') cannot be renamed.", "Cannot Rename");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Renames the stored report, moves references from the old name to the new one, saves the
    /// settings and reselects the renamed entry without saving it again.
    /// </summary>
    private void RenameCurrentReport(string new_name)
    {
        try
        {
            // The old name and uid are read before _reportCopy is replaced, because the reference
            // rename below needs both.
            string old_name = _reportCopy!.Name;
            string uid = _reportCopy.Meta.Uid;

            // UpdateName's return value is cloned, so the working copy again stays separate from
            // the stored entry.
            _reportCopy = _appContext.AppConfig.Reports.UpdateName(old_name, new_name).DeepClone();

            _appContext.AppConfig.CurrentReportName = new_name;

            ConfigurationReferenceRenamer.RenameReportReferences(_appContext.AppConfig, old_name, new_name, uid, _logger);

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            RefreshReportsList();
            // _reportCopy already holds the renamed report, so reselecting skips the save and just
            // reloads it.
            SetCurrentReportWithoutSaving(new_name);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Copies every control into the report and then replaces the stored entry with a clone of
    /// _reportCopy; every caller passes _reportCopy as the report. Returns false, after logging,
    /// when any step throws, and callers such as RunReport_Button_Click and RenameReport then stop.
    /// </summary>
    private bool SaveReport(ReportConfiguration report)
    {
        var selected_columns = new List<string>();

        try
        {
            Cursor = Cursors.WaitCursor;

            _logger.LogInformation(@"Saving Report '" + Reports_ComboBox.Text + "'");

            // The trimmed folder text is also written back to the text box, so the screen matches
            // what is stored.
            ReportFolder_TextBox.Text = ReportFolder_TextBox.Text.Trim();
            report.OutputFolder = new PathSetting(ReportFolder_TextBox.Text);
            report.ReportType = GetReportType();
            report.FileFormat = GetReportFileFormat();
            report.OutputTarget = GetOutputTarget();


            foreach (ListViewItem item in DetailReport_ListView.Items)
            {
                if (item.Checked) { selected_columns.Add(item.Index.ToString()); }
            }

            // Checked items are stored by list index, separated by commas; for example, with Date
            // Processed, Job Name and Module Type checked, this gives "0,2,5".
            report.DetailColumns = string.Join(@",", selected_columns);
            report.isForJob = ScanningImport_RadioButton.Checked;
            report.JobOrRouteName = JobName_ComboBox.Text;

            // Index 0 is the "(All)" entry added by FillNameComboBox, so a uid is looked up only
            // for a real job or route; when "(All)" is chosen, the earlier JobOrRouteUid value is
            // left as it was.
            if (JobName_ComboBox.SelectedIndex > 0)
            {
                if (ScanningImport_RadioButton.Checked)
                {
                    report.JobOrRouteUid = _appContext.AppConfig.Jobs[JobName_ComboBox.Text].Meta.Uid;
                }
                else
                {
                    report.JobOrRouteUid = _appContext.AppConfig.Routes[JobName_ComboBox.Text].Meta.Uid;
                }
            }

            report.WorkstationName = PC_TextBox.Text.Trim();
            report.OperatorName = User_TextBox.Text.Trim();
            report.DocumentName = FileName_TextBox.Text;

            _logger.LogInformation(@"Finished saving report '" + Reports_ComboBox.Text + "'");

            Cursor = Cursors.Default;

            // The stored entry is replaced with a clone, so later edits to the working copy do not
            // reach the config until the next save.
            _appContext.AppConfig.Reports.ReplaceWithClone(_reportCopy!);

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            return true;
        }
        catch(Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Pushes the report's values into the controls; this is the reverse of SaveReport. Any
    /// exception is logged, and the controls are left partly filled.
    /// </summary>
    private void LoadReport(ReportConfiguration report)
    {
        try
        {
            Cursor = Cursors.WaitCursor;

            _logger.LogInformation(@"Loading Report");

            ReportFolder_TextBox.Text = report.OutputFolder;
            SetReportType(report.ReportType);
            SetReportFileFormat(report.FileFormat);
            SetOutputTarget(report.OutputTarget);

            // Routing is checked first. When isForJob is false it stays checked with route names
            // listed; when isForJob is true, checking ScanningImport refills the combo with job
            // names before the next line selects the saved name.
            Routing_RadioButton.Checked = true;
            ScanningImport_RadioButton.Checked = report.isForJob;
            // Selects the saved job or route name if it is listed; the 0 passed here appears to be
            // the fallback index, which is the "(All)" entry.
            JobName_ComboBox.SafeComboBoxTextSelect(report.JobOrRouteName, 0);

            PC_TextBox.Text = report.WorkstationName;
            User_TextBox.Text = report.OperatorName;
            FileName_TextBox.Text = report.DocumentName;

            // Spaces are removed, the text is split on commas, and parts that are not integers are
            // dropped; for example, "0, 2,x,5" gives [0,2,5], and a null DetailColumns gives an
            // empty array, which leaves every column unchecked.
            int[] selected_columns = report.DetailColumns?
                .Replace(@" ", "")
                .Split(',')
                .Where(v => int.TryParse(v, out _))
                .Select(v => int.Parse(v))
                .ToArray() ?? [];

            SelectDetailColumns(selected_columns);

            Cursor = Cursors.Default;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// First sets every item to force_all, then, unless force_all is true, checks each listed
    /// index. An index outside 0 to 25, such as 30 or -1, makes the ListView indexer throw
    /// ArgumentOutOfRangeException, which is logged as a warning, and that index is skipped.
    /// </summary>
    private void SelectDetailColumns(int[]? selected_columns, bool force_all = false)
    {
        if (force_all) { _logger.LogInformation(@"Forcing all items to Checked"); }

        foreach (ListViewItem item in DetailReport_ListView.Items)
        {
            item.Checked = force_all;
        }

        if (!force_all && selected_columns != null)
        {
            for (int n = 0; n < selected_columns.Length; n++)
            {
                try
                {
                    DetailReport_ListView.Items[selected_columns[n]].Checked = true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    _logger.LogWarning($@"Item with index '{selected_columns[n]}' is not available in the Report Columns dataset.");
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }
    }

    /// <summary>
    /// Each button is set from its own comparison, so a value that matches none of the three leaves
    /// all of them unchecked.
    /// </summary>
    private void SetOutputTarget(ReportOutputTargets output_target)
    {
        DisplayOnly_RadioButton.Checked = (output_target == ReportOutputTargets.DisplayOnly);
        Email_RadioButton.Checked = (output_target == ReportOutputTargets.Email);
        SaveToFolder_RadioButton.Checked = (output_target == ReportOutputTargets.SaveToFolder);
    }

    /// <summary>
    /// Falls back to SaveToFolder whenever Display Only and Email are both unchecked, including
    /// when no button is checked at all.
    /// </summary>
    private ReportOutputTargets GetOutputTarget()
    {
        if (DisplayOnly_RadioButton.Checked) { return ReportOutputTargets.DisplayOnly; }
        if (Email_RadioButton.Checked) { return ReportOutputTargets.Email; }
        return ReportOutputTargets.SaveToFolder;
    }

    /// <summary>
    /// Like SetOutputTarget, this sets each work-type button from its own comparison; each change
    /// raises its CheckedChanged handler.
    /// </summary>
    private void SetReportType(ReportTypes report_type)
    {
        Completed_RadioButton.Checked = (report_type == ReportTypes.Completed);
        Deleted_RadioButton.Checked = (report_type == ReportTypes.Deleted);
        InProgress_RadioButton.Checked = (report_type == ReportTypes.InProgress);
        Outstanding_RadioButton.Checked = (report_type == ReportTypes.Outstanding);
        Routed_RadioButton.Checked = (report_type == ReportTypes.Routed);
    }

    /// <summary>
    /// Enables or disables the dependent options for the checked work type. Outstanding allows
    /// routing but disables column selection, and Completed allows both. Every other type forces
    /// Scanning/Import, unchecks and disables Routing, and disables column selection.
    /// </summary>
    private void ReportTypeCheckedChanged()
    {
        switch (GetReportType())
        {
            case ReportTypes.Outstanding:
                Routing_RadioButton.Enabled = true;
                DetailReport_GroupBox.Enabled = false;
                break;

            case ReportTypes.Completed:
                Routing_RadioButton.Enabled = true;
                DetailReport_GroupBox.Enabled = true;
                break;

            default:
                ScanningImport_RadioButton.Enabled = true;
                ScanningImport_RadioButton.Checked = true;
                Routing_RadioButton.Checked = false;
                Routing_RadioButton.Enabled = false;
                DetailReport_GroupBox.Enabled = false;
                break;
        }
    }

    /// <summary>
    /// Checks run in a fixed order, and Routed is the fallback, so a form with no work type checked
    /// reports Routed.
    /// </summary>
    private ReportTypes GetReportType()
    {
        if (Completed_RadioButton.Checked) { return ReportTypes.Completed; }
        if (Deleted_RadioButton.Checked) { return ReportTypes.Deleted; }
        if (InProgress_RadioButton.Checked) { return ReportTypes.InProgress; }
        if (Outstanding_RadioButton.Checked) { return ReportTypes.Outstanding; }
        return ReportTypes.Routed;
    }

    private void SetReportFileFormat(ReportFileFormats file_format)
    {
        CSVWithout_RadioButton.Checked = (file_format == ReportFileFormats.CSVWithoutTitles);
        CSVWith_RadioButton.Checked = (file_format == ReportFileFormats.CSVWithTitles);
        HTML_RadioButton.Checked = (file_format == ReportFileFormats.HTML);
    }

    /// <summary>
    /// HTML is the fallback when neither CSV option is checked.
    /// </summary>
    private ReportFileFormats GetReportFileFormat()
    {
        if (CSVWithout_RadioButton.Checked) { return ReportFileFormats.CSVWithoutTitles; }
        if (CSVWith_RadioButton.Checked) { return ReportFileFormats.CSVWithTitles; }
        return ReportFileFormats.HTML;
    }

    /// <summary>
    /// Saves pending edits, suggests a name, asks for the final one, and adds a new report cloned
    /// from copy_from_name or from a fresh ReportConfiguration. A name that is empty after
    /// cleaning, including a cancelled prompt, adds nothing.
    /// </summary>
    private void AddReport(string copy_from_name)
    {
        string default_name = string.Empty;

        EnableDisableButtons(false);

        //See if we can save any changes to the current report...
        SaveReport(_reportCopy!);

        if (!string.IsNullOrEmpty(copy_from_name))
        {
            int n = 1;

            do
            {
                // n is incremented before the first check, so numbering starts at 2; for example,
                // copying "Weekly" while "Weekly 2" exists suggests "Weekly 3".
                n++;
            } while (_appContext.AppConfig.Reports.ContainsName($"{copy_from_name} {n}"));

            default_name = $"{copy_from_name} {n}";
        }

        InputBox_Dialog.InputBox(@"Enter a report name for these settings.", @"Save Report As", ref default_name);
        // Characters that are not valid in file names are removed after the prompt, so the
        // duplicate check below is done on the cleaned name.
        default_name = new InvalidCharacters(_logger).RemoveFromFilename(default_name);

        //If name blank / cancelled then we do nothing
        if (!string.IsNullOrEmpty(default_name))
        {
            //does the name exist
            if (!_appContext.AppConfig.Reports.ContainsName(default_name))
            {
                var copyFrom = _appContext.AppConfig.Reports.ItemOrNullByName(copy_from_name);
                // When no stored report has the source name, a default ReportConfiguration is
                // cloned under the new name.
                var report = (copyFrom ?? new()).CloneAsNew(default_name);

                _appContext.AppConfig.Reports.Add(report);

                RefreshReportsList();
                // The new entry is selected without saving, since the previous report was saved
                // above; the handler then makes the new one current and saves the settings.
                SetCurrentReportWithoutSaving(report.Name);
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(@"Report name '" + default_name + @"' is already in use, please try another name.", "Name already exists");
            }
        }

        EnableDisableButtons(true);
    }

    /// <summary>
    /// Runs the saved report against the audit database. If the database can be initialised but
    /// does not exist yet, the user is asked first, and answering No cancels the run. A failed
    /// result shows its first error message.
    /// </summary>
    private void RunReport()
    {
        if (_auditDatabase.CanBeInitialised && !_auditDatabase.DatabaseExists)
        {
            var message = "Reports cannot be run until the audit database has been initialised. Initialise now?";
            if (MessageBox.Show(message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                InitialiseAuditDatabase();
            }
            else
            {
                return;
            }
        }

        // The checked columns are turned into SQL expressions right away with ToArray, so the lazy
        // query in GetDetailColumns reads the list as it is at this moment.
        var details = GetDetailColumns().ToArray();

        var reports = new AuditReports(_appContext, _auditDatabase, _logger);
        var result = reports.RunReport(
            GetReportType(),
            _reportCopy!,
            From_DateTimePicker.Value,
            To_DateTimePicker.Value,
            details);
        if (result.IsFailed)
        {
            LoggingNotification.LogWarningAndShowUser(@"Run Report failed: " + result.Errors.First().Message, ApplicationInstance.ApplicationInfo.ApplicationName);
        }
    }

    /// <summary>
    /// Finds the audit directory through AuditDirectoryQuery and hands it to AuditDatabaseUI, with
    /// this form as the owner of any prompts; the wait cursor covers both steps.
    /// </summary>
    private void InitialiseAuditDatabase()
    {
        Cursor = Cursors.WaitCursor;
        var query = new AuditDirectoryQuery(_appContext);
        var folder = query.Execute();

        var ui = new AuditDatabaseUI(_appContext, _logger);
        ui.InitialiseWithPrompts(folder, this);

        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Returns the SQL expressions for the checked items in list order, or an empty sequence when
    /// nothing is checked. The result is lazy and reads the list only when enumerated.
    /// </summary>
    private IEnumerable<string> GetDetailColumns()
    {
        if (DetailReport_ListView.CheckedItems.Count > 0)
        {
            // return a list of the checked items index (by column)
            return Enumerable.Range(0, DetailReport_ListView.Items.Count)
                .Where(i => DetailReport_ListView.Items[i].Checked)
                .Select(i => GetColumnNameSql(i));
        }

        return [];
    }

    /// <summary>
    /// Maps a detail-column index from FillDetailReportListView to a SQL select expression with a
    /// bracketed alias; for example, 2 gives "Job_Type as [Job Name]". Any index outside 0 to 25
    /// throws ArgumentException. Item 25 is labelled "Date Created" in the list but aliased as
    /// [File Date Created].
    /// </summary>
    internal static string GetColumnNameSql(int column_index)
    {
        string column_name_sql = column_index switch
        {
            0 => "Date_Time as [Date Processed]",
            1 => "ID",
            2 => "Job_Type as [Job Name]",
            3 => "Output_Filename as [Output Filename]",
            4 => "Number_Of_Pages as [Pages Processed]",
            5 => "Module_Type as [Module Type]",
            6 => "Other_Destination as [Other Destination]",
            7 => "Input_Filename as [Input Filename]",
            8 => "Input_Directory as [Input Folder]",
            9 => "Output_Directory as [Output Folder]",
            10 => "Output_Email_Address as [Output Email Address]",
            11 => "Output_FTPServer_Address as [Output FTP Server Address]",
            12 => "Output_File_Format as [Output Format]",
            13 => "Output_File_Size as [Output Size]",
            14 => "Elapsed_Time as [Elapsed Time]",
            15 => "Routing_Rulename as [Routing Rule Name]",
            16 => "Processed_By as [Processed By]",
            17 => "KFI_Index_File as [KFI Index File]",
            18 => "KFI_Index_File2 as [KFI Index File 2]",
            19 => "Key_Strokes as [Key Strokes]",
            20 => "Workstation_Name as [Workstation Name]",
            21 => "Operator_Name as [Operator Name]",
            22 => "Zone_Errors as [Zone Errors]",
            23 => "Scanner_Settings as [Scanner Settings]",
            24 => "Enhancement_Settings as [Enhancement Settings]",
            25 => "File_Creation_Date_Time as [File Date Created]",
            _ => throw new ArgumentException($"{nameof(column_index)} has no mapping for value {column_index}", nameof(column_index)),
        };

        return column_name_sql;
    }

    /// <summary>
    /// Sets the label, then rebuilds the combo with "(All)" at index 0 followed by the names sorted
    /// ignoring case, and selects "(All)". SaveReport depends on index 0 meaning no particular job
    /// or route.
    /// </summary>
    private void FillNameComboBox(string name_text, IEnumerable<string> names)
    {
        Job_Label.Text = name_text;

        var sorted = names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);

        JobName_ComboBox.Items.Clear();
        JobName_ComboBox.Items.Add("(All)");
        JobName_ComboBox.FillComboBox(sorted, canBeBlank: false);
        JobName_ComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// Disposes the designer container, which holds Main_ToolTip, before the base form is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportCriteria_Form));
            Name_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Name_Label = new System.Windows.Forms.Label();
            Reports_ComboBox = new System.Windows.Forms.ComboBox();
            New_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
            Copy_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
            Delete_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
            Criteria_GroupBox = new System.Windows.Forms.GroupBox();
            SelectCriteria_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            WorkType_GroupBox = new System.Windows.Forms.GroupBox();
            WorkType_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Outstanding_RadioButton = new System.Windows.Forms.RadioButton();
            InProgress_RadioButton = new System.Windows.Forms.RadioButton();
            Deleted_RadioButton = new System.Windows.Forms.RadioButton();
            Routed_RadioButton = new System.Windows.Forms.RadioButton();
            Completed_RadioButton = new System.Windows.Forms.RadioButton();
            ReportFormat_GroupBox = new System.Windows.Forms.GroupBox();
            ReportFormat_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            HTML_RadioButton = new System.Windows.Forms.RadioButton();
            CSVWith_RadioButton = new System.Windows.Forms.RadioButton();
            CSVWithout_RadioButton = new System.Windows.Forms.RadioButton();
            DetailReport_GroupBox = new System.Windows.Forms.GroupBox();
            DetailReport_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            SelectReportColumns_Label = new System.Windows.Forms.Label();
            SelectAll_CheckBox = new System.Windows.Forms.CheckBox();
            DetailReport_ListView = new System.Windows.Forms.ListView();
            Detail_ColumnHeader = new System.Windows.Forms.ColumnHeader();
            ReportOutput_GroupBox = new System.Windows.Forms.GroupBox();
            ReportOutput_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ReportOutput_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            DisplayOnly_RadioButton = new System.Windows.Forms.RadioButton();
            SaveToFolder_RadioButton = new System.Windows.Forms.RadioButton();
            Email_RadioButton = new System.Windows.Forms.RadioButton();
            ReportFolder_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ReportFolder_TextBox = new System.Windows.Forms.TextBox();
            Browse_Button = new System.Windows.Forms.Button();
            ReportFolder_Label = new System.Windows.Forms.Label();
            ReportOptions_GroupBox = new System.Windows.Forms.GroupBox();
            ReportOptions_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            FlowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            ScanningImport_RadioButton = new System.Windows.Forms.RadioButton();
            Routing_RadioButton = new System.Windows.Forms.RadioButton();
            FlowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            FileName_Label = new System.Windows.Forms.Label();
            FileName_TextBox = new System.Windows.Forms.TextBox();
            FlowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            Job_Label = new System.Windows.Forms.Label();
            JobName_ComboBox = new System.Windows.Forms.ComboBox();
            FlowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            PC_Label = new System.Windows.Forms.Label();
            PC_TextBox = new System.Windows.Forms.TextBox();
            User_Label = new System.Windows.Forms.Label();
            User_TextBox = new System.Windows.Forms.TextBox();
            FlowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            From_Label = new System.Windows.Forms.Label();
            From_DateTimePicker = new System.Windows.Forms.DateTimePicker();
            To_Label = new System.Windows.Forms.Label();
            To_DateTimePicker = new System.Windows.Forms.DateTimePicker();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Close_Button = new System.Windows.Forms.Button();
            RunReport_Button = new System.Windows.Forms.Button();
            SaveReport_Button = new System.Windows.Forms.Button();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Rename_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
            Name_FlowLayoutPanel.SuspendLayout();
            Criteria_GroupBox.SuspendLayout();
            SelectCriteria_TableLayoutPanel.SuspendLayout();
            WorkType_GroupBox.SuspendLayout();
            WorkType_FlowLayoutPanel.SuspendLayout();
            ReportFormat_GroupBox.SuspendLayout();
            ReportFormat_FlowLayoutPanel.SuspendLayout();
            DetailReport_GroupBox.SuspendLayout();
            DetailReport_TableLayoutPanel.SuspendLayout();
            ReportOutput_GroupBox.SuspendLayout();
            ReportOutput_TableLayoutPanel.SuspendLayout();
            ReportOutput_FlowLayoutPanel.SuspendLayout();
            ReportFolder_FlowLayoutPanel.SuspendLayout();
            ReportOptions_GroupBox.SuspendLayout();
            ReportOptions_TableLayoutPanel.SuspendLayout();
            FlowLayoutPanel3.SuspendLayout();
            FlowLayoutPanel7.SuspendLayout();
            FlowLayoutPanel4.SuspendLayout();
            FlowLayoutPanel6.SuspendLayout();
            FlowLayoutPanel5.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Name_FlowLayoutPanel
            // 
            Name_FlowLayoutPanel.AutoSize = true;
            Name_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Name_FlowLayoutPanel.Controls.Add(Name_Label);
            Name_FlowLayoutPanel.Controls.Add(Reports_ComboBox);
            Name_FlowLayoutPanel.Controls.Add(New_Button);
            Name_FlowLayoutPanel.Controls.Add(Copy_Button);
            Name_FlowLayoutPanel.Controls.Add(Rename_Button);
            Name_FlowLayoutPanel.Controls.Add(Delete_Button);
            Name_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Name_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Name_FlowLayoutPanel.Name = "Name_FlowLayoutPanel";
            Name_FlowLayoutPanel.Size = new System.Drawing.Size(728, 34);
            Name_FlowLayoutPanel.TabIndex = 0;
            Name_FlowLayoutPanel.WrapContents = false;
            // 
            // Name_Label
            // 
            Name_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Name_Label.AutoSize = true;
            Name_Label.Location = new System.Drawing.Point(3, 9);
            Name_Label.Name = "Name_Label";
            Name_Label.Size = new System.Drawing.Size(44, 15);
            Name_Label.TabIndex = 0;
            Name_Label.Text = "Name:";
            // 
            // Reports_ComboBox
            // 
            Reports_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Reports_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            Reports_ComboBox.FormattingEnabled = true;
            Reports_ComboBox.Location = new System.Drawing.Point(53, 6);
            Reports_ComboBox.Name = "Reports_ComboBox";
            Reports_ComboBox.Size = new System.Drawing.Size(341, 23);
            Reports_ComboBox.TabIndex = 1;
            Reports_ComboBox.SelectedIndexChanged += Reports_ComboBox_SelectedIndexChanged;
            // 
            // New_Button
            // 
            New_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            New_Button.AutoSize = true;
            New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            New_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("New_Button.Icon")));
            New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            New_Button.IconMargin = 6;
            New_Button.IconSize = 16;
            New_Button.Location = new System.Drawing.Point(400, 3);
            New_Button.MinimumSize = new System.Drawing.Size(70, 28);
            New_Button.Name = "New_Button";
            New_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            New_Button.Size = new System.Drawing.Size(70, 28);
            New_Button.TabIndex = 2;
            New_Button.Text = "New";
            New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            New_Button.UseVisualStyleBackColor = true;
            New_Button.Click += New_Button_Click;
            // 
            // Copy_Button
            // 
            Copy_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Copy_Button.AutoSize = true;
            Copy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Copy_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Copy_Button.Icon")));
            Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Copy_Button.IconMargin = 6;
            Copy_Button.IconSize = 16;
            Copy_Button.Location = new System.Drawing.Point(476, 3);
            Copy_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Copy_Button.Name = "Copy_Button";
            Copy_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Copy_Button.Size = new System.Drawing.Size(70, 28);
            Copy_Button.TabIndex = 3;
            Copy_Button.Text = "Copy";
            Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Copy_Button.UseVisualStyleBackColor = true;
            Copy_Button.Click += Copy_Button_Click;
            // 
            // Delete_Button
            // 
            Delete_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Delete_Button.AutoSize = true;
            Delete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Delete_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Delete_Button.Icon")));
            Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Delete_Button.IconMargin = 6;
            Delete_Button.IconSize = 16;
            Delete_Button.Location = new System.Drawing.Point(643, 3);
            Delete_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Delete_Button.Name = "Delete_Button";
            Delete_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Delete_Button.Size = new System.Drawing.Size(73, 28);
            Delete_Button.TabIndex = 5;
            Delete_Button.Text = "Delete";
            Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Delete_Button.UseVisualStyleBackColor = true;
            Delete_Button.Click += Delete_Button_Click;
            // 
            // Criteria_GroupBox
            // 
            Criteria_GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            Criteria_GroupBox.Controls.Add(SelectCriteria_TableLayoutPanel);
            Criteria_GroupBox.Location = new System.Drawing.Point(3, 43);
            Criteria_GroupBox.Name = "Criteria_GroupBox";
            Criteria_GroupBox.Size = new System.Drawing.Size(728, 474);
            Criteria_GroupBox.TabIndex = 1;
            Criteria_GroupBox.TabStop = false;
            Criteria_GroupBox.Text = "Select Criteria";
            // 
            // SelectCriteria_TableLayoutPanel
            // 
            SelectCriteria_TableLayoutPanel.AutoSize = true;
            SelectCriteria_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SelectCriteria_TableLayoutPanel.ColumnCount = 2;
            SelectCriteria_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            SelectCriteria_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            SelectCriteria_TableLayoutPanel.Controls.Add(WorkType_GroupBox, 0, 0);
            SelectCriteria_TableLayoutPanel.Controls.Add(ReportFormat_GroupBox, 0, 3);
            SelectCriteria_TableLayoutPanel.Controls.Add(DetailReport_GroupBox, 1, 1);
            SelectCriteria_TableLayoutPanel.Controls.Add(ReportOutput_GroupBox, 0, 2);
            SelectCriteria_TableLayoutPanel.Controls.Add(ReportOptions_GroupBox, 0, 1);
            SelectCriteria_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            SelectCriteria_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            SelectCriteria_TableLayoutPanel.Name = "SelectCriteria_TableLayoutPanel";
            SelectCriteria_TableLayoutPanel.RowCount = 4;
            SelectCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SelectCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SelectCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SelectCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SelectCriteria_TableLayoutPanel.Size = new System.Drawing.Size(722, 454);
            SelectCriteria_TableLayoutPanel.TabIndex = 5;
            // 
            // WorkType_GroupBox
            // 
            WorkType_GroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            SelectCriteria_TableLayoutPanel.SetColumnSpan(WorkType_GroupBox, 2);
            WorkType_GroupBox.Controls.Add(WorkType_FlowLayoutPanel);
            WorkType_GroupBox.Location = new System.Drawing.Point(3, 3);
            WorkType_GroupBox.Name = "WorkType_GroupBox";
            WorkType_GroupBox.Size = new System.Drawing.Size(716, 55);
            WorkType_GroupBox.TabIndex = 0;
            WorkType_GroupBox.TabStop = false;
            WorkType_GroupBox.Text = "Work Type";
            // 
            // WorkType_FlowLayoutPanel
            // 
            WorkType_FlowLayoutPanel.AutoSize = true;
            WorkType_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            WorkType_FlowLayoutPanel.Controls.Add(Outstanding_RadioButton);
            WorkType_FlowLayoutPanel.Controls.Add(InProgress_RadioButton);
            WorkType_FlowLayoutPanel.Controls.Add(Deleted_RadioButton);
            WorkType_FlowLayoutPanel.Controls.Add(Routed_RadioButton);
            WorkType_FlowLayoutPanel.Controls.Add(Completed_RadioButton);
            WorkType_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            WorkType_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            WorkType_FlowLayoutPanel.Name = "WorkType_FlowLayoutPanel";
            WorkType_FlowLayoutPanel.Size = new System.Drawing.Size(710, 35);
            WorkType_FlowLayoutPanel.TabIndex = 0;
            // 
            // Outstanding_RadioButton
            // 
            Outstanding_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Outstanding_RadioButton.AutoSize = true;
            Outstanding_RadioButton.Location = new System.Drawing.Point(3, 3);
            Outstanding_RadioButton.Name = "Outstanding_RadioButton";
            Outstanding_RadioButton.Size = new System.Drawing.Size(91, 19);
            Outstanding_RadioButton.TabIndex = 0;
            Outstanding_RadioButton.TabStop = true;
            Outstanding_RadioButton.Text = "Outstanding";
            Outstanding_RadioButton.UseVisualStyleBackColor = true;
            Outstanding_RadioButton.CheckedChanged += Outstanding_RadioButton_CheckedChanged;
            // 
            // InProgress_RadioButton
            // 
            InProgress_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            InProgress_RadioButton.AutoSize = true;
            InProgress_RadioButton.Location = new System.Drawing.Point(100, 3);
            InProgress_RadioButton.Name = "InProgress_RadioButton";
            InProgress_RadioButton.Size = new System.Drawing.Size(87, 19);
            InProgress_RadioButton.TabIndex = 1;
            InProgress_RadioButton.TabStop = true;
            InProgress_RadioButton.Text = "In Progress";
            InProgress_RadioButton.UseVisualStyleBackColor = true;
            InProgress_RadioButton.CheckedChanged += InProgress_RadioButton_CheckedChanged;
            // 
            // Deleted_RadioButton
            // 
            Deleted_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Deleted_RadioButton.AutoSize = true;
            Deleted_RadioButton.Location = new System.Drawing.Point(193, 3);
            Deleted_RadioButton.Name = "Deleted_RadioButton";
            Deleted_RadioButton.Size = new System.Drawing.Size(68, 19);
            Deleted_RadioButton.TabIndex = 2;
            Deleted_RadioButton.TabStop = true;
            Deleted_RadioButton.Text = "Deleted";
            Deleted_RadioButton.UseVisualStyleBackColor = true;
            Deleted_RadioButton.CheckedChanged += Deleted_RadioButton_CheckedChanged;
            // 
            // Routed_RadioButton
            // 
            Routed_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Routed_RadioButton.AutoSize = true;
            Routed_RadioButton.Location = new System.Drawing.Point(267, 3);
            Routed_RadioButton.Name = "Routed_RadioButton";
            Routed_RadioButton.Size = new System.Drawing.Size(65, 19);
            Routed_RadioButton.TabIndex = 3;
            Routed_RadioButton.TabStop = true;
            Routed_RadioButton.Text = "Routed";
            Routed_RadioButton.UseVisualStyleBackColor = true;
            Routed_RadioButton.CheckedChanged += Routed_RadioButton_CheckedChanged;
            // 
            // Completed_RadioButton
            // 
            Completed_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Completed_RadioButton.AutoSize = true;
            Completed_RadioButton.Location = new System.Drawing.Point(338, 3);
            Completed_RadioButton.Name = "Completed_RadioButton";
            Completed_RadioButton.Size = new System.Drawing.Size(85, 19);
            Completed_RadioButton.TabIndex = 4;
            Completed_RadioButton.TabStop = true;
            Completed_RadioButton.Text = "Completed";
            Completed_RadioButton.UseVisualStyleBackColor = true;
            Completed_RadioButton.CheckedChanged += Completed_RadioButton_CheckedChanged;
            // 
            // ReportFormat_GroupBox
            // 
            ReportFormat_GroupBox.AutoSize = true;
            ReportFormat_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportFormat_GroupBox.Controls.Add(ReportFormat_FlowLayoutPanel);
            ReportFormat_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportFormat_GroupBox.Location = new System.Drawing.Point(3, 360);
            ReportFormat_GroupBox.Name = "ReportFormat_GroupBox";
            ReportFormat_GroupBox.Size = new System.Drawing.Size(409, 91);
            ReportFormat_GroupBox.TabIndex = 3;
            ReportFormat_GroupBox.TabStop = false;
            ReportFormat_GroupBox.Text = "Report Format";
            // 
            // ReportFormat_FlowLayoutPanel
            // 
            ReportFormat_FlowLayoutPanel.AutoSize = true;
            ReportFormat_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportFormat_FlowLayoutPanel.Controls.Add(HTML_RadioButton);
            ReportFormat_FlowLayoutPanel.Controls.Add(CSVWith_RadioButton);
            ReportFormat_FlowLayoutPanel.Controls.Add(CSVWithout_RadioButton);
            ReportFormat_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportFormat_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ReportFormat_FlowLayoutPanel.Name = "ReportFormat_FlowLayoutPanel";
            ReportFormat_FlowLayoutPanel.Size = new System.Drawing.Size(403, 71);
            ReportFormat_FlowLayoutPanel.TabIndex = 0;
            ReportFormat_FlowLayoutPanel.WrapContents = false;
            // 
            // HTML_RadioButton
            // 
            HTML_RadioButton.AutoSize = true;
            HTML_RadioButton.Location = new System.Drawing.Point(3, 3);
            HTML_RadioButton.Name = "HTML_RadioButton";
            HTML_RadioButton.Size = new System.Drawing.Size(59, 19);
            HTML_RadioButton.TabIndex = 0;
            HTML_RadioButton.TabStop = true;
            HTML_RadioButton.Text = "HTML";
            HTML_RadioButton.UseVisualStyleBackColor = true;
            // 
            // CSVWith_RadioButton
            // 
            CSVWith_RadioButton.AutoSize = true;
            CSVWith_RadioButton.Location = new System.Drawing.Point(68, 3);
            CSVWith_RadioButton.Name = "CSVWith_RadioButton";
            CSVWith_RadioButton.Size = new System.Drawing.Size(109, 19);
            CSVWith_RadioButton.TabIndex = 1;
            CSVWith_RadioButton.TabStop = true;
            CSVWith_RadioButton.Text = "CSV (with titles)";
            CSVWith_RadioButton.UseVisualStyleBackColor = true;
            // 
            // CSVWithout_RadioButton
            // 
            CSVWithout_RadioButton.AutoSize = true;
            CSVWithout_RadioButton.Location = new System.Drawing.Point(183, 3);
            CSVWithout_RadioButton.Name = "CSVWithout_RadioButton";
            CSVWithout_RadioButton.Size = new System.Drawing.Size(183, 19);
            CSVWithout_RadioButton.TabIndex = 2;
            CSVWithout_RadioButton.TabStop = true;
            CSVWithout_RadioButton.Text = "CSV (without titles, summary)";
            CSVWithout_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DetailReport_GroupBox
            // 
            DetailReport_GroupBox.AutoSize = true;
            DetailReport_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DetailReport_GroupBox.Controls.Add(DetailReport_TableLayoutPanel);
            DetailReport_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            DetailReport_GroupBox.Location = new System.Drawing.Point(418, 64);
            DetailReport_GroupBox.Name = "DetailReport_GroupBox";
            SelectCriteria_TableLayoutPanel.SetRowSpan(DetailReport_GroupBox, 3);
            DetailReport_GroupBox.Size = new System.Drawing.Size(301, 387);
            DetailReport_GroupBox.TabIndex = 4;
            DetailReport_GroupBox.TabStop = false;
            DetailReport_GroupBox.Text = "Detail Report";
            // 
            // DetailReport_TableLayoutPanel
            // 
            DetailReport_TableLayoutPanel.AutoSize = true;
            DetailReport_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DetailReport_TableLayoutPanel.ColumnCount = 1;
            DetailReport_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            DetailReport_TableLayoutPanel.Controls.Add(SelectReportColumns_Label, 0, 0);
            DetailReport_TableLayoutPanel.Controls.Add(SelectAll_CheckBox, 0, 2);
            DetailReport_TableLayoutPanel.Controls.Add(DetailReport_ListView, 0, 1);
            DetailReport_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            DetailReport_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            DetailReport_TableLayoutPanel.Name = "DetailReport_TableLayoutPanel";
            DetailReport_TableLayoutPanel.RowCount = 3;
            DetailReport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            DetailReport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            DetailReport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            DetailReport_TableLayoutPanel.Size = new System.Drawing.Size(295, 367);
            DetailReport_TableLayoutPanel.TabIndex = 3;
            // 
            // SelectReportColumns_Label
            // 
            SelectReportColumns_Label.AutoSize = true;
            SelectReportColumns_Label.Location = new System.Drawing.Point(3, 0);
            SelectReportColumns_Label.Name = "SelectReportColumns_Label";
            SelectReportColumns_Label.Size = new System.Drawing.Size(133, 15);
            SelectReportColumns_Label.TabIndex = 0;
            SelectReportColumns_Label.Text = "Select Report Columns";
            // 
            // SelectAll_CheckBox
            // 
            SelectAll_CheckBox.AutoSize = true;
            SelectAll_CheckBox.Location = new System.Drawing.Point(3, 322);
            SelectAll_CheckBox.Name = "SelectAll_CheckBox";
            SelectAll_CheckBox.Size = new System.Drawing.Size(76, 19);
            SelectAll_CheckBox.TabIndex = 2;
            SelectAll_CheckBox.Text = "Select All";
            SelectAll_CheckBox.UseVisualStyleBackColor = true;
            SelectAll_CheckBox.CheckedChanged += SelectAll_CheckBox_CheckedChanged;
            // 
            // DetailReport_ListView
            // 
            DetailReport_ListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DetailReport_ListView.CheckBoxes = true;
            DetailReport_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { Detail_ColumnHeader });
            DetailReport_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            DetailReport_ListView.Location = new System.Drawing.Point(3, 18);
            DetailReport_ListView.Name = "DetailReport_ListView";
            DetailReport_ListView.Size = new System.Drawing.Size(289, 298);
            DetailReport_ListView.TabIndex = 1;
            DetailReport_ListView.UseCompatibleStateImageBehavior = false;
            DetailReport_ListView.View = System.Windows.Forms.View.Details;
            // 
            // Detail_ColumnHeader
            // 
            Detail_ColumnHeader.Text = "";
            Detail_ColumnHeader.Width = 181;
            // 
            // ReportOutput_GroupBox
            // 
            ReportOutput_GroupBox.AutoSize = true;
            ReportOutput_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportOutput_GroupBox.Controls.Add(ReportOutput_TableLayoutPanel);
            ReportOutput_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportOutput_GroupBox.Location = new System.Drawing.Point(3, 255);
            ReportOutput_GroupBox.Name = "ReportOutput_GroupBox";
            ReportOutput_GroupBox.Size = new System.Drawing.Size(409, 99);
            ReportOutput_GroupBox.TabIndex = 2;
            ReportOutput_GroupBox.TabStop = false;
            ReportOutput_GroupBox.Text = "Report Output";
            // 
            // ReportOutput_TableLayoutPanel
            // 
            ReportOutput_TableLayoutPanel.AutoSize = true;
            ReportOutput_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportOutput_TableLayoutPanel.ColumnCount = 1;
            ReportOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ReportOutput_TableLayoutPanel.Controls.Add(ReportOutput_FlowLayoutPanel, 0, 0);
            ReportOutput_TableLayoutPanel.Controls.Add(ReportFolder_FlowLayoutPanel, 0, 2);
            ReportOutput_TableLayoutPanel.Controls.Add(ReportFolder_Label, 0, 1);
            ReportOutput_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportOutput_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ReportOutput_TableLayoutPanel.Name = "ReportOutput_TableLayoutPanel";
            ReportOutput_TableLayoutPanel.RowCount = 3;
            ReportOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOutput_TableLayoutPanel.Size = new System.Drawing.Size(403, 79);
            ReportOutput_TableLayoutPanel.TabIndex = 5;
            // 
            // ReportOutput_FlowLayoutPanel
            // 
            ReportOutput_FlowLayoutPanel.AutoSize = true;
            ReportOutput_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportOutput_FlowLayoutPanel.Controls.Add(DisplayOnly_RadioButton);
            ReportOutput_FlowLayoutPanel.Controls.Add(SaveToFolder_RadioButton);
            ReportOutput_FlowLayoutPanel.Controls.Add(Email_RadioButton);
            ReportOutput_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportOutput_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            ReportOutput_FlowLayoutPanel.Name = "ReportOutput_FlowLayoutPanel";
            ReportOutput_FlowLayoutPanel.Size = new System.Drawing.Size(397, 25);
            ReportOutput_FlowLayoutPanel.TabIndex = 0;
            ReportOutput_FlowLayoutPanel.WrapContents = false;
            // 
            // DisplayOnly_RadioButton
            // 
            DisplayOnly_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DisplayOnly_RadioButton.AutoSize = true;
            DisplayOnly_RadioButton.Location = new System.Drawing.Point(3, 3);
            DisplayOnly_RadioButton.Name = "DisplayOnly_RadioButton";
            DisplayOnly_RadioButton.Size = new System.Drawing.Size(92, 19);
            DisplayOnly_RadioButton.TabIndex = 0;
            DisplayOnly_RadioButton.TabStop = true;
            DisplayOnly_RadioButton.Text = "Display Only";
            DisplayOnly_RadioButton.UseVisualStyleBackColor = true;
            DisplayOnly_RadioButton.CheckedChanged += DisplayOnly_RadioButton_CheckedChanged;
            // 
            // SaveToFolder_RadioButton
            // 
            SaveToFolder_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SaveToFolder_RadioButton.AutoSize = true;
            SaveToFolder_RadioButton.Location = new System.Drawing.Point(101, 3);
            SaveToFolder_RadioButton.Name = "SaveToFolder_RadioButton";
            SaveToFolder_RadioButton.Size = new System.Drawing.Size(107, 19);
            SaveToFolder_RadioButton.TabIndex = 1;
            SaveToFolder_RadioButton.TabStop = true;
            SaveToFolder_RadioButton.Text = "Save To Folder";
            SaveToFolder_RadioButton.UseVisualStyleBackColor = true;
            SaveToFolder_RadioButton.CheckedChanged += SaveToFolder_RadioButton_CheckedChanged;
            // 
            // Email_RadioButton
            // 
            Email_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Email_RadioButton.AutoSize = true;
            Email_RadioButton.Location = new System.Drawing.Point(214, 3);
            Email_RadioButton.Name = "Email_RadioButton";
            Email_RadioButton.Size = new System.Drawing.Size(57, 19);
            Email_RadioButton.TabIndex = 2;
            Email_RadioButton.TabStop = true;
            Email_RadioButton.Text = "Email";
            Email_RadioButton.UseVisualStyleBackColor = true;
            Email_RadioButton.CheckedChanged += Email_RadioButton_CheckedChanged;
            // 
            // ReportFolder_FlowLayoutPanel
            // 
            ReportFolder_FlowLayoutPanel.AutoSize = true;
            ReportFolder_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportFolder_FlowLayoutPanel.Controls.Add(ReportFolder_TextBox);
            ReportFolder_FlowLayoutPanel.Controls.Add(Browse_Button);
            ReportFolder_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportFolder_FlowLayoutPanel.Location = new System.Drawing.Point(3, 49);
            ReportFolder_FlowLayoutPanel.Name = "ReportFolder_FlowLayoutPanel";
            ReportFolder_FlowLayoutPanel.Size = new System.Drawing.Size(397, 27);
            ReportFolder_FlowLayoutPanel.TabIndex = 4;
            ReportFolder_FlowLayoutPanel.WrapContents = false;
            // 
            // ReportFolder_TextBox
            // 
            ReportFolder_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReportFolder_TextBox.Location = new System.Drawing.Point(3, 3);
            ReportFolder_TextBox.Name = "ReportFolder_TextBox";
            ReportFolder_TextBox.Size = new System.Drawing.Size(301, 21);
            ReportFolder_TextBox.TabIndex = 2;
            // 
            // Browse_Button
            // 
            Browse_Button.Location = new System.Drawing.Point(307, 3);
            Browse_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            Browse_Button.Name = "Browse_Button";
            Browse_Button.Size = new System.Drawing.Size(30, 21);
            Browse_Button.TabIndex = 3;
            Browse_Button.Text = "...";
            Browse_Button.UseVisualStyleBackColor = true;
            Browse_Button.Click += Browse_Button_Click;
            // 
            // ReportFolder_Label
            // 
            ReportFolder_Label.AutoSize = true;
            ReportFolder_Label.Location = new System.Drawing.Point(3, 31);
            ReportFolder_Label.Name = "ReportFolder_Label";
            ReportFolder_Label.Size = new System.Drawing.Size(82, 15);
            ReportFolder_Label.TabIndex = 1;
            ReportFolder_Label.Text = "Report Folder";
            // 
            // ReportOptions_GroupBox
            // 
            ReportOptions_GroupBox.AutoSize = true;
            ReportOptions_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportOptions_GroupBox.Controls.Add(ReportOptions_TableLayoutPanel);
            ReportOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportOptions_GroupBox.Location = new System.Drawing.Point(3, 64);
            ReportOptions_GroupBox.Name = "ReportOptions_GroupBox";
            ReportOptions_GroupBox.Size = new System.Drawing.Size(409, 185);
            ReportOptions_GroupBox.TabIndex = 1;
            ReportOptions_GroupBox.TabStop = false;
            // 
            // ReportOptions_TableLayoutPanel
            // 
            ReportOptions_TableLayoutPanel.AutoSize = true;
            ReportOptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReportOptions_TableLayoutPanel.ColumnCount = 1;
            ReportOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ReportOptions_TableLayoutPanel.Controls.Add(FlowLayoutPanel3, 0, 0);
            ReportOptions_TableLayoutPanel.Controls.Add(FlowLayoutPanel7, 0, 4);
            ReportOptions_TableLayoutPanel.Controls.Add(FlowLayoutPanel4, 0, 1);
            ReportOptions_TableLayoutPanel.Controls.Add(FlowLayoutPanel6, 0, 3);
            ReportOptions_TableLayoutPanel.Controls.Add(FlowLayoutPanel5, 0, 2);
            ReportOptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ReportOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ReportOptions_TableLayoutPanel.Name = "ReportOptions_TableLayoutPanel";
            ReportOptions_TableLayoutPanel.RowCount = 5;
            ReportOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ReportOptions_TableLayoutPanel.Size = new System.Drawing.Size(403, 165);
            ReportOptions_TableLayoutPanel.TabIndex = 5;
            // 
            // FlowLayoutPanel3
            // 
            FlowLayoutPanel3.AutoSize = true;
            FlowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel3.Controls.Add(ScanningImport_RadioButton);
            FlowLayoutPanel3.Controls.Add(Routing_RadioButton);
            FlowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            FlowLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            FlowLayoutPanel3.Name = "FlowLayoutPanel3";
            FlowLayoutPanel3.Size = new System.Drawing.Size(397, 25);
            FlowLayoutPanel3.TabIndex = 0;
            FlowLayoutPanel3.WrapContents = false;
            // 
            // ScanningImport_RadioButton
            // 
            ScanningImport_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ScanningImport_RadioButton.AutoSize = true;
            ScanningImport_RadioButton.Location = new System.Drawing.Point(3, 3);
            ScanningImport_RadioButton.Name = "ScanningImport_RadioButton";
            ScanningImport_RadioButton.Size = new System.Drawing.Size(115, 19);
            ScanningImport_RadioButton.TabIndex = 0;
            ScanningImport_RadioButton.TabStop = true;
            ScanningImport_RadioButton.Text = "Scanning/Import";
            ScanningImport_RadioButton.UseVisualStyleBackColor = true;
            ScanningImport_RadioButton.CheckedChanged += ScanningImport_RadioButton_CheckedChanged;
            // 
            // Routing_RadioButton
            // 
            Routing_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Routing_RadioButton.AutoSize = true;
            Routing_RadioButton.Location = new System.Drawing.Point(124, 3);
            Routing_RadioButton.Name = "Routing_RadioButton";
            Routing_RadioButton.Size = new System.Drawing.Size(68, 19);
            Routing_RadioButton.TabIndex = 1;
            Routing_RadioButton.TabStop = true;
            Routing_RadioButton.Text = "Routing";
            Routing_RadioButton.UseVisualStyleBackColor = true;
            Routing_RadioButton.CheckedChanged += Routing_RadioButton_CheckedChanged;
            // 
            // FlowLayoutPanel7
            // 
            FlowLayoutPanel7.AutoSize = true;
            FlowLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel7.Controls.Add(FileName_Label);
            FlowLayoutPanel7.Controls.Add(FileName_TextBox);
            FlowLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            FlowLayoutPanel7.Location = new System.Drawing.Point(3, 135);
            FlowLayoutPanel7.Name = "FlowLayoutPanel7";
            FlowLayoutPanel7.Size = new System.Drawing.Size(397, 27);
            FlowLayoutPanel7.TabIndex = 4;
            FlowLayoutPanel7.WrapContents = false;
            // 
            // FileName_Label
            // 
            FileName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FileName_Label.AutoSize = true;
            FileName_Label.Location = new System.Drawing.Point(3, 6);
            FileName_Label.Name = "FileName_Label";
            FileName_Label.Size = new System.Drawing.Size(113, 15);
            FileName_Label.TabIndex = 0;
            FileName_Label.Text = "Filter By File Name:";
            // 
            // FileName_TextBox
            // 
            FileName_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FileName_TextBox.Location = new System.Drawing.Point(122, 3);
            FileName_TextBox.Name = "FileName_TextBox";
            FileName_TextBox.Size = new System.Drawing.Size(272, 21);
            FileName_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(FileName_TextBox, "filter results by entering a expected output filename. Leave blank for all Files (Also accepts wildcards * & %)");
            // 
            // FlowLayoutPanel4
            // 
            FlowLayoutPanel4.AutoSize = true;
            FlowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel4.Controls.Add(Job_Label);
            FlowLayoutPanel4.Controls.Add(JobName_ComboBox);
            FlowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            FlowLayoutPanel4.Location = new System.Drawing.Point(3, 34);
            FlowLayoutPanel4.Name = "FlowLayoutPanel4";
            FlowLayoutPanel4.Size = new System.Drawing.Size(397, 29);
            FlowLayoutPanel4.TabIndex = 1;
            FlowLayoutPanel4.WrapContents = false;
            // 
            // Job_Label
            // 
            Job_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Job_Label.AutoSize = true;
            Job_Label.Location = new System.Drawing.Point(3, 7);
            Job_Label.Name = "Job_Label";
            Job_Label.Size = new System.Drawing.Size(30, 15);
            Job_Label.TabIndex = 0;
            Job_Label.Text = "Job:";
            // 
            // JobName_ComboBox
            // 
            JobName_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            JobName_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            JobName_ComboBox.FormattingEnabled = true;
            JobName_ComboBox.Location = new System.Drawing.Point(39, 3);
            JobName_ComboBox.Name = "JobName_ComboBox";
            JobName_ComboBox.Size = new System.Drawing.Size(291, 23);
            JobName_ComboBox.TabIndex = 1;
            // 
            // FlowLayoutPanel6
            // 
            FlowLayoutPanel6.AutoSize = true;
            FlowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel6.Controls.Add(PC_Label);
            FlowLayoutPanel6.Controls.Add(PC_TextBox);
            FlowLayoutPanel6.Controls.Add(User_Label);
            FlowLayoutPanel6.Controls.Add(User_TextBox);
            FlowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            FlowLayoutPanel6.Location = new System.Drawing.Point(3, 102);
            FlowLayoutPanel6.Name = "FlowLayoutPanel6";
            FlowLayoutPanel6.Size = new System.Drawing.Size(397, 27);
            FlowLayoutPanel6.TabIndex = 3;
            FlowLayoutPanel6.WrapContents = false;
            // 
            // PC_Label
            // 
            PC_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            PC_Label.AutoSize = true;
            PC_Label.Location = new System.Drawing.Point(3, 6);
            PC_Label.Name = "PC_Label";
            PC_Label.Size = new System.Drawing.Size(26, 15);
            PC_Label.TabIndex = 0;
            PC_Label.Text = "PC:";
            // 
            // PC_TextBox
            // 
            PC_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            PC_TextBox.Location = new System.Drawing.Point(35, 3);
            PC_TextBox.Name = "PC_TextBox";
            PC_TextBox.Size = new System.Drawing.Size(116, 21);
            PC_TextBox.TabIndex = 1;
            // 
            // User_Label
            // 
            User_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            User_Label.AutoSize = true;
            User_Label.Location = new System.Drawing.Point(157, 6);
            User_Label.Name = "User_Label";
            User_Label.Size = new System.Drawing.Size(36, 15);
            User_Label.TabIndex = 2;
            User_Label.Text = "User:";
            // 
            // User_TextBox
            // 
            User_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            User_TextBox.Location = new System.Drawing.Point(199, 3);
            User_TextBox.Name = "User_TextBox";
            User_TextBox.Size = new System.Drawing.Size(116, 21);
            User_TextBox.TabIndex = 3;
            // 
            // FlowLayoutPanel5
            // 
            FlowLayoutPanel5.AutoSize = true;
            FlowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel5.Controls.Add(From_Label);
            FlowLayoutPanel5.Controls.Add(From_DateTimePicker);
            FlowLayoutPanel5.Controls.Add(To_Label);
            FlowLayoutPanel5.Controls.Add(To_DateTimePicker);
            FlowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            FlowLayoutPanel5.Location = new System.Drawing.Point(3, 69);
            FlowLayoutPanel5.Name = "FlowLayoutPanel5";
            FlowLayoutPanel5.Size = new System.Drawing.Size(397, 27);
            FlowLayoutPanel5.TabIndex = 2;
            FlowLayoutPanel5.WrapContents = false;
            // 
            // From_Label
            // 
            From_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            From_Label.AutoSize = true;
            From_Label.Location = new System.Drawing.Point(3, 6);
            From_Label.Name = "From_Label";
            From_Label.Size = new System.Drawing.Size(39, 15);
            From_Label.TabIndex = 0;
            From_Label.Text = "From:";
            // 
            // From_DateTimePicker
            // 
            From_DateTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            From_DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            From_DateTimePicker.Location = new System.Drawing.Point(48, 3);
            From_DateTimePicker.Name = "From_DateTimePicker";
            From_DateTimePicker.Size = new System.Drawing.Size(110, 21);
            From_DateTimePicker.TabIndex = 1;
            // 
            // To_Label
            // 
            To_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            To_Label.AutoSize = true;
            To_Label.Location = new System.Drawing.Point(164, 6);
            To_Label.Name = "To_Label";
            To_Label.Size = new System.Drawing.Size(24, 15);
            To_Label.TabIndex = 2;
            To_Label.Text = "To:";
            // 
            // To_DateTimePicker
            // 
            To_DateTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            To_DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            To_DateTimePicker.Location = new System.Drawing.Point(194, 3);
            To_DateTimePicker.Name = "To_DateTimePicker";
            To_DateTimePicker.Size = new System.Drawing.Size(110, 21);
            To_DateTimePicker.TabIndex = 3;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
            Buttons_FlowLayoutPanel.Controls.Add(RunReport_Button);
            Buttons_FlowLayoutPanel.Controls.Add(SaveReport_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 526);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(728, 37);
            Buttons_FlowLayoutPanel.TabIndex = 2;
            // 
            // Close_Button
            // 
            Close_Button.AutoSize = true;
            Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close_Button.Location = new System.Drawing.Point(637, 3);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new System.Drawing.Size(88, 31);
            Close_Button.TabIndex = 0;
            Close_Button.Text = "&Close";
            Close_Button.UseVisualStyleBackColor = true;
            // 
            // RunReport_Button
            // 
            RunReport_Button.AutoSize = true;
            RunReport_Button.Location = new System.Drawing.Point(537, 3);
            RunReport_Button.Name = "RunReport_Button";
            RunReport_Button.Size = new System.Drawing.Size(94, 31);
            RunReport_Button.TabIndex = 1;
            RunReport_Button.Text = "&Run Report";
            RunReport_Button.UseVisualStyleBackColor = true;
            RunReport_Button.Click += RunReport_Button_Click;
            // 
            // SaveReport_Button
            // 
            SaveReport_Button.AutoSize = true;
            SaveReport_Button.Location = new System.Drawing.Point(431, 3);
            SaveReport_Button.Name = "SaveReport_Button";
            SaveReport_Button.Size = new System.Drawing.Size(100, 31);
            SaveReport_Button.TabIndex = 2;
            SaveReport_Button.Text = "&Save Report";
            SaveReport_Button.UseVisualStyleBackColor = true;
            SaveReport_Button.Click += SaveReport_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Name_FlowLayoutPanel, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Criteria_GroupBox, 0, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(734, 566);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Rename_Button
            // 
            Rename_Button.AutoSize = true;
            Rename_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Rename_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Rename_Button.Icon")));
            Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Rename_Button.IconMargin = 6;
            Rename_Button.IconSize = 16;
            Rename_Button.Location = new System.Drawing.Point(552, 3);
            Rename_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Rename_Button.Name = "Rename_Button";
            Rename_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Rename_Button.Size = new System.Drawing.Size(85, 28);
            Rename_Button.TabIndex = 4;
            Rename_Button.Text = "Rename";
            Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Main_ToolTip.SetToolTip(Rename_Button, "Rename the selected report");
            Rename_Button.UseVisualStyleBackColor = true;
            Rename_Button.Click += Rename_Button_Click;
            // 
            // ReportCriteria_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(734, 566);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(750, 604);
            Name = "ReportCriteria_Form";
            Text = "Report Criteria";
            Name_FlowLayoutPanel.ResumeLayout(false);
            Name_FlowLayoutPanel.PerformLayout();
            Criteria_GroupBox.ResumeLayout(false);
            Criteria_GroupBox.PerformLayout();
            SelectCriteria_TableLayoutPanel.ResumeLayout(false);
            SelectCriteria_TableLayoutPanel.PerformLayout();
            WorkType_GroupBox.ResumeLayout(false);
            WorkType_GroupBox.PerformLayout();
            WorkType_FlowLayoutPanel.ResumeLayout(false);
            WorkType_FlowLayoutPanel.PerformLayout();
            ReportFormat_GroupBox.ResumeLayout(false);
            ReportFormat_GroupBox.PerformLayout();
            ReportFormat_FlowLayoutPanel.ResumeLayout(false);
            ReportFormat_FlowLayoutPanel.PerformLayout();
            DetailReport_GroupBox.ResumeLayout(false);
            DetailReport_GroupBox.PerformLayout();
            DetailReport_TableLayoutPanel.ResumeLayout(false);
            DetailReport_TableLayoutPanel.PerformLayout();
            ReportOutput_GroupBox.ResumeLayout(false);
            ReportOutput_GroupBox.PerformLayout();
            ReportOutput_TableLayoutPanel.ResumeLayout(false);
            ReportOutput_TableLayoutPanel.PerformLayout();
            ReportOutput_FlowLayoutPanel.ResumeLayout(false);
            ReportOutput_FlowLayoutPanel.PerformLayout();
            ReportFolder_FlowLayoutPanel.ResumeLayout(false);
            ReportFolder_FlowLayoutPanel.PerformLayout();
            ReportOptions_GroupBox.ResumeLayout(false);
            ReportOptions_GroupBox.PerformLayout();
            ReportOptions_TableLayoutPanel.ResumeLayout(false);
            ReportOptions_TableLayoutPanel.PerformLayout();
            FlowLayoutPanel3.ResumeLayout(false);
            FlowLayoutPanel3.PerformLayout();
            FlowLayoutPanel7.ResumeLayout(false);
            FlowLayoutPanel7.PerformLayout();
            FlowLayoutPanel4.ResumeLayout(false);
            FlowLayoutPanel4.PerformLayout();
            FlowLayoutPanel6.ResumeLayout(false);
            FlowLayoutPanel6.PerformLayout();
            FlowLayoutPanel5.ResumeLayout(false);
            FlowLayoutPanel5.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
    }
    #endregion

    /// <summary>
    /// Designer container created in InitializeComponent and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;
    private System.Windows.Forms.FlowLayoutPanel Name_FlowLayoutPanel;
    private System.Windows.Forms.Label Name_Label;
    /// <summary>
    /// A DropDownList combo box, so its text can only be one of the listed report names, and
    /// setting Text selects the matching item.
    /// </summary>
    private System.Windows.Forms.ComboBox Reports_ComboBox;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton New_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Copy_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Delete_Button;
    private System.Windows.Forms.GroupBox Criteria_GroupBox;
    private System.Windows.Forms.GroupBox WorkType_GroupBox;
    private System.Windows.Forms.FlowLayoutPanel WorkType_FlowLayoutPanel;
    private System.Windows.Forms.RadioButton Outstanding_RadioButton;
    private System.Windows.Forms.RadioButton InProgress_RadioButton;
    private System.Windows.Forms.RadioButton Deleted_RadioButton;
    private System.Windows.Forms.RadioButton Routed_RadioButton;
    private System.Windows.Forms.RadioButton Completed_RadioButton;
    private System.Windows.Forms.GroupBox ReportOptions_GroupBox;
    private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanel7;
    private System.Windows.Forms.Label FileName_Label;
    private System.Windows.Forms.TextBox FileName_TextBox;
    private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanel6;
    private System.Windows.Forms.Label PC_Label;
    private System.Windows.Forms.TextBox PC_TextBox;
    private System.Windows.Forms.Label User_Label;
    private System.Windows.Forms.TextBox User_TextBox;
    private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanel5;
    private System.Windows.Forms.Label From_Label;
    private System.Windows.Forms.DateTimePicker From_DateTimePicker;
    private System.Windows.Forms.Label To_Label;
    private System.Windows.Forms.DateTimePicker To_DateTimePicker;
    private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanel4;
    private System.Windows.Forms.Label Job_Label;
    /// <summary>
    /// Holds "(All)" at index 0 and then job or route names, depending on which of the two radio
    /// buttons is checked.
    /// </summary>
    private System.Windows.Forms.ComboBox JobName_ComboBox;
    private System.Windows.Forms.FlowLayoutPanel FlowLayoutPanel3;
    private System.Windows.Forms.RadioButton ScanningImport_RadioButton;
    private System.Windows.Forms.RadioButton Routing_RadioButton;
    private System.Windows.Forms.GroupBox ReportOutput_GroupBox;
    private System.Windows.Forms.Button Browse_Button;
    private System.Windows.Forms.TextBox ReportFolder_TextBox;
    private System.Windows.Forms.Label ReportFolder_Label;
    private System.Windows.Forms.FlowLayoutPanel ReportOutput_FlowLayoutPanel;
    private System.Windows.Forms.RadioButton DisplayOnly_RadioButton;
    private System.Windows.Forms.RadioButton SaveToFolder_RadioButton;
    private System.Windows.Forms.RadioButton Email_RadioButton;
    private System.Windows.Forms.GroupBox DetailReport_GroupBox;
    /// <summary>
    /// A list with checkboxes whose item indexes are saved in DetailColumns and mapped by
    /// GetColumnNameSql, so its item order must not change.
    /// </summary>
    private System.Windows.Forms.ListView DetailReport_ListView;
    private System.Windows.Forms.ColumnHeader Detail_ColumnHeader;
    private System.Windows.Forms.Label SelectReportColumns_Label;
    private System.Windows.Forms.GroupBox ReportFormat_GroupBox;
    private System.Windows.Forms.FlowLayoutPanel ReportFormat_FlowLayoutPanel;
    private System.Windows.Forms.RadioButton HTML_RadioButton;
    private System.Windows.Forms.RadioButton CSVWith_RadioButton;
    private System.Windows.Forms.RadioButton CSVWithout_RadioButton;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.Button RunReport_Button;
    private System.Windows.Forms.Button SaveReport_Button;
    /// <summary>
    /// Changing this box sets every column item to the same checked state, through
    /// SelectAll_CheckBox_CheckedChanged.
    /// </summary>
    private System.Windows.Forms.CheckBox SelectAll_CheckBox;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel ReportOptions_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel DetailReport_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel ReportOutput_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel ReportFolder_FlowLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel SelectCriteria_TableLayoutPanel;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Rename_Button;
}
