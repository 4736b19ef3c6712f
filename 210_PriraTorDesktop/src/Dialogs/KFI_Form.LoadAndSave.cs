/*
 * Loads a KFI configuration into this dialog and writes the dialog's controls back into it.
 * Changing the KFI_ComboBox selection runs LoadSettings. LoadSettings first calls SavedKFIChanges,
 * which can keep, discard or refuse pending edits on the working copy. It then deep-clones the
 * chosen KFI into _kfiCopy and calls LoadKFI. SaveAll and SaveKFI copy grid rows and control
 * values into _kfiCopy, but commit them only when commit_changes is true. KFIHasChanges compares
 * those same controls against _kfiCopy to decide whether a prompt is needed. The _ignoreKFIChange
 * flag makes the next LoadSettings call do nothing except clear the flag.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Parsing;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Extensions;
using PriraTor.Core.Integrations;
using PriraTor.Core.Models;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.OCR;
using PriraTor.Core.Recognition.Zones;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Settings.ScanGroups.Contracts;
using PriraTor.Data;
using PriraTor.Data.Entities;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.UI;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Dialogs.Recognition.Settings;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Managers;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Documents.Toolkits.Image.Drarivan;
using PriraTor.Drawing;
using PriraTor.Environment;
using PriraTor.Images;
using PriraTor.Images.Toolkits;
using PriraTor.Images.Toolkits.Exceptions;
using PriraTor.IO;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Form : FenveTia
    {
        /// <summary>
        /// Rebuilds the field grid with four columns: name, default value, mandatory and a
        /// properties link. Each column's Name is set from a *_INDEX constant, and cells are later
        /// read through those names. Sorting is off on every column. DeleteBlankRows removes a grid
        /// row and the _kfiCopy field at the same index, so the two only line up while the rows
        /// keep their order.
        /// </summary>
        private void SetupFieldsGrid()
        {
            // Clearing first lets the method run again without adding a second set of columns.
            Fields_DataGridView.Columns.Clear();

            _fieldNameColumn = new DataGridViewTextBoxColumn();
            _fieldNameColumn.HeaderText = "Field Name";
            _fieldNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // The width is fixed once, at 20% of the grid's width at this moment, and the cast
            // truncates. For example, 333 px × 0.2 = 66.6 gives 66 px. With AutoSizeMode None, the
            // width does not follow later grid resizes, while the default-value column fills
            // whatever space remains.
            _fieldNameColumn.Width = (int)(Fields_DataGridView.Width * 0.2);
            _fieldNameColumn.Name = FIELD_NAME_COLUMN_INDEX;
            _fieldNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            Fields_DataGridView.Columns.Add(_fieldNameColumn);

            var fieldDefaultColumn = new DataGridViewTextBoxColumn();
            fieldDefaultColumn.HeaderText = "Default Value (or list of values)";
            fieldDefaultColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            fieldDefaultColumn.Name = DEFAULT_VALUE_COLUMN_INDEX;
            fieldDefaultColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            Fields_DataGridView.Columns.Add(fieldDefaultColumn);

            // The mandatory cell is a drop-down whose only items are the strings "Yes" and "No".
            var fieldMandatoryCombo = new DataGridViewComboBoxColumn();
            fieldMandatoryCombo.HeaderText = "Mandatory";
            fieldMandatoryCombo.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            fieldMandatoryCombo.Name = MANDATORY_COLUMN_INDEX;
            fieldMandatoryCombo.Items.Add("Yes");
            fieldMandatoryCombo.Items.Add("No");
            fieldMandatoryCombo.SortMode = DataGridViewColumnSortMode.NotSortable;
            Fields_DataGridView.Columns.Add(fieldMandatoryCombo);

            var fieldPropertiesLink = new DataGridViewLinkColumn();
            fieldPropertiesLink.HeaderText = "Properties";
            fieldPropertiesLink.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            fieldPropertiesLink.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            fieldPropertiesLink.Name = PROPERTIES_COLUMN_INDEX;
            fieldPropertiesLink.Text = "Edit";
            // With UseColumnTextForLinkValue set, every cell in this column shows "Edit", whatever
            // value the cell holds.
            fieldPropertiesLink.UseColumnTextForLinkValue = true;
            fieldPropertiesLink.LinkColor = Color.Blue;
            fieldPropertiesLink.TrackVisitedState = false;
            fieldPropertiesLink.SortMode = DataGridViewColumnSortMode.NotSortable;
            Fields_DataGridView.Columns.Add(fieldPropertiesLink);
        }

        /// <summary>
        /// Locks parts of the dialog according to _restrictionType. A value other than the two
        /// handled cases leaves every control as it is.
        /// </summary>
        private void ApplyRestrictions()
        {
            switch(_restrictionType)
            {
                case RestrictionTypes.DisableSwitchingKfi:
                    // When a non-default KFI is current, the user is held on it: the selector and
                    // the New/Copy/Rename/Delete buttons are disabled. When the default item is
                    // current, switching stays possible and only the Delete button is hidden.
                    if ( _appContext.AppConfig.CurrentKfiName != ApplicationConstants.DEFAULT_ITEM )
                    {
                        KFI_ComboBox.Enabled = false;
                        New_Button.Enabled = false;
                        Copy_Button.Enabled = false;
                        Rename_Button.Enabled = false;
                        Delete_Button.Enabled = false;
                    }
                    else
                        Delete_Button.Visible = false;
                    break;

                // This case also disables OK and the whole tab control, on top of the switching
                // controls, so no settings on the tabs can be edited or accepted.
                case RestrictionTypes.DisableAllSettings:
                    KFI_ComboBox.Enabled = false;
                    New_Button.Enabled = false;
                    Copy_Button.Enabled = false;
                    Rename_Button.Enabled = false;
                    Delete_Button.Enabled = false;

                    OK_Button.Enabled = false;
                    Main_TabControl.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// SaveKFI casts the SelectedIndex of the processing-mode, summary-frame and
        /// viewer-position combo boxes straight to enum values. The item order in
        /// PROCESSING_METHODS, SUMMARY_FRAME_LOCATIONS and the position list must therefore match
        /// the numeric order of those enums.
        /// </summary>
        private void FillComboBoxes()
        {
            FillKFIComboBox();
            FillDefaultViewerImagePositionComboBox();
            FillFontSizeComboBox(LabelFontSize_ComboBox);
            FillFontSizeComboBox(FontSize_ComboBox);
            FormUtil.FillComboBox(ProcessingMode_ComboBox, PROCESSING_METHODS);
            FormUtil.FillComboBox(SummaryFrameLocation_ComboBox, SUMMARY_FRAME_LOCATIONS);
        }

        /// <summary>
        /// Adds the strings "10" to "48", which is 39 entries. SaveKFI and KFIHasChanges read the
        /// chosen text back through ToInt32, with 12 as the fallback.
        /// </summary>
        private void FillFontSizeComboBox(System.Windows.Forms.ComboBox combobox)
        {
            combobox.Items.Clear();

            for (int i = 10; i <= 48; i++)
            {
                combobox.Items.Add(i.ToString());
            }
        }

        private void FillDefaultViewerImagePositionComboBox()
        {
            // The position of each entry is its stored value. SaveKFI casts SelectedIndex to
            // WindowPositions, and KFIHasChanges compares the enum's int value to the index.
            // "Workstation Default" is therefore 0 and "Zoom to 200%" is 13.
            string[] imagePositionValues = new[] {
                "Workstation Default",
                "Fit To Window",
                "Fit To Width",
                "Top Left Corner",
                "Top Right Corner",
                "Bottom Left Corner",
                "Bottom Right Corner",
                "Fit To Width Top",
                "Fit To Width Bottom",
                "Zoom to 25%",
                "Zoom to 50%",
                "Zoom to 66%",
                "Zoom to 100%",
                "Zoom to 200%"
                };
            FormUtil.FillComboBox(DefaultViewerImagePosition_ComboBox, imagePositionValues);
        }

        private void FillKFIComboBox()
        {
            // Lists every configured KFI name. LoadSettings later looks up Kfis by the selected
            // text, so that text must be one of these names.
            FormUtil.FillComboBox(KFI_ComboBox, _appContext.AppConfig.Kfis.Names);
        }

        /// <summary>
        /// Enables or disables the seven settings group boxes from LicensedForKfi and returns that
        /// flag. When unlicensed, the status label shows a fixed message. For a licensed Pro
        /// evaluation, the label is only made visible and keeps whatever text it already has. In
        /// any other case the label's visibility is left unchanged.
        /// </summary>
        private bool ApplyLicenseSettings()
        {
            var licensed = _appContext.License.LicensedForKfi;

            TemplateSettings_GroupBox.Enabled = licensed;
            EDRMSSettings_GroupBox.Enabled = licensed;
            Fields_GroupBox.Enabled = licensed;
            FieldGroupsSettings_GroupBox.Enabled = licensed;
            OutputSettings_GroupBox.Enabled = licensed;
            ViewerSettings_GroupBox.Enabled = licensed;
            ExceptionSettings_GroupBox.Enabled = licensed;
            
            if (!licensed)
            {
                LicenseStatus_Label.Text = "* Module not available with your current license *";
                LicenseStatus_Label.Visible = true;
            }
            else
            if (_appContext.License.IsProEvaluation)
            {
                LicenseStatus_Label.Visible = true;
            }
            return licensed;
        }

        private void KFI_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
                // Every selection change goes through LoadSettings, including changes the code
                // makes itself when it restores the previous name.
                LoadSettings();
        }

        private void LoadSettings()
        {
            // A null current name is treated as empty, so the comparison and the Contains test
            // below never receive null.
            var previousKfiName = _appContext.AppConfig.CurrentKfiName ?? string.Empty;

            if (_ignoreKFIChange == false)
            {
                // The prompt runs only when the selection really moves away from a KFI that still
                // exists in the configuration, and not while a new KFI is being added. For
                // example, with "A" current, "B" selected and "A" in Names, SavedKFIChanges runs.
                // If the user cancels or the save fails, it returns false and _ignoreKFIChange
                // becomes true.
                if (previousKfiName != KFI_ComboBox.Text && _appContext.AppConfig.Kfis.Names.Contains(previousKfiName) && !_addingNewKFI)
                {
                    _ignoreKFIChange = !SavedKFIChanges();
                }

                // The combo box text goes back to the KFI that is still current, and the method
                // stops with _kfiCopy and CurrentKfiName untouched. The flag stays set, so the
                // next call only clears it through the else branch.
                if (_ignoreKFIChange)
                {
                    FormUtil.SafeComboBoxTextSelect(KFI_ComboBox, _appContext.AppConfig.CurrentKfiName ?? string.Empty);
                    return;
                }

                try
                {
                    // The wait cursor and drawing suspension apply only while the form is visible.
                    // The finally block repeats the same test, so it pairs resume with suspend on
                    // success and on an exception alike.
                    if (Visible)
                    {
                        FormUtil.SetWaitCursor(this);
                        ControlUtil.SuspendDrawing(this);
                    }

                    // All edits are made on a deep clone, so the stored KFI is not touched until
                    // SaveKFI commits through ApplyAndSaveCurrentKfi. Name references on the clone
                    // are checked against the configuration before any of its values reach the
                    // controls.
                    _kfiCopy = _appContext.AppConfig.Kfis[KFI_ComboBox.Text].DeepClone();
                    // Ensure references in the KFI are correct
                    ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(_appContext.AppConfig, _kfiCopy, _logger);

                    // CurrentKfiName is updated before LoadKFI runs. The debug image path and the
                    // Load Debug label are also reset, so nothing from the previous KFI's debug
                    // state carries over.
                    _appContext.AppConfig.CurrentKfiName = KFI_ComboBox.Text;
                    _debugImageFilePath = string.Empty;
                    LoadDebug_Button.Text = "&Load Debug";

                    LoadKFI();
                    // Application settings are saved after every successful load, which persists
                    // the newly selected KFI name.
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                }
                finally
                {
                    if (Visible)
                    {
                        ControlUtil.ResumeDrawing(this);
                        FormUtil.SetDefaultCursor(this);
                    }
                }

                
            }
            else
                _ignoreKFIChange = false;
        }

        /// <summary>
        /// Returns true unless the user chooses Cancel, or chooses Yes and the save fails. Choosing
        /// No returns true without saving. LoadSettings then deep-clones the stored KFI again,
        /// which throws away the edits. ShowFieldMappingWarning runs on every path, including when
        /// nothing changed.
        /// </summary>
        private bool SavedKFIChanges()
        {
            var allSaved = true;
            if (KFIHasChanges())
            {
                var result = MessageBox.Show(_kfiCopy.Name + " has changed. Save Changes?",
                                                "Save KFI Changes?",
                                                MessageBoxButtons.YesNoCancel,
                                                MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // Warnings are not ignored here, so unnamed fields block the save. Because
                    // commit_changes is true, a successful save is applied and stored.
                    allSaved = SaveAll(false, true);
                }
                else
                if (result == DialogResult.Cancel)
                {
                    allSaved = false;
                }
            }
            ShowFieldMappingWarning();
            return allSaved;
        }

        /// <summary>
        /// Returns false when unnamed fields are reported and warnings are not ignored, in which
        /// case nothing is saved. It also returns false if an exception is thrown.
        /// </summary>
        private bool SaveAll(bool ignore_warnings, bool commit_changes)
        {
            try
            {
                // Cancel is disabled while the save runs. The finally block re-enables it and
                // resets the cursor on every return path, including the early returns and the
                // catch.
                UseWaitCursor = true;
                Cancel_Button.Enabled = false;

                // Ending the edit moves a value still being typed in a cell into the grid, so
                // CopyFieldData can see it.
                Fields_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);

                // Rows with an empty header and an empty name are removed before copying, so they
                // never become fields. Any remaining row with no name makes HasInvalidFieldName
                // true.
                DeleteBlankRows();
                CopyFieldData();

                // With ignore_warnings true, saving goes on even when some fields have no name.
                if (_kfiCopy.Fields.HasInvalidFieldName() && ignore_warnings == false)
                {
                    LoggingNotification.LogWarningAndShowUser("All fields must be named before this KFI can be saved");
                    return false;
                }
                else if (_kfiFieldPositionsAltered)
                {
                    _kfiFieldPositionsAltered = false;
                    _warnAboutChangedMapping = true;
                }
                if (!SaveKFI(commit_changes))
                {
                    return false;
                }
                // The last viewed tab is recorded only after SaveKFI succeeds.
                SaveCurrentTab();
                return true;
            }
            catch(Exception ex)
            {
                // Failures are only logged here. The caller receives false, and no message is
                // shown from this method.
                _logger.LogError(ex, ex.ToString());
                return false;
            }
            finally
            {
                Cancel_Button.Enabled = true;
                UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Copies every control value into _kfiCopy and, when commit_changes is set, applies and
        /// saves it. Exceptions are logged, and false is returned.
        /// </summary>
        private bool SaveKFI(bool commit_changes)
        {
            try
            {
                _logger.LogInformation($"Saving KFI '{KFI_ComboBox.Text}', Uid={_kfiCopy.Meta.Uid}");
                // Field data is copied again here, so the grid values are in _kfiCopy even when
                // SaveKFI is called without SaveAll.
                CopyFieldData();
                _kfiCopy.SetTemplatePath(_appContext, TemplateName_TextBox.Text);
                // CurrentPageIndex counts from 0 and TemplatePageNumber counts from 1; for
                // example, index 0 is stored as page 1.
                _kfiCopy.TemplatePageNumber = CurrentPageIndex + 1;

                SaveTemplatePage();
                SaveTemplatePageResolutionValues();

                // EDRMS Integration
                _kfiCopy.EdrmsIntegrationType = (string)EDRMS_ComboBox.SelectedValue;

                // Integration settings are handled only when an integration is active. The
                // selected profile names are turned into a reference on _kfiCopy. The property
                // grid values are extracted into _currentConnectionSettings and passed to the
                // integration's SaveConnectionSettings. This happens whether or not commit_changes
                // is set.
                if (_currentIntegration != null)
                {
                    var connectionProfileName = Plugins_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
                    var dynamicProfileName = Plugins_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;

                    var connectionProfileItem = _connectionProfileItems[connectionProfileName];

                    _kfiCopy.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(connectionProfileItem, dynamicProfileName);

                    var connectionContainer = new ConnectionSettingsContainerBuilder()
                        .ForKfi(_kfiCopy);

                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _currentConnectionSettings, _logger,CONNECTION_PREFIX);

                    _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(),connectionContainer, _currentConnectionSettings);
                }

                // Output
                _kfiCopy.DiscardKfiOutputFile = Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Checked;
                _kfiCopy.DiscardKfiOutputImage = Output_PropertyGrid[DISCARD_DOCUMENT_ID].Checked;
                _kfiCopy.SuppressKfiMessages = Output_PropertyGrid[SUPPRESS_MESSAGES_ID].Checked;
                _kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues = Output_PropertyGrid[REPLACE_DATETIME_ID].Checked;
                _kfiCopy.RunFieldValidationFirst = Output_PropertyGrid[RUN_VALIDATION_FIRST_ID].Checked;
                _kfiCopy.RetainDeletedImages = Output_PropertyGrid[BACKUP_DELETED_DOCUMENT_ID].Checked;
                _kfiCopy.OutputBothTifFormats = Output_PropertyGrid[DUAL_FORMAT_DOCUMENT_ID].Checked;

                SetDefaultCombinedIndexNameSource(Output_PropertyGrid[DEFAULT_COMBINED_INDEX_ID].Value);

                // Upload and Kfi2 are stored as name-and-Uid pairs. A null grid value gives an
                // empty Name. A name with no matching item gives an empty Uid; for example, "X"
                // missing from Uploads is stored as Name "X" with Uid "".
                _kfiCopy.Upload = new NamedObjectReference<UploadConfiguration>
                {
                    Name = Output_PropertyGrid[UPLOAD_ID].Value ?? string.Empty,
                    Uid = _appContext.AppConfig.Uploads.ItemOrNullByName(Output_PropertyGrid[UPLOAD_ID].Value)?.Meta.Uid ?? string.Empty
                };

                _kfiCopy.Kfi2 = new NamedObjectReference<KfiConfiguration>
                {
                    Name = Output_PropertyGrid[SECONDARY_KFI_ID].Value ?? string.Empty,
                    Uid = _appContext.AppConfig.Kfis.ItemOrNullByName(Output_PropertyGrid[SECONDARY_KFI_ID].Value)?.Meta.Uid ?? string.Empty
                };

                // A null delimiter is stored as an empty string. KFIHasChanges applies the same
                // normalisation on both sides of its comparison.
                _kfiCopy.OutputFileNameFieldDelimiter = Output_PropertyGrid[FILENAME_FIELD_DELIMITER_ID].Value ?? string.Empty;

                // Index file properties are extracted only while the Output tab is the selected
                // tab.
                if (Main_TabControl.SelectedTab == Output_TapPage)
                    ExtractCurrentIndexFileProperties();

                // Viewer
                _kfiCopy.EnableGroupZoneOmrNAValues = EnableGroupZoneOmrNAValues_CheckBox.Checked;
                // Text that does not parse falls back to 12; for example, "" is stored as 12.
                _kfiCopy.LabelFontSize = ToInt32(LabelFontSize_ComboBox.Text, 12);
                _kfiCopy.FontSize = ToInt32(FontSize_ComboBox.Text, 12);
                _kfiCopy.DisplayGroupNames = DisplayGroupNames_CheckBox.Checked;
                _kfiCopy.MaintainViewedPage = MaintainViewedPage_CheckBox.Checked;
                _kfiCopy.HighlightQuestionableValues = HighlightQuestionableValues_CheckBox.Checked;
                _kfiCopy.ShowHiddenFieldsFirstDocumentOnly = ShowHiddenFields_CheckBox.Checked;

                // This throws when the text is not one of the three names. The catch below logs
                // the exception and SaveKFI returns false.
                _kfiCopy.ClearReuseValues = ClearReuseFieldEnumFromName(ClearReuseFields_ComboBox.Text);

                _kfiCopy.DisableKfiPrint = DisablePrint_CheckBox.Checked;
                _kfiCopy.KfiProcessingMode = (KfiProcessingModes)ProcessingMode_ComboBox.SelectedIndex;
                _kfiCopy.SummaryFrameLocation = (SummaryFrameLocations)SummaryFrameLocation_ComboBox.SelectedIndex;
                _kfiCopy.DisableKfiEmail = DisableEmail_CheckBox.Checked;
                _kfiCopy.DisableKfiDelete = DisableDelete_CheckBox.Checked;
                _kfiCopy.DisableKfiRoute = DisableRoute_CheckBox.Checked;
                _kfiCopy.DisableAdhocOcrButton = HideAddZonesButton_CheckBox.Checked;
                _kfiCopy.DisableRecognitionButton = HidePerformRecognitionButton_CheckBox.Checked;
                _kfiCopy.DisableShowButton = DisableShowButton_CheckBox.Checked;
                _kfiCopy.SkipMarkupWhenRouting = SkipMarkupWhenRouting_CheckBox.Checked;
                _kfiCopy.IgnoreKfiSubmitUntilLastField = IgnoreSubmitUntilLastField_CheckBox.Checked;

                _kfiCopy.DefaultViewerImagePosition = (WindowPositions)DefaultViewerImagePosition_ComboBox.SelectedIndex;

                // Exceptions
                var data_job_list = from n in DataExceptions_ListView.Values() select new NamedObjectReference<JobConfiguration> { Name = n ?? string.Empty, Uid = _appContext.AppConfig.Jobs[n]?.Meta.Uid ?? string.Empty };
                // Each list entry becomes a job reference whose Uid is looked up by name, or is
                // empty when no job is found. ToList runs the query now, so the lookups use the
                // configuration as it is at save time.
                _kfiCopy.DataExceptionJobs = data_job_list.ToList();

                _kfiCopy.AutoRerouteExceptions = AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked;
                _kfiCopy.AutoRerouteExceptionsOnSubmit = AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked;

                _kfiCopy.ExceptionOutputFiles = (KfiExceptionFiles)ExceptionOutputFiles_ComboBox.SelectedIndex;
                _kfiCopy.HideKfiZonesDuringProcessing = HideZones_CheckBox.Checked;

                var rego_job_list = from n in RegoExceptions_ListView.Values() select new NamedObjectReference<JobConfiguration> { Name = n ?? string.Empty, Uid = _appContext.AppConfig.Jobs[n]?.Meta.Uid ?? string.Empty };

                // Registration exception jobs are resolved the same way as the data exception jobs
                // above.
                _kfiCopy.RegoExceptionJobs = rego_job_list.ToList();
                _kfiCopy.AutoRouteOnPointFailure = AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked;
                _kfiCopy.ValidationBeep = AudibleAlert_CheckBox.Checked;
                _kfiCopy.EmailExceptionMessages = EmailExceptionMessages_CheckBox.Checked;
                _kfiCopy.EmailExceptionAddresses = EmailExceptionAddresses_TextBox.Text;

                // Empty omit zones and registration points are removed from _kfiCopy before it is
                // committed.
                DeleteUnusedZones();

                // Only a commit applies and saves the copy and clears _kfiSettingsChanged. Without
                // a commit, _kfiCopy is updated but the changed flag stays as it was.
                if (commit_changes)
                {
                    ApplyAndSaveCurrentKfi();
                    _kfiSettingsChanged = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns default_value for null, empty, non-numeric or out-of-range text. For example,
        /// "14" gives 14 and "abc" gives the default.
        /// </summary>
        private int ToInt32(string value, int default_value)
        {
            int result;

            if (int.TryParse(value, out result) == false)
                return default_value;
            else
                return result;
        }

        /// <summary>
        /// Maps the three JobEvents values used for clearing reuse fields to their display names.
        /// Any other value throws. This is the reverse of ClearReuseFieldEnumFromName.
        /// </summary>
        private string ClearReuseFieldEnumToName(JobEvents input_value)
        {
            switch (input_value)
            {
                case JobEvents.None: return DONT_CLEAR;
                case JobEvents.BatchStart: return CLEAR_ON_BATCH_START;
                case JobEvents.JobStart: return CLEAR_ON_JOB_START;

                default: throw new Exception(string.Format("No name found for enum value: {0}", input_value));
            }
        }

        /// <summary>
        /// The switch matches the names exactly, including case. Any other text throws, and SaveKFI
        /// catches that.
        /// </summary>
        private JobEvents ClearReuseFieldEnumFromName(string input_value)
        {
            switch (input_value)
            {
                case DONT_CLEAR: return JobEvents.None;
                case CLEAR_ON_BATCH_START: return JobEvents.BatchStart;
                case CLEAR_ON_JOB_START: return JobEvents.JobStart;

                default: throw new Exception($"No enum value found for name: {input_value}");
            }
        }

        /// <summary>
        /// On every template page, removes omit zones and registration points whose four edges add
        /// up to zero, and keeps null entries. After each RemoveAt, the index steps back so the
        /// element that moved into that slot is checked as well. For example, two zero zones in a
        /// row are both removed. The test is on the sum, so any set of coordinates that adds to
        /// zero counts as empty.
        /// </summary>
        private void DeleteUnusedZones()
        {
            KfiTemplatePageConfiguration page;
            OmitZoneConfiguration omitzone;
            KfiPointConfiguration point;

            for (int pageIndex = 0; pageIndex < _kfiCopy.TemplatePages.Count; pageIndex++)
            {
                page = _kfiCopy.TemplatePages[pageIndex];

                for (int zoneIndex = 0; zoneIndex < page.OmitZones.Count; zoneIndex++)
                {
                    omitzone = page.OmitZones[zoneIndex];
                    if (omitzone != null && (omitzone.Left + omitzone.Top + omitzone.Right + omitzone.Bottom) == 0)
                    {
                        page.OmitZones.RemoveAt(zoneIndex);
                        zoneIndex--;
                    }
                }

                for (int pointIndex = 0; pointIndex < page.RegistrationPoints.Count; pointIndex++)
                {
                    point = page.RegistrationPoints[pointIndex];
                    if (point != null && ((point.Left + point.Top + point.Right + point.Bottom) == 0))
                    {
                        page.RegistrationPoints.RemoveAt(pointIndex);
                        pointIndex--;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the loaded template image's resolution onto the template pages. Only as many
        /// pages as both the image and the KFI have are updated; for example, a 3-page image and 5
        /// template pages update pages 0 to 2. Each of those pages gets the same rounded values,
        /// read from the image object.
        /// </summary>
        private void SaveTemplatePageResolutionValues()
        {
            if (Template_ImageXView.Image != null)
            {
                // Fix for HRX20P-7218 - the image's page count can be different to the template's page count (due to "repaired" templates)
                var page_count = Math.Min(Template_ImageXView.Image.PageCount, _kfiCopy.TemplatePages.Count);

                // The units are set to inches before the resolution is read, so the rounded values
                // are per inch.
                Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

                for (int i = 0; i < page_count; i++)
                {
                    _kfiCopy.TemplatePages[i].HorizontalResolution = (int)Math.Round(Template_ImageXView.Image.HorizontalResolution);
                    _kfiCopy.TemplatePages[i].VerticalResolution = (int)Math.Round(Template_ImageXView.Image.VerticalResolution);
                }
            }
            else
            {
                // With no image loaded, the page resolutions are left as they are. A warning is
                // logged only when a template name has been entered.
                if (!string.IsNullOrEmpty(TemplateName_TextBox.Text))
                {
                    _logger.LogWarning("Template image unavailable");
                }
            }
        }

        private void SaveCurrentTab()
        {
            // Stores the selected tab index in AppConfig. SaveAll calls this only after a
            // successful SaveKFI.
            _appContext.AppConfig.LastKfiTab = Main_TabControl.SelectedIndex;
        }

        /// <summary>
        /// Walks backwards, so removing a row does not shift the rows still to be visited. For
        /// example, RowCount 5 (four rows plus the new-row line) visits indexes 3 down to 0. A row
        /// is removed only when its header cell and its name cell are both empty. The field at the
        /// same index is deleted from _kfiCopy, which relies on row i matching field i.
        /// </summary>
        private void DeleteBlankRows()
        {
            // ignore the all blank read-only '*' row
            for (int i = Fields_DataGridView.RowCount - 2; i >= 0; i--)
            {
                if ((Fields_DataGridView.Rows[i].HeaderCell.Value == null || string.IsNullOrEmpty(Fields_DataGridView.Rows[i].HeaderCell.Value.ToString())))
                {
                    if (Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value == null || string.IsNullOrEmpty(Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value.ToString()))
                    {
                        _logger.LogInformation($"Deleting blank row at index {i}");

                        Fields_DataGridView.Rows.RemoveAt(i);
                        _kfiCopy.DeleteField(i, _logger);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any compared control differs from _kfiCopy. It also writes the
        /// template page and the grid field data into _kfiCopy before comparing, so calling it
        /// changes the working copy.
        /// </summary>
        private bool KFIHasChanges()
        {
            SaveTemplatePage();
            // CopyFieldData runs before _kfiSettingsChanged is read, so grid edits it records
            // count as changes, and _kfiCopy holds the grid values whichever path returns.
            CopyFieldData();

            // A set _kfiSettingsChanged flag, or a field count that differs from the grid rows
            // minus the new-row line, returns true at once. For example, 3 fields and RowCount 4
            // counts as a match.
            var result = _kfiSettingsChanged == false;

            result = result && (_kfiCopy.Fields.Count == (Fields_DataGridView.RowCount - 1));

            if (result == false) return true;

            // With no stored template path, the text box must also be empty. Otherwise the text
            // box must equal the resolved template path exactly.
            if (string.IsNullOrEmpty(_kfiCopy.TemplatePath))
                result = result && string.IsNullOrEmpty(TemplateName_TextBox.Text);
            else
                result = result && (TemplateName_TextBox.Text == _kfiCopy.GetTemplatePath(_appContext));

            string valueMember = (string)EDRMS_ComboBox.SelectedValue;
            // The EDRMS type is compared ignoring case, with a null stored type treated as empty.
            // Unlike the other checks, &= evaluates this comparison even when result is already
            // false.
            result &= (string.Equals(_kfiCopy.EdrmsIntegrationType ?? string.Empty, valueMember, StringComparison.InvariantCultureIgnoreCase));

            result = result && (_kfiCopy.SuppressKfiMessages == Output_PropertyGrid[SUPPRESS_MESSAGES_ID].Checked);
            result = result && (_kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues == Output_PropertyGrid[REPLACE_DATETIME_ID].Checked);
            result = result && (_kfiCopy.RunFieldValidationFirst == Output_PropertyGrid[RUN_VALIDATION_FIRST_ID].Checked);
            result = result && (GetDefaultCombinedIndexNameSource() == Output_PropertyGrid[DEFAULT_COMBINED_INDEX_ID].Value);
            result = result && (_kfiCopy.Upload.Name == Output_PropertyGrid[UPLOAD_ID].Value);
            result = result && (_kfiCopy.Kfi2.Name == Output_PropertyGrid[SECONDARY_KFI_ID].Value);

            result = result && (_kfiCopy.RetainDeletedImages == Output_PropertyGrid[BACKUP_DELETED_DOCUMENT_ID].Checked);
            result = result && (_kfiCopy.DiscardKfiOutputFile == Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Checked);
            result = result && (_kfiCopy.DiscardKfiOutputImage == Output_PropertyGrid[DISCARD_DOCUMENT_ID].Checked);
            result = result && (_kfiCopy.DisableKfiDelete == DisableDelete_CheckBox.Checked);
            result = result && (_kfiCopy.DisableKfiPrint == DisablePrint_CheckBox.Checked);
            result = result && (_kfiCopy.DisableKfiRoute == DisableRoute_CheckBox.Checked);
            result = result && (_kfiCopy.DisableAdhocOcrButton == HideAddZonesButton_CheckBox.Checked);
            result = result && (_kfiCopy.DisableRecognitionButton == HidePerformRecognitionButton_CheckBox.Checked);
            result = result && (_kfiCopy.DisableShowButton == DisableShowButton_CheckBox.Checked);
            result = result && (_kfiCopy.SkipMarkupWhenRouting == SkipMarkupWhenRouting_CheckBox.Checked);
            result = result && (_kfiCopy.DisableKfiEmail == DisableEmail_CheckBox.Checked);
            result = result && (_kfiCopy.IgnoreKfiSubmitUntilLastField == IgnoreSubmitUntilLastField_CheckBox.Checked);

            result = result && (_kfiCopy.OutputBothTifFormats == Output_PropertyGrid[DUAL_FORMAT_DOCUMENT_ID].Checked);
            result = result && ((_kfiCopy.OutputFileNameFieldDelimiter ?? string.Empty) == (Output_PropertyGrid[FILENAME_FIELD_DELIMITER_ID].Value ?? string.Empty));

            // Exceptions
            result = result && (_kfiCopy.DataExceptionJobs.Select(r => r.Name).ContainsSameValues(DataExceptions_ListView.Values()));
            result = result && (_kfiCopy.AutoRouteOnPointFailure == AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked);
            result = result && (_kfiCopy.ValidationBeep == AudibleAlert_CheckBox.Checked);
            result = result && (_kfiCopy.AutoRerouteExceptions == AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked);
            result = result && (_kfiCopy.HideKfiZonesDuringProcessing == HideZones_CheckBox.Checked);
            result = result && (_kfiCopy.RegoExceptionJobs.Select(r => r.Name).ContainsSameValues(RegoExceptions_ListView.Values()));
            result = result && (_kfiCopy.AutoRerouteExceptionsOnSubmit == AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked);

            // Viewer
            result = result && (_kfiCopy.LabelFontSize == ToInt32(LabelFontSize_ComboBox.Text, 12));
            result = result && (_kfiCopy.FontSize == ToInt32(FontSize_ComboBox.Text, 12));
            result = result && (_kfiCopy.DisplayGroupNames == DisplayGroupNames_CheckBox.Checked);
            result = result && (_kfiCopy.MaintainViewedPage == MaintainViewedPage_CheckBox.Checked);
            result = result && (_kfiCopy.ShowHiddenFieldsFirstDocumentOnly == ShowHiddenFields_CheckBox.Checked);

            result = result && ((int)_kfiCopy.DefaultViewerImagePosition == DefaultViewerImagePosition_ComboBox.SelectedIndex);
            // Integration connection settings are checked last, only after every plain setting has
            // matched.
            result = result && (IntegrationConnectionSettingsHaveChanged() == false);

            // The result is true while everything still matches, so the method returns its
            // negation.
            return (result == false);
        }
    }

}
