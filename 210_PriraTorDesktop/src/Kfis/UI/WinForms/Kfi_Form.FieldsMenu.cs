/*
 * Handles the field grid's context-menu commands and related form events while editing a KFI
 * configuration: duplicating, deleting, moving, copying, pasting and marking fields, plus the
 * plugin property grid's connection-setting events and some small control handlers. All of them
 * work on the shared working configuration `_kfiCopy`. They treat grid row indexes as field
 * indexes, and `_currentField` is set by the cell click, mouse-down and double-click handlers.
 * Most field edits follow the same order: call `SaveAll`, change `_kfiCopy`, rebuild the field and
 * OMR grids with the scroll-keeping refresh methods, then call `SelectCurrentRow`. Edits that
 * change field order set `_kfiFieldPositionsAltered`, and `ShowFieldMappingWarning` clears that
 * flag after it warns the user.
 */
using KfiProcessingMode = PriraTor.Configuration.Models.KfiProcessingModes;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Connectors.Manifest;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Authentication;
using PriraTor.Core.Integrations.Entities;
using PriraTor.Core.Integrations.PlatformIntegrations;
using PriraTor.Core.Kfi;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.IntegrationCommon;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Placeholders;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.UI.WinForms.Kfis;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Xml.Serialisers;
using FluentResults;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class Kfi_Form : FenveTia
{
    /// <summary>
    /// With more than one row selected, each selected row index is passed to
    /// `_kfiCopy.DuplicateField`. Otherwise the user gives a count, and deep clones of that many
    /// consecutive fields, starting at the current row, are passed to `AddField`. Any exception is
    /// logged rather than shown.
    /// </summary>
    private void DuplicateFields()
    {
        // A local copy is used because the start row may be moved back to a merged partner below,
        // and `_currentField` itself must not change.
        int current_row = _currentField;
        // The "1" is shown as the default in the input box. `InputBox` takes it by ref and puts
        // the user's text back into it.
        string count = "1";
        try
        {
            if (Fields_DataGridView.SelectedRows.Count > 1)
            {
                // Leaves out the grid's last row, which is the row for entering a new field and
                // has no matching field in `_kfiCopy`.
                int total_rows = Fields_DataGridView.Rows.Count - 1;
                SaveAll();

                // Grid row i is used directly as field index i, so this relies on the grid rows
                // matching `_kfiCopy.Fields` one for one.
                for (int i = 0; i < total_rows; i++)
                {
                    if (Fields_DataGridView.Rows[i].Selected)
                        _kfiCopy.DuplicateField(i);
                }
                RefreshFieldsGridMaintainingScroll();
                SelectCurrentRow();
            }
            else
            {
                InputBox_Dialog.InputBox("Enter the number of fields to copy", "Duplicate Fields", ref count);

                int num_fields = 0;
                if (int.TryParse(count, out num_fields))
                {
                    num_fields = int.Parse(count);
                    // The count must lie between 1 and the number of grid rows from the current
                    // row down. For example, with 10 grid rows and current_row 7, counts 1 to 3
                    // are accepted.
                    if (num_fields > 0 && num_fields <= Fields_DataGridView.Rows.Count - current_row)
                    {
                        SaveAll();
                        // A negative PartnerOffset moves the start back by that offset and copies
                        // one more field. For example, current_row 5 with offset -1 and a count of
                        // 2 becomes rows 4, 5 and 6.
                        if (_kfiCopy.Fields[current_row].PartnerOffset < 0)
                        {
                            current_row += _kfiCopy.Fields[current_row].PartnerOffset;
                            num_fields++;
                        }

                        // last_row is the first row after the run being copied. If that field has
                        // a positive PartnerOffset, it is added to the run. For example, start 4
                        // and count 3 give last_row 7, so 4 fields (rows 4 to 7) are copied.
                        int last_row = current_row + num_fields;
                        // check if its the bottom part of a merged field
                        if (last_row < _kfiCopy.Fields.Count
                            && _kfiCopy.Fields[last_row].PartnerOffset > 0)
                        {
                            num_fields++;
                        }

                        int max_row = _kfiCopy.Fields.Count;
                        // Each pass clones the field at current_row and moves on to the next
                        // source row, so the clones follow the run's order.
                        while (num_fields > 0)
                        {
                            _kfiCopy.AddField(_kfiCopy.Fields[current_row].DeepClone());
                            current_row++;
                            num_fields--;
                            max_row++;
                        }
                        RefreshFieldsGridMaintainingScroll();
                        // After the loop, current_row is one past the last source row. Starting at
                        // 4 with 3 fields, row 7 gets selected.
                        Fields_DataGridView.Rows[current_row].Selected = true;
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("There are not that many fields left to copy", String.Empty);
                    }
                }
                else if (!String.IsNullOrEmpty(count))
                {
                    LoggingNotification.LogWarningAndShowUser("Invalid number of fields entered", String.Empty);
                }
            }
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    private void duplicateFieldsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        DuplicateFields();
    }

    private void deleteFieldToolStripMenuItem_Click(object sender, EventArgs e)
    {
        DeleteFields();
    }

    /// <summary>
    /// Deletes either every selected row or only the current one. Both paths then rebuild both
    /// grids and reselect, even when nothing was deleted.
    /// </summary>
    private void DeleteFields()
    {
        KfiConfiguration kfi_local = _kfiCopy;
        // Passed as both flag arguments of `DeleteFieldWithPrompting`. It turns true after the
        // first successful deletion, so every later call in the same run gets true.
        bool no_prompt = false;
        if (Fields_DataGridView.SelectedRows.Count > 1)
        {
            _logger.LogInformation("Deleting Selected Fields");

            // Walks backwards so that removing a row does not shift the indexes of rows not yet
            // visited. Starting at RowCount - 2 skips the new-field row.
            for (int i = Fields_DataGridView.RowCount - 2; i >= 0; i--)
            // skip last grid row for new fields
            {
                if (Fields_DataGridView.Rows[i].Selected
                    && i < _kfiCopy.Fields.Count)
                {
                    // Empty FieldName Cell Value (DataGridViewCell returns null FormattedVaue when not initialized
                    if (String.IsNullOrEmpty(Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue?.ToString()))
                        Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value = kfi_local.Fields[i].Name;

                    if (kfi_local.Fields[i] is not null)
                    {
                        // check if it's the lower partner of a merged field
                        bool single_delete = kfi_local.Fields[i].PartnerOffset < 0;
                        if (KfiEditorUtil.DeleteFieldWithPrompting(kfi_local, i, no_prompt, no_prompt, _logger))
                        {
                            _kfiFieldPositionsAltered = true;
                            no_prompt = true;
                            if (single_delete)
                            {
                                // Together with the loop's own decrement, this skips row i-1. For
                                // example, after deleting at i=6, the next row visited is 4.
                                i--; // if field deleted then move loop pointer back
                            }
                        }
                    }
                    else
                    {
                        Fields_DataGridView.Rows.RemoveAt(i);  // delete new field empty field
                    }
                }
            }
        }
        else
        {
            _logger.LogInformation("Deleting Current Field");

            // `_currentField` can be -1 after a header click, or past the end. In those cases
            // nothing is deleted.
            if (_currentField >= 0 && _currentField < _kfiCopy.Fields.Count)
            {
                // Empty FieldName Cell Value (DataGridViewCell returns null FormattedVaue when not initialized
                if (string.IsNullOrEmpty(Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue?.ToString()))
                    Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].Value = kfi_local.Fields[_currentField].Name;

                // If the name is still empty after being filled from the model, the row counts as
                // an unsaved new row. Only the grid row is removed, and `_kfiCopy` is left
                // untouched.
                if (string.IsNullOrEmpty(Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue?.ToString()))
                    Fields_DataGridView.Rows.RemoveAt(_currentField);   // delete new field
                else
                {
                    SaveAll(true);

                    if (kfi_local.Fields[_currentField] is not null && KfiEditorUtil.DeleteFieldWithPrompting(kfi_local, _currentField, no_prompt, no_prompt, _logger))
                    {
                        _kfiFieldPositionsAltered = true;
                        no_prompt = true;
                    }
                }
            }
        }
        RefreshFieldsGridMaintainingScroll();
        RefreshOmrGridMaintainingScroll();
        SelectCurrentRow();
    }

    /// <summary>
    /// Asks for confirmation, then clears both the OMR groups and the fields and rebuilds both
    /// grids. The `finally` block puts the cursor back after a No answer, a success or an
    /// exception.
    /// </summary>
    private void DeleteAllFields()
    {
        try
        {
            string msg = "Are you sure you want to delete ALL of the fields?";

            if (MessageBox.Show(msg, String.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Cursor = Cursors.WaitCursor;

                SaveAll(true);

                _kfiCopy.OmrGroups.Clear();
                _kfiCopy.Fields.Clear();

                RefreshFieldsGrid();
                RefreshOmrGrid();

                // The grid may have no rows once rebuilt, so row 0 is only selected when it
                // exists.
                if (Fields_DataGridView.Rows.Count > 0)
                    Fields_DataGridView.Rows[0].Selected = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private void deleteAllFieldsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        DeleteAllFields();
    }

    /// <summary>
    /// Replaces the current field with a new configuration that keeps only its index and name.
    /// Every other setting goes back to the constructor's defaults. Out-of-range rows, such as -1,
    /// are ignored.
    /// </summary>
    private void resetFieldSettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if ((_currentField < 0) || (_currentField >= _kfiCopy.Fields.Count))
        {
            return;
        }

        KfiFieldConfiguration field_config = new()
            {Index = _currentField, Name = _kfiCopy.Fields[_currentField].Name};

        _kfiCopy.Fields[_currentField] = field_config;
        SelectCurrentRow();
    }

    private void moveFieldUpToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MoveField(_currentField, -1);
    }

    private void moveFieldDownToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MoveField(_currentField, 1);
    }

    /// <summary>
    /// The flag is cleared first and set again only when `_kfiCopy.MoveField` succeeds, so after a
    /// failed move it is false. On failure, the first error's message is shown to the user.
    /// </summary>
    private void MoveField(int current_index, int position_offset)
    {
        try
        {
            _kfiFieldPositionsAltered = false;
            SaveAll();
            Result result = _kfiCopy.MoveField(current_index, current_index + position_offset, _logger);
            if (result.IsSuccess)
            {
                _kfiFieldPositionsAltered = true;
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser
                (
                    "Cannot move zone without breaking references. Please check the previous zone references for these zones\n\n" +
                    result.Errors.FirstOrDefault()?.Message, ApplicationInfo.ApplicationName
                );
            }

            RefreshFieldsGridMaintainingScroll();
            RefreshOmrGridMaintainingScroll();

            // `_currentField` follows the target only when the target is a valid grid row; this
            // holds even if the move itself failed. Moving up from row 0 gives target -1, so the
            // current row stays 0.
            if (current_index + position_offset >= 0
                && current_index + position_offset < Fields_DataGridView.Rows.Count)
            {
                _currentField = current_index + position_offset;
            }
            SelectCurrentRow();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    /// <summary>
    /// Takes a 1-based field number and turns it into an offset for `MoveField`. For example, if
    /// the current index is 2 (field 3) and the user enters 6, the offset is 6 - 3 = 3 and the
    /// target index is 5.
    /// </summary>
    private void moveFieldToFieldNumberToolStripMenuItem_Click(object sender, EventArgs e)
    {
        int rows_count = Fields_DataGridView.Rows.Count;
        int current_index = _currentField;
        string field_num = string.Empty;

        InputBox_Dialog.InputBox($"Enter a number between 1 and {rows_count - 1} (excluding field {current_index + 1})", ApplicationInfo.ApplicationName, ref field_num);

        if (!string.IsNullOrEmpty(field_num))
        {
            int field_num_int;
            if (int.TryParse(field_num, out field_num_int))
            {
                field_num_int = int.Parse(field_num);
                // Accepted numbers run from 1 to rows_count, and any number equal to the current
                // field is turned away. Each kind of refusal gets its own warning below.
                if (field_num_int >= 1 && field_num_int <= rows_count && (field_num_int - 1) != current_index)
                {
                    MoveField(current_index, field_num_int - (current_index + 1));
                }
                else if ((field_num_int - 1) == current_index)
                {
                    LoggingNotification.LogWarningAndShowUser($"Ignoring request, can't move field number {field_num} to itself", ApplicationInfo.ApplicationName);
                }
                else if (field_num_int < 1)
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a number greater than or equal to 1", ApplicationInfo.ApplicationName);
                }
                else if (field_num_int > rows_count)
                {
                    LoggingNotification.LogWarningAndShowUser($"Please enter a number less than or equal to {rows_count - 1}", ApplicationInfo.ApplicationName);
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser($"Invalid field number '{field_num}' entered, must be a number between 1 and {rows_count - 1} (excluding field {current_index + 1})", ApplicationInfo.ApplicationName);
            }
        }

        // The grids are refreshed even when the input was empty or rejected.
        RefreshFieldsGridMaintainingScroll();
        RefreshOmrGridMaintainingScroll();
    }

    private void Fields_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // A header click gives a RowIndex of -1, so `_currentField` can be -1. The handlers that
        // use it check its range first.
        _currentField = e.RowIndex;
    }

    /// <summary>
    /// Respond to the MouseDown event in the Fields_DataGridView control.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <remarks>
    /// This is needed if a user right clicks, the selected row will remain
    /// the same as the user left. When right-clicking a different row the
    /// context menu will operated on the right-clicked row, not the selected
    /// row.
    /// </remarks>
    private void Fields_DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        _currentField = e.RowIndex;
        // Acts only on a right click in the row header (column -1) of a row that is not yet
        // selected. Unless exactly Control or exactly Shift is held, the old selection is cleared
        // first.
        if (e.ColumnIndex == -1 && e.RowIndex >= 0 && e.Button == MouseButtons.Right && !Fields_DataGridView.Rows[e.RowIndex].Selected)
        {
            if (ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
                Fields_DataGridView.ClearSelection();

            Fields_DataGridView.Rows[e.RowIndex].Selected = true;
        }
    }

    private void Fields_DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        _currentField = e.RowIndex;

        if (IsFieldNumberColumn(e.ColumnIndex))
            EditCurrentField();
    }

    /// <summary>
    /// Column index -1 is the row header. Double-clicking there opens the field editor, while
    /// double-clicks on other cells only update the current row.
    /// </summary>
    private static bool IsFieldNumberColumn(int column_index)
    {
        return column_index == -1;
    }

    private void RemoveConnectionProperties()
    {
        try
        {
            // `ToList` takes a snapshot first, so deleting properties does not change the
            // collection while it is being enumerated.
            Plugins_PropertyGrid.Properties
                .Where(p => p.Id.StartsWith(CONNECTION_PREFIX))
                .ToList()
                .ForEach(p => Plugins_PropertyGrid.Properties.DeleteProperty(p.Id));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    /// <summary>
    /// Called before a property grid value changes. A change of connection profile saves any local
    /// settings and reloads the connection properties. A change to a single connection setting lets
    /// the integration inspect it, alter it or cancel it. Both only happen while an integration is
    /// loaded.
    /// </summary>
    private void Plugins_PropertyGrid_PropertyChanging
    (
        string property_id,
        ref string new_value,
        string previous_value,
        ref bool cancel_change
    )
    {
        try
        {
            if (_currentIntegration is not null)
            {
                if (property_id == CONNECTION_PROFILE_PROPERTY_ID)
                {
                    // The number of properties in the PropertyGrid control may change
                    // so first the local connection settings need updating if the user
                    // had been editing them.
                    if (ReferenceEquals(_currentConnectionSettings, _localConnectionSettings))
                    {
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);
                        var settings = new ConnectionSettingsContainerBuilder().ForKfi(_kfiCopy);
                        _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), settings, _localConnectionSettings);
                    }

                    RemoveConnectionProperties();
                    // If `_connectionProfileItems` is null, or has no entry for the new value, the
                    // `None` profile is loaded.
                    var connection_profile = ConnectionProfileItem.None;

                    if (_connectionProfileItems != null
                        && !_connectionProfileItems
                            .TryGetValue(new_value, out connection_profile))
                    {
                        connection_profile = ConnectionProfileItem.None;
                    }

                    LoadIntegrationConnectionProperties(connection_profile);
                }
                else if (ReferenceEquals(_currentConnectionSettings, _localConnectionSettings)
                         && property_id.StartsWith(CONNECTION_PREFIX))
                {
                    // Strips the prefix, which is how the grid marks connection properties, to get
                    // the setting id the integration knows.
                    string setting_id = property_id.Substring(CONNECTION_PREFIX.Length);

                    // Extract settings from property grid control so the integration can
                    // see the latest changes before we attempt to possibl change them
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);

                    // Invoke the integration
                    _currentIntegration.ConnectionSettingChanging(CreateIntegrationContext(), _currentConnectionSettings, setting_id, previous_value, ref new_value, ref cancel_change);

                    // The integration may have changed something which means the propery grid needs updating
                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX, _localConnectionSettings.IndexOf(setting_id));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    /// <summary>
    /// After a connection setting changes, and only while the local settings are the ones in use,
    /// the grid values are copied back into them and the authentication options are rebuilt from
    /// them.
    /// </summary>
    private void Plugins_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        if (property_id.StartsWith(CONNECTION_PREFIX)
            && ReferenceEquals(_currentConnectionSettings, _localConnectionSettings))
        {
            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);
            RefreshAuthenticationOptions();
        }
    }

    /// <summary>
    /// Browse buttons are handled only while an integration is loaded and the local settings are in
    /// use. The OAuth token property opens the authentication dialog, and any other connection
    /// property is passed to the integration.
    /// </summary>
    private void Plugins_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        try
        {
            if (_currentIntegration is not null
                && ReferenceEquals(_currentConnectionSettings, _localConnectionSettings))
            {
                if (property_id == MANAGE_OAUTH_TOKEN_PROPERTY_ID)
                {
                    _authenticationPresenter.ShowDialog(this);
                }
                else if (property_id.StartsWith(CONNECTION_PREFIX))
                {
                    // Chop off the prefix because the plugin shouldn't know about it.
                    string setting_id = property_id.Substring(CONNECTION_PREFIX.Length);

                    // In case a PropertyChanging event has been handled and therefore changed the UI values
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);

                    // Invoke the integration
                    _currentIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(), _currentConnectionSettings, setting_id, ref current_value, ref cancel_change);

                    // The integration may have changed something which means the propery grid needs updating
                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX, _localConnectionSettings.IndexOf(setting_id));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    private void EnableViewerTabControls()
    {
        // The summary frame location panel is enabled only when the selected combo index equals
        // the Summary mode's enum value. This relies on the combo items being in the same order as
        // the enum.
        SummaryFrameLocation_TableLayoutPanel.Enabled = ProcessingMode_ComboBox.SelectedIndex == (int)KfiProcessingMode.Summary;
    }

    private void markAllFieldsMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MarkUnmarkAllMandatory(true);
    }

    private void markAllFieldsNotMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MarkUnmarkAllMandatory(false);
    }

    /// <summary>
    /// Changes only the Mandatory cells in the grid, not `_kfiCopy` directly. A cell is flipped
    /// only when its text is exactly the opposite value, so cells holding any other text are left
    /// as they are. Confirmation is asked only when all rows are affected.
    /// </summary>
    private void MarkUnmarkAllMandatory(bool mark_as_mandatory, bool only_selected_indexes = false)
    {
        // Get text for messages
        string item_name, mandatory_str, mark_as_str;

        // For example, marking as mandatory turns each "No" into "Yes".
        if (mark_as_mandatory)
        {
            item_name = "Mandatory";
            mandatory_str = "No";
            mark_as_str = "Yes";
        }
        else
        {
            item_name = "Not Mandatory";
            mandatory_str = "Yes";
            mark_as_str = "No";
        }

        bool proceed = true;
        if (!only_selected_indexes)
            proceed = MessageBox.Show($"Are you sure you want to mark all fields as '{item_name}'?", String.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes;

        if (proceed)
        {
            // The loop covers every grid row, including the new-field row.
            for (int i = 0; i < Fields_DataGridView.RowCount; i++)
            {
                if (!only_selected_indexes || Fields_DataGridView.Rows[i].Selected)
                {
                    if (Fields_DataGridView.Rows[i].Cells[MANDATORY_COLUMN_INDEX].FormattedValue?.ToString() == mandatory_str)
                        Fields_DataGridView.Rows[i].Cells[MANDATORY_COLUMN_INDEX].Value = mark_as_str;
                }
            }
        }
    }

    private void KFI_ComboBox_TextChanged(object sender, EventArgs e)
    {
        Main_ToolTip.SetToolTip(KFI_ComboBox, KFI_ComboBox.Text + "\n\nSelect an available KFI type from this list");
    }

    private void MinimumFormRecognitionPoints_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        FormUtil.AllowDigitsOnly(sender, e);
    }

    private void DisableRoute_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Skipping markup when routing can only be chosen while routing is not disabled.
        SkipMarkupWhenRouting_CheckBox.Enabled = !DisableRoute_CheckBox.Checked;
    }

    /// <summary>
    /// Words the menu items in singular or plural form to match the selection. Single-row commands
    /// (duplicate and move) are shown only when at most one row is selected. Paste is enabled only
    /// when the shared clipboard holds fields.
    /// </summary>
    private void Fields_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
        bool multiple = Fields_DataGridView.SelectedRows.Count > 1;

        CopyFields_ToolStripMenuItem.Text = multiple ? "&Copy Fields" : "&Copy Field";
        deleteFieldToolStripMenuItem.Text = multiple ? "&Delete Fields" : "&Delete Field";
        duplicateFieldToolStripMenuItem.Visible =
        moveFieldDownToolStripMenuItem.Visible =
        moveFieldToFieldNumberToolStripMenuItem.Visible =
        moveFieldUpToolStripMenuItem.Visible = !multiple;
        markSelectedFieldsMandatoryToolStripMenuItem.Visible =
        markSelectedFieldsNotMandatoryToolStripMenuItem.Visible = multiple;

        try
        {
            PasteFields_ToolStripMenuItem.Enabled = KfiClipboardData.Instance.KfiFields.Any();
            PasteFields_ToolStripMenuItem.Text = KfiClipboardData.Instance.KfiFields.Count > 1 ? "&Paste Fields" : "&Paste Field";
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    private void markSelectedFieldsMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MarkUnmarkAllMandatory(true, true);
    }

    private void markSelectedFieldsNotMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MarkUnmarkAllMandatory(false, true);
    }

    private void ShowFieldMappingWarning()
    {
        // The message is shown once. Clearing both flags stops it from being shown again until a
        // new change sets them.
        if (_warnAboutChangedMapping)
        {
            LoggingNotification.LogInformationAndShowUser
            (
                "The KFI Field Positions have been altered." +
                "\nYou will need to check/change:" +
                "\n\n * The field mappings for any UPLOAD which uses this KFI" +
                "\n * The KFI output data is still compatible with your destination system" +
                "\n * Any custom header text is still correct", String.Empty
            );
            _warnAboutChangedMapping = false;
            _kfiFieldPositionsAltered = false;
        }
    }

    private void OMRGroups_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        EnableGroupTabControls();
    }

    private void OMRGroups_ListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        EnableGroupTabControls();
    }

    /// <summary>
    /// "Edit all" needs at least one group, while editing or deleting needs at least one selected
    /// group.
    /// </summary>
    private void EnableGroupTabControls()
    {
        EditAllGroups_Button.Enabled = OMRGroups_ListView.Items.Count > 0;
        EditGroup_Button.Enabled = OMRGroups_ListView.Items.Count > 0 &&
                                   OMRGroups_ListView.SelectedItems.Count >= 1;
        DeleteGroup_Button.Enabled = OMRGroups_ListView.Items.Count > 0 &&
                                     OMRGroups_ListView.SelectedItems.Count >= 1;
    }

    private void ProcessingMode_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores the index changes made while the form is filling its controls.
        if (_isLoading)
            return;

        EnableViewerTabControls();
    }

    private void EditNotes_Button_Click(object sender, EventArgs e)
    {
        using NotesEditor_Dialog dlg = new(_appContext, _logger);
        // The notes are edited in a local copy and written back only when the dialog returns OK,
        // so Cancel leaves them unchanged.
        string notes = _kfiCopy.Notes;
        if (dlg.ShowNotesEditor(this, _kfiCopy.Name, ref notes) == DialogResult.OK)
        {
            _kfiCopy.Notes = notes;
        }
    }

    private void Fields_DataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
    {
        // New rows start as "No", which is one of the two values `MarkUnmarkAllMandatory` compares
        // against.
        e.Row.Cells[MANDATORY_COLUMN_INDEX].Value = "No";
    }

    private void Fields_DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
        // Keeps `_kfiCopy.Fields` in step when the user adds a grid row. This is skipped while
        // loading or resetting fields, since rebuilding the grid would otherwise add duplicate
        // fields.
        if (!_isLoading && !_resettingFields)
        {
            // Add an empty field to the internal list to match
            KfiFieldConfiguration field_config = _kfiCopy.FieldDefaults.DeepClone();
            field_config.Name = DEFAULT_FIELD_NAME;

            _kfiCopy.AddField(field_config);

            // Force the save prompt to save changes back to the server
            _kfiSettingsChanged = true;
        }
    }

    private void Fields_DataGridView_Resize(object sender, EventArgs e)
    {
        if (!_isLoading && _fieldNameColumn is not null)
        {
            // The name column takes 20% of the grid width. For example, an 800-pixel grid gives a
            // 160-pixel column.
            _fieldNameColumn.Width = (int)(Fields_DataGridView.Width * 0.2);
        }
    }

    private void CopyFields_ToolStripMenuItem_Click(object? sender, EventArgs? e)
    {
        CopySelectedFieldsToClipboard();
    }

    /// <summary>
    /// Fills the shared clipboard with the selected rows' fields, in the reverse of the
    /// `SelectedRows` order. It adds references, not copies; copies are made when pasting. If no
    /// rows are selected, the current field is used instead.
    /// </summary>
    private void CopySelectedFieldsToClipboard()
    {
        try
        {
            KfiClipboardData.Instance.Clear();

            foreach (DataGridViewRow row in Fields_DataGridView.SelectedRows.Cast<DataGridViewRow>().Reverse())
                KfiClipboardData.Instance.KfiFields.Add(_kfiCopy.Fields[row.Index]);

            if (!KfiClipboardData.Instance.KfiFields.Any())
                KfiClipboardData.Instance.KfiFields.Add(_kfiCopy.Fields[_currentField]);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    private void PasteFields_ToolStripMenuItem_Click(object? sender, EventArgs? e)
    {
        try
        {
            if (KfiClipboardData.Instance.KfiFields.Any())
            {
                SaveAll();

                KfiConfiguration kfiConfig = _kfiCopy;

                // Pasted fields are inserted starting at the first selected row, and the position
                // moves forward after each one, so they keep their clipboard order.
                int position = GetFirstSelectedRowIndex();

                foreach (var field in KfiClipboardData.Instance.KfiFields)
                {
                    // A deep clone is inserted each time, so pasting the same clipboard twice
                    // gives independent fields.
                    kfiConfig.InsertField(field.DeepClone(), position, _logger);
                    position++;
                }

                _kfiFieldPositionsAltered = true;

                RefreshFieldsGridMaintainingScroll();
                RefreshOmrGridMaintainingScroll();

                SelectCurrentRow();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    private PlaceholderReplacer GetPlaceholderReplacer(KfiConfiguration kfi)
    {
        // Builds a placeholder session from the user's session details and the server identity in
        // the app settings, and registers a handler that resolves placeholders from the given KFI.
        return PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger).RegisterHandler(new KfiPlaceholderHandler(kfi));
    }

    /// <summary>
    /// Maps the three output-name flags to an entry in `COMBINED_FILENAME_SOURCES`. Prompting takes
    /// priority: prompt with batch suffix gives 2, prompt alone gives 1, import file name gives 3,
    /// and anything else gives 0.
    /// </summary>
    private string GetDefaultCombinedIndexNameSource()
    {
        if (_kfiCopy.PromptForKfiOutputFileName)
        {
            if (_kfiCopy.DefaultKfiIndexToBatchSuffix)
                return COMBINED_FILENAME_SOURCES[2];

            return COMBINED_FILENAME_SOURCES[1];
        }

        if (_kfiCopy.UseImportFileNameAsKfiOutputFileName)
            return COMBINED_FILENAME_SOURCES[3];

        return COMBINED_FILENAME_SOURCES[0];
    }

    private bool SetDefaultCombinedIndexNameSource(string source)
    {
        try
        {
            // A source not found in the array gives -1, which `Math.Max` turns into 0, so all
            // three flags end up false. A case-insensitive match on entry 2 sets both prompting
            // and batch suffix to true.
            int src_index = Math.Max(0, Array.FindIndex(COMBINED_FILENAME_SOURCES, f => String.Equals(f, source, StringComparison.CurrentCultureIgnoreCase)));

            _kfiCopy.PromptForKfiOutputFileName = src_index == 1 || src_index == 2;
            _kfiCopy.DefaultKfiIndexToBatchSuffix = src_index == 2;
            _kfiCopy.UseImportFileNameAsKfiOutputFileName = src_index == 3;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
        return false;
    }

    private void Name_TextBox_TextChanged(object sender, EventArgs e)
    {
        // Writes the name into the selected index file, except while the index file is being
        // loaded or when none is selected (-1).
        if (!_isLoadingIndexFile && _selectedIndexFile > -1)
        {
            _kfiCopy.IndexFiles[_selectedIndexFile].Name = Name_TextBox.Text;
        }
    }
}
