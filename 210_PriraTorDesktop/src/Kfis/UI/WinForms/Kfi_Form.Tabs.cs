/*
 * Drives several tabs of the configuration form, working on the form's copy `_kfiCopy` and on
 * form-level state shared across these handlers. The EDRMS tab first clears its state in
 * `LoadEDRMSTab`. `LoadIntegrationConnectionProperties` then picks which connection settings
 * object becomes `_currentConnectionSettings`, and `RefreshAuthenticationOptions` decides whether
 * to offer OAuth token management by comparing that object with `_localConnectionSettings`. The
 * OMR group, field-flow, field insert and duplicate handlers change `_kfiCopy` and then refresh
 * the field and OMR grids, and most of them call `SaveAll` before reading `_kfiCopy`. Other
 * handlers keep the exception-routing checkboxes, template alignment controls and the debug-image
 * toggle consistent with the form's current state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form : FenveTia
    {
        /// <summary>
        /// Rebuilds the integration server settings from the combo box selection. On any path it
        /// first clears the grid and the authentication presenter. An empty selection leaves the
        /// group hidden, an unknown integration id is logged and the group stays hidden, and any
        /// exception is logged rather than rethrown.
        /// </summary>
        private void LoadEDRMSTab()
        {
            try
            {
                // Caption and visibility are reset before the lookup, so they only change again
                // once a matching integration is found.
                PluginsServerSettings_GroupBox.Text = "Server Settings";
                PluginsServerSettings_GroupBox.Visible = false;
                Plugins_PropertyGrid.Clear();
                _authenticationPresenter.Clear();

                // SelectedValue may be null when nothing is selected; the cast keeps it null, and
                // IsNullOrEmpty below treats that the same as an empty id.
                var integrationId = (string)EDRMS_ComboBox.SelectedValue;
                // All four settings fields are cleared together so that nothing from a previously
                // selected integration survives, including the reference comparison made in
                // RefreshAuthenticationOptions.
                _currentIntegration = null;
                _currentConnectionSettings = null;
                _connectionProfileSettings = null;
                _localConnectionSettings = null;

                if (!string.IsNullOrEmpty(integrationId))
                {
                    var integrationContext = CreateIntegrationContext();
                    // The Edrms filter limits the lookup to EDRMS integrations; a null result
                    // means no such integration under this id.
                    _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integrationId, integrationContext, IntegrationFilters.Edrms);
                    if (_currentIntegration is not null)
                    {
                        PluginsServerSettings_GroupBox.Text = _currentIntegration.Name + " Server Settings";
                        PluginsServerSettings_GroupBox.Visible = true;

                        // Returns every profile that can apply to this integration, plus the item
                        // matching the reference stored on the configuration copy.
                        var (profileItems, selectedProfile) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_currentIntegration.Id, _kfiCopy.ConnectionProfileReference);
                        // Profiles are keyed by Uid without regard to case; two Uids differing
                        // only by case make ToDictionary throw, which the outer catch logs,
                        // leaving the tab half-built.
                        _connectionProfileItems = profileItems.ToDictionary(p => p.Uid, p => p, StringComparer.InvariantCultureIgnoreCase);

                        // The stored profile name is only shown when the selected item is the
                        // dynamic one; otherwise the text row starts empty.
                        var dynamicProfileName = selectedProfile.IsDynamic ? _kfiCopy.ConnectionProfileReference.Name : string.Empty;

                        Plugins_PropertyGrid.AddCategory(CONNECTION_CATEGORY_ID, _currentIntegration.Name + " connection details", "");
                        // The lookup shows DisplayName and stores Uid, preselecting the matched
                        // profile and using the None item's Uid as its default.
                        Plugins_PropertyGrid.Properties.AddLookupProperty(CONNECTION_PROFILE_PROPERTY_ID, CONNECTION_CATEGORY_ID, "Use connection settings from a global connection profile", profileItems, "DisplayName", "Uid", selectedProfile.Uid, ConnectionProfileItem.None.Uid, true, CONNECTION_PROFILE_PROPERTY_ID, true, true);
                        Plugins_PropertyGrid.Properties.AddTextProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID, CONNECTION_CATEGORY_ID, "Dynamically resolve the connection profile by name during processing", dynamicProfileName, string.Empty, TextBoxValidations.None, "Dynamic Profile Name", selectedProfile.IsDynamic, true);

                        // Fills the connection rows for the selected profile and then sets up the
                        // OAuth option.
                        LoadIntegrationConnectionProperties(selectedProfile);
                    }
                    else
                    {
                        // The group stays hidden because the visibility change above only happens
                        // for a found integration.
                        _logger.LogError("Integration type '" + integrationId + "' does not exist");
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part-way leaves the grid with whatever rows were added before it.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Offers the OAuth token button only when the grid shows the configuration's own
        /// connection settings. It works by reference: the button appears when
        /// `_currentConnectionSettings` is the same object as `_localConnectionSettings`.
        /// </summary>
        private void RefreshAuthenticationOptions()
        {
            // The button row is always deleted first so that repeated calls never add it twice and
            // the non-local path ends without it.
            Plugins_PropertyGrid.Properties.DeleteProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID);
            // LoadIntegrationConnectionProperties assigns the local object for the None, dynamic
            // and unresolved-profile cases, so all three pass this test; a resolved global profile
            // is a different object and fails it. Two null references also compare equal here.
            if (_currentIntegration is not null && ReferenceEquals(_currentConnectionSettings, _localConnectionSettings))
            {
                // The presenter is loaded before the button is added because the button's flag
                // argument is read from IsSupported after loading.
                _authenticationPresenter.Load(_currentIntegration, CreateIntegrationContext(), _localConnectionSettings);
                Plugins_PropertyGrid.Properties.AddButtonProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID, CONNECTION_CATEGORY_ID, string.Empty, "Manage", "OAuth Token", _authenticationPresenter.IsSupported, true);
                return;
            }

            // Reached with no integration or with a resolved global profile, so no token
            // management is offered.
            _authenticationPresenter.Clear();
        }

        /// <summary>
        /// Chooses which settings the grid shows for the selected profile item. Local settings are
        /// always loaded from `_kfiCopy` first. With None they are shown as they are. With a
        /// dynamic item, or a profile Uid that no longer resolves, they are shown with every
        /// setting disabled. With a resolved profile, that profile's settings are loaded and shown
        /// disabled instead. Only the None case leaves settings editable here.
        /// </summary>
        private void LoadIntegrationConnectionProperties(ConnectionProfileItem connection_profile_item)
        {
            // Runs on every load so switching away from the dynamic item hides the profile-name
            // row again.
            Plugins_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible = connection_profile_item.IsDynamic;

            var integrationContext = CreateIntegrationContext();
            var localContainer = new ConnectionSettingsContainerBuilder().ForKfi(_kfiCopy);
            // Loaded in every branch because three of the four outcomes fall back to these
            // settings and RefreshAuthenticationOptions compares against this object.
            _localConnectionSettings = _currentIntegration.LoadConnectionSettings(integrationContext, localContainer, true);

            if (connection_profile_item.IsNone)
            {
                _currentConnectionSettings = _localConnectionSettings;
            }
            else if (connection_profile_item.IsDynamic)
            {
                // The null-conditional skips disabling when the integration returned no settings;
                // the current settings then stay null.
                _localConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);
                _currentConnectionSettings = _localConnectionSettings;
            }
            else
            {
                // Resolves the selected Uid through any alias to a configured profile; null means
                // no profile matches.
                var profile = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles).FindAndResolveAlias(connection_profile_item.Uid);
                if (profile is not null)
                {
                    var profileContainer = new ConnectionSettingsContainerBuilder().ForConnectionProfile(profile);
                    _connectionProfileSettings = _currentIntegration.LoadConnectionSettings(integrationContext, profileContainer, true);
                    // The profile's values are disabled so they cannot be changed from this grid.
                    _connectionProfileSettings?.ToList().ForEach(setting => setting.Enabled = false);
                    _currentConnectionSettings = _connectionProfileSettings;
                }
                else
                {
                    // The profile reference no longer resolves, so the local values are shown, but
                    // disabled like the dynamic case.
                    _localConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);
                    _currentConnectionSettings = _localConnectionSettings;
                }
            }

            // Setting rows are added under CONNECTION_PREFIX in the connection category, and the
            // OAuth option must follow since it depends on the fields set above.
            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugins_PropertyGrid, _currentConnectionSettings, _logger, CONNECTION_PREFIX, CONNECTION_CATEGORY_ID);
            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Opens the group dialog for a new group at position OmrGroups.Count, which is the next
        /// free index. On OK the returned field names are written into the fields grid, and the
        /// last group's area is fitted to its member fields. Both grids are then refreshed, and the
        /// list is scrolled to the last group.
        /// </summary>
        private void NewGroup_Button_Click(object sender, EventArgs e)
        {
            try
            {
                SaveAll(false, false);

                int[] memberIndexes;
                string[] fieldNames;
                DialogResult result;
                using (var groupForm = new KfiOmrGroup_Form(_appContext, _logger))
                {
                    result = groupForm.ShowOmrGroupDialog(this, _kfiCopy, _kfiCopy.OmrGroups.Count, out memberIndexes, out fieldNames, Fields_DataGridView.RowCount);
                }

                if (result == DialogResult.OK)
                {
                    if (memberIndexes != null)
                    {
                        for (var i = 0; i < memberIndexes.Length; i++)
                        {
                            Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value = fieldNames[i];
                        }
                    }

                    // The new group is taken to be the last one; with no groups the index is -1,
                    // which FitGroupAreaToMemberFields rejects and logs.
                    FitGroupAreaToMemberFields(_kfiCopy.OmrGroups.Count - 1);
                    RefreshOmrGridMaintainingScroll();
                    RefreshFieldsGridMaintainingScroll();
                    OMRGroups_ListView.EnsureVisible(_kfiCopy.OmrGroups.Count - 1);
                    // Focus returns to the button so another group can be added straight away.
                    NewGroup_Button.Focus();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Sets a group's area from its member fields. If the area is empty, the first member's
        /// rectangle and page are copied in, and each further member is intersected with it.
        /// Example: fields at (10,10,100,50) and (50,20,100,50) give (50,20,60,40). Intersecting
        /// rectangles that do not overlap yields Rectangle.Empty, so the next member then restarts
        /// the area and page from its own field.
        /// </summary>
        private void FitGroupAreaToMemberFields(int group_index)
        {
            try
            {
                // Both bounds are checked so -1 from an empty group list is caught here rather
                // than by the list indexer.
                if (group_index < _kfiCopy.OmrGroups.Count && group_index > -1)
                {
                    KfiOmrGroupConfiguration group = _kfiCopy.OmrGroups[group_index];
                    if (group.Members.Any())
                    {
                        for (var i = 0; i < group.Members.Count; i++)
                        {
                            // Member numbers are one-based field positions, so member 1 refers to
                            // Fields[0].
                            var fieldIndex = group.Members[i] - 1;
                            if (fieldIndex < _kfiCopy.Fields.Count)
                            {
                                KfiFieldConfiguration field = _kfiCopy.Fields[fieldIndex];
                                if (group.Rectangle.IsEmpty)
                                {
                                    // The page number is only taken when the area starts afresh;
                                    // later intersections keep the page of the field that set it.
                                    group.GroupZonePageNumber = field.ZonePageNumber;
                                    group.Rectangle = field.Rectangle;
                                }
                                else
                                {
                                    group.Rectangle = Rectangle.Intersect(group.Rectangle, field.Rectangle);
                                }
                            }
                            else
                            {
                                // Members processed before the bad one have already changed the
                                // rectangle; the catch below does not undo them.
                                throw new ArgumentOutOfRangeException($"KFI Field index {fieldIndex} was outside the bounds of the Fields array");
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException($"KFI OMR Group index {group_index} was outside the bounds of the Groups array");
                }
            }
            catch (Exception ex)
            {
                // Out-of-range indexes are logged here and never reach the caller.
                _logger.LogError("{ex}", ex);
            }
        }

        private void EditGroup_Button_Click(object sender, EventArgs e)
        {
            EditSelectedGroup();
        }

        /// <summary>
        /// Opens one group dialog per selected group in list order. On OK, returned field names are
        /// written into the fields grid. After all dialogs the OMR grid is refreshed once, and the
        /// same list positions are selected again.
        /// </summary>
        private void EditSelectedGroup()
        {
            // Runs before the selection check, so it happens even when the user is then told to
            // select a group.
            SaveAll(false, false);
            if (OMRGroups_ListView.SelectedItems.Count == 0)
            {
                LoggingNotification.LogWarningAndShowUser("Please select a group to edit", string.Empty);
                return;
            }

            // Indexes are collected before any dialog opens so the loop and the reselection
            // afterwards use the same positions.
            var selectedIndexes = Enumerable.Range(0, OMRGroups_ListView.Items.Count)
                .Where(i => OMRGroups_ListView.Items[i].Selected)
                .ToArray();

            foreach (var groupIndex in selectedIndexes)
            {
                using (var groupForm = new KfiOmrGroup_Form(_appContext, _logger))
                {
                    if (groupForm.ShowOmrGroupDialog(this, _kfiCopy, groupIndex, out var memberIndexes, out var fieldNames, Fields_DataGridView.Rows.Count) == DialogResult.OK)
                    {
                        for (var i = 0; i < memberIndexes.Length; i++)
                        {
                            Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value = fieldNames[i];
                        }
                    }
                }
            }

            RefreshOmrGridMaintainingScroll();
            foreach (var groupIndex in selectedIndexes)
            {
                OMRGroups_ListView.Items[groupIndex].Selected = true;
            }
        }

        /// <summary>
        /// Opens the settings dialog covering all groups at once, with the wait cursor shown and
        /// the button disabled. The finally block restores both even when an exception is logged.
        /// </summary>
        private void EditAllGroups_Button_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                EditAllGroups_Button.Enabled = false;
                // Unlike the other group handlers, SaveAll is called here with true as its second
                // argument.
                SaveAll(false, true);

                var groupCount = _kfiCopy.OmrGroups.Count;
                // With no groups the dialog is skipped and the user is warned instead.
                if (groupCount > 0)
                {
                    using (var settingsForm = new GroupSettings_Form(_appContext, _logger))
                    {
                        if (settingsForm.ShowGroupSettingsDialog(this, _kfiCopy, groupCount) == DialogResult.OK)
                        {
                            RefreshOmrGridMaintainingScroll();
                        }
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no Group zones for this page", ApplicationInstance.ApplicationInfo.ApplicationName);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                EditAllGroups_Button.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes every selected group after one Yes/No confirmation; answering No leaves
        /// `deleted` false, so no refresh happens.
        /// </summary>
        private void DeleteGroup_Button_Click(object sender, EventArgs e)
        {
            SaveAll(false, false);
            if (OMRGroups_ListView.SelectedItems.Count == 0)
            {
                LoggingNotification.LogWarningAndShowUser("Please select a group to delete.", string.Empty);
                return;
            }

            var deleted = false;
            if (MessageBox.Show("Are you sure you want to delete the selected group(s)?", "Delete OMR Group", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Walks from the last item down so that deleting a group never shifts the
                // positions of groups still to be visited. With items 1 and 3 selected, 3 goes
                // first and 1 is still at index 1; going upward, deleting 1 would move the old 3
                // to index 2.
                for (var i = OMRGroups_ListView.Items.Count - 1; i >= 0; i--)
                {
                    if (OMRGroups_ListView.Items[i].Selected)
                    {
                        _kfiCopy.DeleteGroup(i, _logger);
                        deleted = true;
                    }
                }
            }

            if (deleted)
            {
                RefreshOmrGridMaintainingScroll();
            }
        }

        private void ApplyFieldFlowAutomation_Button_Click(object sender, EventArgs e)
        {
            EnableFieldFlowAutomation(true);
            LoggingNotification.LogInformationAndShowUser("Field Flow Automation Applied", string.Empty);
        }

        /// <summary>
        /// Sets field flow on every field: every field except the last moves to the next field
        /// automatically and never auto-submits. The last field never moves on, and auto-submits on
        /// the last field only when enabling. The changed flag is set after the finally block, so
        /// it is set even if the loop threw, and also when there are no fields.
        /// </summary>
        private void EnableFieldFlowAutomation(bool enable_automation)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                for (var i = 0; i < _kfiCopy.Fields.Count; i++)
                {
                    KfiFieldConfiguration field = _kfiCopy.Fields[i];
                    // The last field is found by its Index property rather than the loop counter;
                    // with three fields indexed 0 to 2, only the field with Index 2 takes the else
                    // branch.
                    if (field.Index < _kfiCopy.Fields.Count - 1)
                    {
                        field.AutoMoveToNextField = enable_automation;
                        field.AutoSubmitDocumentWhen = AutoSubmitDocumentWhen.Never;
                    }
                    else
                    {
                        field.AutoMoveToNextField = false;
                        field.AutoSubmitDocumentWhen = enable_automation ? AutoSubmitDocumentWhen.LastField : AutoSubmitDocumentWhen.Never;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            _kfiSettingsChanged = true;
        }

        private void RemoveFieldFlowAutomation_Button_Click(object sender, EventArgs e)
        {
            EnableFieldFlowAutomation(false);
            LoggingNotification.LogInformationAndShowUser("Field Flow Automation Removed", string.Empty);
        }

        private void EditExceptionJobData_Button_Click(object sender, EventArgs e)
        {
            EditExceptionRouting(ExceptionTypes_Enum.DataExceptions);
        }

        /// <summary>
        /// Lets the user choose which jobs receive rerouted exceptions of the given type. Job names
        /// come from the app configuration. With none, only a warning is shown. Otherwise the
        /// dialog is preloaded with the chosen list view's current values, and the list view is
        /// refilled only on OK.
        /// </summary>
        private void EditExceptionRouting(ExceptionTypes_Enum exception_type)
        {
            try
            {
                // Natural ordering sorts names like Job2 before Job10, ignoring case under the
                // current culture.
                var jobNames = _appContext.AppConfig.Jobs.RouteToNames()
                    .NaturalSort(StringComparison.CurrentCultureIgnoreCase)
                    .ToArray();

                if (jobNames.Length != 0)
                {
                    using (var chooseForm = new ChooseFromList_Form(_appContext, _logger))
                    {
                        ListView listView;
                        string caption;
                        // Any type other than DataExceptions selects the rego list view and
                        // caption.
                        if (exception_type == ExceptionTypes_Enum.DataExceptions)
                        {
                            listView = DataExceptions_ListView;
                            caption = "Job types to reroute data exceptions to";
                        }
                        else
                        {
                            listView = RegoExceptions_ListView;
                            caption = "Job types to reroute rego exceptions to";
                        }

                        var currentValues = listView.Values().ToArray();
                        if (chooseForm.ShowChooseFromListForm(caption, string.Empty, jobNames, currentValues, true, string.Empty, out var chosenValues, this, ApplicationInstance.ApplicationInfo.ApplicationName) == DialogResult.OK)
                        {
                            listView.Fill(chosenValues, true, false);
                        }
                    }

                    // Runs whether or not the dialog returned OK, so the checkbox states always
                    // match the lists afterwards.
                    EnableExceptionControls();
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no other jobs available. Please create another job", "No Jobs Found");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The data-exception auto-reroute and hide-zones checkboxes are usable only when exactly
        /// one data job is listed, and the rego first-error checkbox only when exactly one rego job
        /// is listed. With zero or two jobs they are disabled and also unchecked, so a hidden
        /// checked state cannot persist.
        /// </summary>
        private void EnableExceptionControls()
        {
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Enabled = DataExceptions_ListView.Items.Count == 1;
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Enabled = DataExceptions_ListView.Items.Count == 1;
            HideZones_CheckBox.Enabled = DataExceptions_ListView.Items.Count == 1;
            if (DataExceptions_ListView.Items.Count != 1)
            {
                AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = false;
                AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = false;
                HideZones_CheckBox.Checked = false;
            }

            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = RegoExceptions_ListView.Items.Count == 1;
            if (RegoExceptions_ListView.Items.Count != 1)
            {
                AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = false;
            }
        }

        private void EditJobExceptionRego_Button_Click(object sender, EventArgs e)
        {
            EditExceptionRouting(ExceptionTypes_Enum.RegoPointExceptions);
        }

        private void AlignmentNone_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableTemplateControls();
        }

        private void AlignmentUseRegoPoints_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableTemplateControls();
        }

        /// <summary>
        /// Enables the rego-point controls only while rego-point alignment is selected. Turning
        /// that option off also empties the rego exception list, so its routing is lost.
        /// </summary>
        private void EnableDisableTemplateControls()
        {
            RegoPoints_FlowLayoutPanel.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            JobTypesToRerouteData_Label.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            RegoExceptions_ListView.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            EditJobExceptionRego_Button.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            if (!AlignmentUseRegoPoints_RadioButton.Checked)
            {
                RegoExceptions_ListView.Items.Clear();
            }
        }

        /// <summary>
        /// Keeps the two data-exception modes exclusive. Clearing the on-submit box from here
        /// raises its own CheckedChanged, which then disables and unchecks the rego first-error
        /// box.
        /// </summary>
        private void AutoRerouteDataExceptionsOnFirstError_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked)
            {
                AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// The on-submit box also gates the rego first-error box: checking it enables that box, and
        /// unchecking it disables and clears it.
        /// </summary>
        private void AutoRerouteDataExceptionsOnSubmit_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked)
            {
                AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = false;
                AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = true;
                return;
            }

            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = false;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = false;
        }

        private void EmailExceptionMessages_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The address box is editable only while exception emails are turned on.
            EmailExceptionAddresses_TextBox.Enabled = EmailExceptionMessages_CheckBox.Checked;
        }

        /// <summary>
        /// The button text holds the toggle state. On '&amp;Load Debug' with no debug path, the
        /// user picks a TIFF from this configuration's debug folder. It must exist, have the
        /// template's page count and pass MatchTemplateResolution before it replaces the template
        /// image. On '&amp;Reload Template' the template file named in TemplateName_TextBox is
        /// loaded again. Either way the text flips and `_debugImageFilePath` is set or cleared.
        /// </summary>
        private void LoadDebug_Button_Click(object sender, EventArgs e)
        {
            var isValid = true;
            try
            {
                if (string.IsNullOrEmpty(_debugImageFilePath) && LoadDebug_Button.Text == "&Load Debug")
                {
                    // The folder is the app debug folder plus the configuration name;
                    // CreateDirectory does nothing when it already exists.
                    var debugFolder = PathUtil.Combine(new[] { AppFolderPaths.Debug(_appContext), _kfiCopy.Name });
                    Directory.CreateDirectory(debugFolder);

                    using (var openFileDialog = new OpenFileDialog())
                    {
                        openFileDialog.Title = "Browse and select the Debug Image";
                        openFileDialog.DefaultExt = ".tif";
                        openFileDialog.Filter = "TIFF Images|*.tif";
                        openFileDialog.FilterIndex = 0;
                        openFileDialog.RestoreDirectory = true;
                        openFileDialog.Multiselect = false;
                        openFileDialog.CheckFileExists = true;
                        openFileDialog.InitialDirectory = debugFolder;

                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            var debugImagePath = openFileDialog.FileName;
                            // Each check below runs only if every earlier one passed, so the first
                            // failure shows one error and leaves the template image in place.
                            if (!File.Exists(debugImagePath))
                            {
                                LoggingNotification.LogErrorAndShowUser("Unable to display image, missing file " + debugImagePath, string.Empty);
                                isValid = false;
                            }

                            // Compares page counts; for example a three-page template rejects a
                            // two-page debug image.
                            if (isValid && Template_ImageXView.Image.PageCount != ImageX.NumPages(ImagXpress_Control, debugImagePath))
                            {
                                LoggingNotification.LogErrorAndShowUser($"The number of pages in the debug image does not match the number of pages ({Template_ImageXView.Image.PageCount}) in the template.\nPlease load the correct debug image", string.Empty);
                                isValid = false;
                            }

                            if (isValid)
                            {
                                Cursor = Cursors.WaitCursor;
                                if (!MatchTemplateResolution(debugImagePath, ImageX.NumPages(ImagXpress_Control, debugImagePath), true))
                                {
                                    isValid = false;
                                }
                            }

                            if (isValid)
                            {
                                // Page 1 is the default; when a current field is set, the page
                                // moves to that field's zone page, with _currentField 3 reading
                                // Fields[2].
                                Template_ImageXView.Image.Page = 1;
                                if (_kfiCopy.Fields.Count > 0 && _currentField > 0)
                                {
                                    var fieldIndex = _currentField - 1;
                                    Template_ImageXView.Image.Page = _kfiCopy.Fields[fieldIndex].ZonePageNumber;
                                }

                                // The image is loaded scaled to fit within eight times the viewer
                                // size with aspect kept, so a 400x300 view allows up to 3200x2400.
                                var loadOptions = new LoadOptions
                                {
                                    MaintainAspectRatio = true,
                                    LoadResizeAntiAlias = true,
                                    Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8)
                                };
                                Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, debugImagePath, loadOptions);
                                Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                                TemplateImage_Label.Text = "Debug Image";
                                ImagePath_Label.Text = debugImagePath;
                                LoadDebug_Button.Text = "&Reload Template";
                                _debugImageFilePath = debugImagePath;
                            }
                        }
                    }
                }
                else if (LoadDebug_Button.Text == "&Reload Template")
                {
                    // This branch skips the debug checks because it reloads the template path
                    // already shown in TemplateName_TextBox.
                    Cursor = Cursors.WaitCursor;
                    if (_kfiCopy.Fields.Count > 0 && _currentField > 0)
                    {
                        var fieldIndex = _currentField - 1;
                        Template_ImageXView.Image.Page = _kfiCopy.Fields[fieldIndex].ZonePageNumber;
                    }

                    var loadOptions = new LoadOptions
                    {
                        MaintainAspectRatio = true,
                        LoadResizeAntiAlias = true,
                        Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8)
                    };
                    Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, TemplateName_TextBox.Text, loadOptions);
                    TemplateImage_Label.Text = "Template Image";
                    ImagePath_Label.Text = TemplateName_TextBox.Text;
                    LoadDebug_Button.Text = "&Load Debug";
                    _debugImageFilePath = string.Empty;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // Restores the cursor on every path, including validation failures and logged
                // exceptions.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Restricts this box and the two below to digit key presses through the shared FormUtil
        /// filter.
        /// </summary>
        private void HR_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void VR_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MinimumPointsRequired_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        /// <summary>
        /// Adds a copy of the field defaults, named DEFAULT_FIELD_NAME and not mandatory, before
        /// the first selected row, or at the end. It then marks field positions as changed,
        /// refreshes both grids and reselects the current row.
        /// </summary>
        private void insertANewFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The target row is read before SaveAll so the choice reflects the selection as the
            // user left it.
            var rowIndex = GetFirstSelectedRowIndex();
            SaveAll(false, false);

            KfiFieldConfiguration field = _kfiCopy.FieldDefaults.DeepClone();
            field.Name = DEFAULT_FIELD_NAME;
            field.IsMandatory = false;

            // An index of -1 or one at or past the row count falls through to appending at the
            // end.
            if (rowIndex >= 0 && rowIndex < Fields_DataGridView.RowCount)
            {
                _kfiCopy.InsertField(field, rowIndex, _logger);
            }
            else
            {
                _kfiCopy.AddField(field);
            }

            _kfiFieldPositionsAltered = true;
            RefreshFieldsGridMaintainingScroll();
            RefreshOmrGridMaintainingScroll();
            SelectCurrentRow();
        }

        /// <summary>
        /// With more than one row selected, returns the lowest selected row, so selecting rows 4
        /// and 2 gives 2. Otherwise it returns `_currentField`. The initial last-row value is only
        /// kept if a multi-row selection has no selected row in Rows.
        /// </summary>
        private int GetFirstSelectedRowIndex()
        {
            var rowIndex = Fields_DataGridView.RowCount - 1;
            if (Fields_DataGridView.SelectedRows.Count > 1)
            {
                for (var i = 0; i < Fields_DataGridView.Rows.Count; i++)
                {
                    if (Fields_DataGridView.Rows[i].Selected)
                    {
                        rowIndex = i;
                        break;
                    }
                }
            }
            else
            {
                rowIndex = _currentField;
            }

            return rowIndex;
        }

        /// <summary>
        /// Selects only the row at `_currentField`; when that index matches no row, the first row
        /// is selected instead, and an empty grid is left without a selection.
        /// </summary>
        private void SelectCurrentRow()
        {
            for (var i = 0; i < Fields_DataGridView.Rows.Count; i++)
            {
                Fields_DataGridView.Rows[i].Selected = i == _currentField;
            }

            if (Fields_DataGridView.SelectedRows.Count == 0 && Fields_DataGridView.Rows.Count > 0)
            {
                Fields_DataGridView.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Duplicates the current field in `_kfiCopy` and refreshes the fields grid. Unlike
        /// inserting, the OMR grid is not refreshed here.
        /// </summary>
        private void duplicateFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAll(false, false);
            _kfiCopy.DuplicateField(_currentField);
            RefreshFieldsGridMaintainingScroll();
            SelectCurrentRow();
        }
    }
}
