/*
 * Implements the field-grid context menu and several option handlers of the KFI editing form,
 * working against _kfiCopy and the Fields_DataGridView that shows its fields. Grid mouse handlers
 * store the clicked row in _currentField, and the menu commands read it as a zero-based field
 * index. Most commands that change the field list call SaveAll first, then change _kfiCopy, then
 * refresh the fields and OMR grids and reselect the current row. _kfiFieldPositionsAltered records
 * that fields moved, and ShowFieldMappingWarning clears it. Other handlers switch the template
 * viewer between the template and a debug TIFF, and pass connection-setting edits in
 * Plugins_PropertyGrid to the current integration.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.Controls;
using PriraTor.IO;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Dialogs
{
#pragma warning disable RCS1046 // Async method name should end with 'Async'.
    internal partial class KFI_Form : FenveTia
    {
        // Event Handlers
        private void AutoRerouteDataExceptionsOnSubmit_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Turning on rerouting at submit unchecks rerouting of data exceptions on first error,
            // so both cannot stay checked from this side, and makes the rego first-error option
            // available.
            if (AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked)
            {
                AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = false;
                AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = true;
                return;
            }

            // When submit rerouting is off, the rego first-error option is disabled and also
            // unchecked, so it cannot stay checked while the user cannot reach it.
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = false;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = false;
        }

        private void EmailExceptionMessages_CheckBox_CheckedChanged(object sender, EventArgs e)
        {

            // The address box is editable only while emailing of exception messages is checked;
            // its text is kept when it is disabled.
            EmailExceptionAddresses_TextBox.Enabled = EmailExceptionMessages_CheckBox.Checked;
        }

        /// <summary>
        /// Toggles the viewer between the template and a debug image. The button caption holds the
        /// state: "&amp;Load Debug" means the template is shown and "&amp;Reload Template" means a
        /// debug image is shown.
        /// </summary>
        private void LoadDebug_Button_Click(object sender, EventArgs e)
        {
            // Each check below runs only while load_file is still true, so the first failed check
            // stops every later step.
            bool load_file = true;

             try
            {
                // The load branch needs both an empty recorded debug path and the load caption;
                // after a successful load the path is set and the caption changes, so the next
                // click takes the reload branch.
                if (string.IsNullOrEmpty(_debugImageFilePath) && (LoadDebug_Button.Text == "&Load Debug"))
                {
                    // The dialog opens in a per-KFI folder under the application's debug folder,
                    // created here so it exists even before any debug image has been saved there.
                    string debug_directory =
                        PriraTor.IO.PathUtil.Combine(AppFolderPaths.Debug(_appContext), _kfiCopy.Name);
                    Directory.CreateDirectory(debug_directory);

                    using var open_file_dlg = new OpenFileDialog();
                    open_file_dlg.Title = "Browse and select the Debug Image";
                    open_file_dlg.DefaultExt = ".tif";
                    open_file_dlg.Filter = "TIFF Images|*.tif";
                    open_file_dlg.FilterIndex = 0;
                    open_file_dlg.RestoreDirectory = true;
                    open_file_dlg.Multiselect = false;
                    open_file_dlg.CheckFileExists = true;
                    open_file_dlg.InitialDirectory = debug_directory;
                    if (open_file_dlg.ShowDialog() == DialogResult.OK)
                    {
                        string debug_file_path = open_file_dlg.FileName;
                        if (!File.Exists(debug_file_path))
                        {
                            // The failure is shown to the user and logged, and load_file turns
                            // false, so the page-count comparison and the load are skipped.
                            LoggingNotification.LogErrorAndShowUser("Unable to display image, missing file " + debug_file_path, "");
                            load_file = false;
                        }

                        // The open image and the debug file must have the same number of pages;
                        // for example, a 3-page template rejects a 2-page debug TIFF with a
                        // message that quotes 3.
                        if (load_file && (Template_ImageXView.Image.PageCount !=
                                          Drarivan.ImagXpressSdk.ImageX.NumPages(ImagXpress_Control, debug_file_path)))
                        {
                            LoggingNotification.LogErrorAndShowUser(
                                $"The number of pages in the debug image does not match the number of pages ({Template_ImageXView.Image.PageCount}) in the template.\nPlease load the correct debug image",
                                "");
                            load_file = false;
                        }

                        if (load_file)
                        {
                            // The wait cursor is always put back in the finally block, including
                            // when an exception is thrown.
                            Cursor = Cursors.WaitCursor;

                            // MatchTemplateResolution gets the debug file's page count, and its
                            // boolean result decides whether loading goes on; false leaves the
                            // current image in place.
                            load_file = MatchTemplateResolution(debug_file_path,
                                Drarivan.ImagXpressSdk.ImageX.NumPages(ImagXpress_Control, debug_file_path), true);
                        }

                        if (load_file)
                        {
                            // The page starts at 1 and moves to the zone page of the field before
                            // _currentField when a field is current and the field list is not
                            // empty.
                            Template_ImageXView.Image.Page = 1;
                            if ((_kfiCopy.Fields.Count > 0) && (_currentField > 0))
                            {
                                // Here _currentField is used one-based, so _currentField 3 reads
                                // field index 2; a _currentField of 0 or less keeps page 1.
                                int index = _currentField - 1;
                                Template_ImageXView.Image.Page = _kfiCopy.Fields[index].ZonePageNumber;
                            }

                            var debug_load_options = new Drarivan.ImagXpressSdk.LoadOptions();
                            debug_load_options.MaintainAspectRatio = true;
                            debug_load_options.LoadResizeAntiAlias = true;
                            // The image is scaled to fit within eight times the viewer size,
                            // keeping its aspect ratio; a 400x600 viewer gives a 3200x4800 bound.
                            debug_load_options.Resize = new System.Drawing.Size(
                                Template_ImageXView.Width * 8, Template_ImageXView.Height * 8);

                            Template_ImageXView.Image =
                                Drarivan.ImagXpressSdk.ImageX.FromFile(ImagXpress_Control, debug_file_path,
                                    debug_load_options);

                            // After loading, the image resolution units are set to inches.
                            Template_ImageXView.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;

                            TemplateImage_Label.Text = "Debug Image";
                            ImagePath_Label.Text = debug_file_path;
                            LoadDebug_Button.Text = "&Reload Template";
                            // Recording the path together with the new caption is what routes the
                            // next click to the reload branch.
                            _debugImageFilePath = debug_file_path;
                        }
                    }
                }
                else if (LoadDebug_Button.Text == "&Reload Template")
                {
                    // Reloads the template from the path in TemplateName_TextBox with the same
                    // scaling options, then restores the labels and caption and clears the debug
                    // path.
                    Cursor = Cursors.WaitCursor;

                    if ((_kfiCopy.Fields.Count > 0) && (_currentField > 0))
                    {
                        int index = _currentField - 1;
                        Template_ImageXView.Image.Page = _kfiCopy.Fields[index].ZonePageNumber;
                    }

                    var debug_load_options = new Drarivan.ImagXpressSdk.LoadOptions();
                    debug_load_options.MaintainAspectRatio = true;
                    debug_load_options.LoadResizeAntiAlias = true;
                    debug_load_options.Resize = new System.Drawing.Size(
                        Template_ImageXView.Width * 8, Template_ImageXView.Height * 8);

                    Template_ImageXView.Image =
                        Drarivan.ImagXpressSdk.ImageX.FromFile(ImagXpress_Control, TemplateName_TextBox.Text,
                            debug_load_options);

                    TemplateImage_Label.Text = "Template Image";
                    ImagePath_Label.Text = TemplateName_TextBox.Text;
                    LoadDebug_Button.Text = "&Load Debug";
                    _debugImageFilePath = string.Empty;
                }
            }
             catch (Exception ex)
             {
                 // Exceptions from dialogs, file checks or image loading are only logged, and the
                 // user sees no message; the labels keep whatever state was last set.
                 _logger.LogError(ex, ex.ToString());
             }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void HR_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits pass for the horizontal value; the same filter serves the other numeric
            // boxes below.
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

        private void insertANewFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reads the insert position before SaveAll, while the grid selection still reflects
            // what the user picked.
            int position = GetFirstSelectedRowIndex();

            SaveAll();

            // The new field starts from the KFI's FieldDefaults, then gets the default name and is
            // made non-mandatory whatever the defaults say.
            var new_field_copy = _kfiCopy.FieldDefaults.DeepClone();
            new_field_copy.Name = DEFAULT_FIELD_NAME;
            new_field_copy.IsMandatory = false;

            // An index inside the grid inserts before that row; anything else, such as -1 after a
            // header click, appends the field at the end.
            if ((position >= 0) && (position < Fields_DataGridView.RowCount))
            {
                _kfiCopy.InsertField(new_field_copy, position, _logger);
            }
            else
            {
                _kfiCopy.AddField(new_field_copy);
            }

            // Marks that field positions changed; ShowFieldMappingWarning clears this flag again.
            _kfiFieldPositionsAltered = true;

            RefreshFieldsGridMaintainingScroll();
            RefreshOmrGridMaintainingScroll();

            SelectCurrentRow();
        }

        /// <summary>
        /// With several rows selected, returns the topmost selected row (rows 4 and 7 selected
        /// gives 4); with one or no row selected, returns _currentField, which can be -1, instead
        /// of the selection.
        /// </summary>
        private int GetFirstSelectedRowIndex()
        {
            // The last-row default is used only if the loop finds no selected row.
            int position = Fields_DataGridView.RowCount - 1;
            if (Fields_DataGridView.SelectedRows.Count > 1)
            {
                for (int i = 0; i < Fields_DataGridView.Rows.Count; i++)
                {
                    if (Fields_DataGridView.Rows[i].Selected)
                    {
                        position = i;
                        break;
                    }
                }
            }
            else
            {
                position = _currentField;
            }
            return position;
        }

        /// <summary>
        /// Leaves exactly one row selected, the row at _currentField, and clears the selection on
        /// every other row.
        /// </summary>
        private void SelectCurrentRow()
        {
            for (int i = 0; i < Fields_DataGridView.Rows.Count; i++)
            {
                Fields_DataGridView.Rows[i].Selected = (i == _currentField);
            }

            // In the off change that the current field index was beyond the end of the selection
            // Ensure that at least one field is selected.
            if ((Fields_DataGridView.SelectedRows.Count == 0) && (Fields_DataGridView.Rows.Count > 0))
            {
                // Covers a negative _currentField as well as one past the end, since neither
                // matches any row in the loop.
                Fields_DataGridView.Rows[0].Selected = true;
            }
        }

        private void duplicateFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves grid edits before duplicating the field at _currentField; only the fields grid
            // is refreshed afterwards.
            SaveAll();

            _kfiCopy.DuplicateField(_currentField);

            RefreshFieldsGridMaintainingScroll();

            SelectCurrentRow();
        }

        /// <summary>
        /// Duplicates fields in one of two modes: with several rows selected, each selected field
        /// is duplicated by index; otherwise the user enters a count of consecutive fields,
        /// starting at the current one, to copy to the end of the list.
        /// </summary>
        private void DuplicateFields()
        {
            int current_field_index = _currentField;
            string count_string = "1";
            
            try
            {
                if (Fields_DataGridView.SelectedRows.Count > 1)
                {
                    // The final grid row is never checked for selection in this mode.
                    int source_count = Fields_DataGridView.Rows.Count - 1;
                    SaveAll(false, false);

                    for (int field_index = 0; field_index < source_count; field_index++)
                    {
                        if (Fields_DataGridView.Rows[field_index].Selected)
                        {
                            _kfiCopy.DuplicateField(field_index);
                        }
                    }

                    RefreshFieldsGridMaintainingScroll();

                    SelectCurrentRow();
                }
                else
                {
                    // count_string starts as "1", so the prompt offers a single copy; the dialog
                    // writes the entered text back by reference.
                    InputBox_Dialog.InputBox("Enter the number of fields to copy", "Duplicate Fields", ref count_string);

                    if (int.TryParse(count_string, out int count))
                    {
                        count = int.Parse(count_string);

                        // The count must be at least 1 and no more than the rows from the current
                        // one to the end; with 10 rows and current index 7, at most 3 are allowed.
                        if ((count > 0) && (count <= (Fields_DataGridView.Rows.Count - current_field_index)))
                        {
                            SaveAll();

                            // The case where the current field is the 'partner' of its preceeding field
                            // Copying the current fields (+1 to ensure we get both of them) results in 2 sets of partners
                            if (_kfiCopy.Fields[current_field_index].PartnerOffset < 0)
                            {
                                current_field_index += _kfiCopy.Fields[current_field_index].PartnerOffset;
                                count++;
                            }

                            // If the field right after the block has a positive PartnerOffset, the
                            // block is extended by one; start 4 and count 3 check field 7 and, if
                            // it is paired, copy fields 4 to 7.
                            int next_field_index = current_field_index + count;

                            if ((next_field_index < _kfiCopy.Fields.Count) &&
                                (_kfiCopy.Fields[next_field_index].PartnerOffset > 0))
                            {
                                count++;
                            }

                            // Copies go to the end of the list in source order, and
                            // current_field_index ends just past the last source field.
                            while (count > 0)
                            {
                                _kfiCopy.AddField(_kfiCopy.Fields[current_field_index].DeepClone());

                                current_field_index++;
                                count--;
                            }

                            RefreshFieldsGridMaintainingScroll();

                            // Adds the row just after the copied block to the selection; other
                            // rows already selected stay selected.
                            Fields_DataGridView.Rows[current_field_index].Selected = true;
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser(
                                "There are not that many fields left to copy", "");
                        }
                    }
                    else if (!string.IsNullOrEmpty(count_string))
                    {
                            LoggingNotification.LogWarningAndShowUser(
                                "Invalid number of fields entered", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only; any copies already added stay in the field list.
                _logger.LogError(ex, ex.ToString());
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
        /// Deletes either every selected field or only the current one, asking the user through
        /// KfiEditorUtil.DeleteFieldWithPrompting, then refreshes both grids and reselects
        /// _currentField.
        /// </summary>
        private void DeleteFields()
        {
            KfiConfiguration this_kfi = _kfiCopy;
            // Becomes true after the first successful deletion and is then passed as both flags to
            // later DeleteFieldWithPrompting calls in the same run.
            bool confirmed_delete_all = false;

            if (Fields_DataGridView.SelectedRows.Count > 1)
            {
                _logger.LogInformation("Deleting Selected Fields");
                // Starts at the second-to-last grid row and walks upward, so removing a field
                // never shifts the rows still to be visited, and the last grid row is never
                // considered.
                int source_count = Fields_DataGridView.RowCount - 2;

                for (int i = source_count; i >= 0; i--)
                {
                    // Rows with no matching field in _kfiCopy are skipped even when selected.
                    if ((Fields_DataGridView.Rows[i].Selected) &&
                        (i < _kfiCopy.Fields.Count))
                    {
                        // A row whose name cell displays empty gets the field's stored name
                        // written back before the delete prompt.
                        if (string.IsNullOrEmpty(Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue.ToString()))
                        {
                            Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value = this_kfi.Fields[i].Name;
                        }

                        if (this_kfi.Fields[i] != null)
                        {
                            // The partner state is read before deletion, because the field at i is
                            // gone once the call succeeds.
                            var is_partner = (this_kfi.Fields[i].PartnerOffset < 0);
                            if (KfiEditorUtil.DeleteFieldWithPrompting(this_kfi, i, confirmed_delete_all,
                                    confirmed_delete_all, _logger))
                            {
                                _kfiFieldPositionsAltered = true;
                                confirmed_delete_all = true;

                                if (is_partner)
                                {
                                    // Together with the loop's own decrement, this skips the field
                                    // just before a deleted second-of-pair field; deleting at i =
                                    // 6 continues at i = 4.
                                    i = i - 1;
                                }
                            }
                        }
                        else
                        {
                            // A null entry has no field to delete, so only the grid row is
                            // removed.
                            Fields_DataGridView.Rows.RemoveAt(i);
                        }
                    }
                }
            }
            else
            {
                _logger.LogInformation("Deleting Current Field");
                // A _currentField of -1, as after a header click, or past the last field does
                // nothing here apart from the refresh and reselect at the end.
                if ((_currentField >= 0) && (_currentField < this_kfi.Fields.Count))
                {
                    if (string.IsNullOrEmpty(Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue.ToString()))
                    {
                        Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].Value = this_kfi.Fields[_currentField].Name;
                    }

                    // If the name is still empty after the refill, the grid row alone is removed
                    // and _kfiCopy is left unchanged.
                    if (string.IsNullOrEmpty(Fields_DataGridView.Rows[_currentField].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue.ToString()))
                    {
                        Fields_DataGridView.Rows.RemoveAt(_currentField);
                    }
                    else
                    {
                        // Grid edits are saved before the prompted delete, so the delete works on
                        // the current field values.
                        SaveAll(true, false);

                        if ((this_kfi.Fields[_currentField] != null) &&
                            KfiEditorUtil.DeleteFieldWithPrompting(this_kfi, _currentField, confirmed_delete_all,
                                confirmed_delete_all, _logger))
                        {
                            _kfiFieldPositionsAltered = true;
                            confirmed_delete_all = true;
                        }
                    }
                }
            }
            RefreshFieldsGridMaintainingScroll();
            RefreshOmrGridMaintainingScroll();

            SelectCurrentRow();
        }

        /// <summary>
        /// Removes every field and OMR group after one Yes/No confirmation; answering No changes
        /// nothing.
        /// </summary>
        private void DeleteAllFields()
        {
            try
            {
                if (MessageBox.Show("Are you sure you want to delete ALL of the fields?", "",
                                                                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Cursor = Cursors.WaitCursor;

                    // SaveAll runs before both lists are cleared.
                    SaveAll(true, false);

                    _kfiCopy.OmrGroups.Clear();
                    _kfiCopy.Fields.Clear();

                    // The plain refresh methods are used here, not the scroll-preserving ones used
                    // elsewhere in this file.
                    RefreshFieldsGrid();
                    RefreshOmrGrid();

                    // Select the first field
                    if (Fields_DataGridView.Rows.Count > 0)
                    {
                        Fields_DataGridView.Rows[0].Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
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
        /// Replaces the current field with a new, default KfiFieldConfiguration that keeps only the
        /// old field's Index and Name; an out-of-range _currentField does nothing.
        /// </summary>
        private void resetFieldSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ((_currentField < 0) || (_currentField >= _kfiCopy.Fields.Count))
            {
                return;
            }

            var new_field = new KfiFieldConfiguration();
            new_field.Index = _currentField;
            new_field.Name = _kfiCopy.Fields[_currentField].Name;
            // No SaveAll or grid refresh happens here, only the reselect below.
            _kfiCopy.Fields[_currentField] = new_field;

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
        /// Moves one field by position_offset rows (-1 is up, +1 is down) through
        /// _kfiCopy.MoveField, which can refuse the move; a refusal shows its first error message.
        /// </summary>
        private void MoveField(int current_index, int position_offset)
        {
            try
            {
                // The flag is cleared before the move, so after this call it shows only whether
                // this move succeeded and any earlier change mark is lost.
                _kfiFieldPositionsAltered = false;
                SaveAll();

                var move_result = _kfiCopy.MoveField(current_index, current_index + position_offset, _logger);
                if (move_result.IsSuccess)
                {
                    _kfiFieldPositionsAltered = true;
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Cannot move zone without breaking references. Please check the previous zone references for these zones\n\n" + move_result.Errors.FirstOrDefault()?.Message, ApplicationInstance.ApplicationInfo.ApplicationName);
                }

                RefreshFieldsGridMaintainingScroll();
                RefreshOmrGridMaintainingScroll();

                // _currentField follows the field only when the target index is above 0 and inside
                // the grid; moving index 1 up to 0 leaves _currentField at 1.
                if (((current_index + position_offset) > 0) && ((current_index + position_offset) < Fields_DataGridView.Rows.Count))
                {
                    _currentField = current_index + position_offset;
                }

                // The selection is updated even when the move was refused.
                SelectCurrentRow();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Takes a one-based target field number from the user and turns it into the offset
        /// MoveField expects.
        /// </summary>
        private void moveFieldToFieldNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int total_fields = Fields_DataGridView.Rows.Count;
            int current_index = _currentField;

            string field_number_string = string.Empty;
            // The prompt offers numbers up to the grid row count minus one and excludes the
            // field's own number.
            InputBox_Dialog.InputBox($"Enter a number between 1 and {total_fields - 1} (excluding field {current_index + 1})", ApplicationInstance.ApplicationInfo.ApplicationName, ref field_number_string);
            if (!string.IsNullOrEmpty(field_number_string))
            {

                if (int.TryParse(field_number_string, out int field_number))
                {
                    field_number = int.Parse(field_number_string);

                    // Numbers from 1 up to the full grid row count pass this check, one more than
                    // the prompt offers.
                    if (field_number >= 1 && field_number <= total_fields && field_number - 1 != current_index)
                    {
                        // With the field at index 2 (number 3) and 6 entered, the offset is 6 - 3
                        // = 3 and the target index is 5.
                        int position_offset = field_number - (current_index + 1);
                        MoveField(current_index, position_offset);
                    }
                    else if (field_number - 1 == current_index)
                    {
                        LoggingNotification.LogWarningAndShowUser("Ignoring request, can't move field number " + field_number_string + " to itself", ApplicationInstance.ApplicationInfo.ApplicationName);
                    }
                    else if (field_number < 1)
                    {
                        LoggingNotification.LogWarningAndShowUser("Please enter a number greater than or equal to 1", ApplicationInstance.ApplicationInfo.ApplicationName);
                    }
                    else if (field_number > total_fields)
                    {
                        LoggingNotification.LogWarningAndShowUser($"Please enter a number less than or equal to {total_fields - 1}", ApplicationInstance.ApplicationInfo.ApplicationName);
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(
                        $"Invalid field number '{field_number_string}' entered, must be a number between 1 and {total_fields - 1} (excluding field {current_index + 1})", ApplicationInstance.ApplicationInfo.ApplicationName);
                }
            }

            // Both grids are refreshed on every path, including when the prompt is left empty or
            // the number is rejected.
            RefreshFieldsGridMaintainingScroll();
            RefreshOmrGridMaintainingScroll();
        }

        private void Fields_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicking a column header gives RowIndex -1, which the menu commands treat as having
            // no current field.
            _currentField = e.RowIndex;
        }

        private void Fields_DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // _currentField is updated for every mouse button, before the right-click selection
            // handling below.
            _currentField = e.RowIndex;

            // Select the clicked row for right clicks
            if ((e.ColumnIndex == -1) && (e.RowIndex >= 0) && (e.Button == MouseButtons.Right))
            {
                // A right-click on a row that is already selected keeps the whole selection.
                if (!Fields_DataGridView.Rows[e.RowIndex].Selected)
                {
                    // When clicking on the ROW HEADER, if you have 2 or more rows selected, and you right click 
                    // the cell that the focus already exists on, the context menu should show 
                    // for all selected. Only if you right click on another cell would the selection then change to the new cell.
                    if (ModifierKeys != Keys.Shift && ModifierKeys != Keys.Control)
                    {
                        // Without Shift or Control the old selection is cleared, so the
                        // right-clicked row becomes the only selected one; with either key the row
                        // is added to the selection.
                        Fields_DataGridView.ClearSelection();
                    }

                    Fields_DataGridView.Rows[e.RowIndex].Selected = true;
                }
            }
        }

        private void Fields_DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            _currentField = e.RowIndex;

            // Only a double-click on the row header opens the field editor; a double-click on a
            // data cell just sets the current field.
            if (IsFieldNumberColumn(e.ColumnIndex))
            {
                EditCurrentField();
            }
        }

        /// <summary>
        /// Column index -1 is the DataGridView row header, which here acts as the field-number
        /// column.
        /// </summary>
        private static bool IsFieldNumberColumn(int column_index)
        {
            return ((column_index == -1));
        }

        private void RemoveConnectionProperties()
        {
            try
            {
                // Delete Integration settings if there are any
                Plugins_PropertyGrid.Properties.Where(p => p.Id.StartsWith(CONNECTION_PREFIX)).ToList().ForEach(p =>
                {
                    Plugins_PropertyGrid.Properties.DeleteProperty(p.Id);
                });
            }
            catch (Exception ex)
            {
                // A failure is logged only, and properties not yet deleted stay in the grid.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Runs before a property value is committed; it switches connection profiles or lets the
        /// current integration check or change a connection setting by reference, and it can set
        /// cancel_change.
        /// </summary>
        private void Plugins_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            try
            {
                if (_currentIntegration != null)
                {
                    // On a profile switch, values being edited in the grid are saved back through
                    // the integration only when the local settings are in use, and that happens
                    // before the grid entries are removed.
                    if (property_id == CONNECTION_PROFILE_PROPERTY_ID)
                    {
                        //First, save current settings to the local settings
                        if (_currentConnectionSettings == _localConnectionSettings)
                        {
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger,
                                CONNECTION_PREFIX);

                            var connectionSettingsContainer = new ConnectionSettingsContainerBuilder().ForKfi(_kfiCopy);
                            _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), connectionSettingsContainer, _localConnectionSettings);
                        }

                        //Remove current properties from grid
                        RemoveConnectionProperties();

                        //Load properties from new connection profile
                        var selected_profile_item = ConnectionProfileItem.None;
                        // The selected profile is looked up by the new text; a missing key falls
                        // back to None, and a null dictionary leaves it at None.
                        if(_connectionProfileItems != null && !_connectionProfileItems.TryGetValue(new_value, out selected_profile_item))
                        {
                            selected_profile_item = ConnectionProfileItem.None;
                        }

                        LoadIntegrationConnectionProperties(selected_profile_item);
                    }
                    else if (_currentConnectionSettings == _localConnectionSettings && property_id.StartsWith(CONNECTION_PREFIX))
                    {
                        // The setting name is the property id without CONNECTION_PREFIX; the
                        // prefix followed by Host gives Host.
                        string name = property_id.Substring(CONNECTION_PREFIX.Length);

                        //First, save current settings to the local settings that the other methods refer to
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger,
                            CONNECTION_PREFIX);

                        // The integration sees the grid values captured just before and may
                        // rewrite new_value or set cancel_change.
                        _currentIntegration.ConnectionSettingChanging(CreateIntegrationContext(), _currentConnectionSettings, name, previous_value, ref new_value, ref cancel_change);

                        //Get the modified setting and remove from grid, re-enter new value
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger,
                               CONNECTION_PREFIX, _localConnectionSettings.IndexOf(name));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// After a connection value is committed, the local settings are refreshed from the grid
        /// and the authentication options are rebuilt; changes are ignored when the local settings
        /// are not active.
        /// </summary>
        private void Plugins_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (property_id.StartsWith(CONNECTION_PREFIX))
            {
                if(_currentConnectionSettings == _localConnectionSettings)
                {
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger,
                        CONNECTION_PREFIX);

                    RefreshAuthenticationOptions();
                }
            }
        }

        private void Plugins_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                // Browsing does nothing unless an integration is loaded and the local settings are
                // active; this includes the OAuth token property.
                if (_currentIntegration != null && _currentConnectionSettings == _localConnectionSettings)
                {
                    if (property_id == MANAGE_OAUTH_TOKEN_PROPERTY_ID)
                    {
                        // The token property opens the authentication dialog owned by this form
                        // instead of calling the integration.
                        _authenticationPresenter.ShowDialog(this);
                    }
                    else if (property_id.StartsWith(CONNECTION_PREFIX))
                    {
                        string name = property_id.Substring(CONNECTION_PREFIX.Length);

                        // First, save current settings to the local settings that the other methods refer to
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);

                       // As with a value change, the integration gets the current grid values and
                       // may change current_value or cancel through the ref arguments.
                       _currentIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(), _currentConnectionSettings, name, ref current_value, ref cancel_change);

                        // Get the modified setting and remove from grid, re-enter new value
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(this.Plugins_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX, _localConnectionSettings.IndexOf(name));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the integration are logged only, and the grid stays as it was
                // before the failing step.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Every ProcessingMode_ComboBox index other than 1, including -1 with nothing selected,
        /// disables the summary-frame panel.
        /// </summary>
        private void EnableViewerTabControls()
        {
            //If we are in single step processing mode enable the 'Summary Page' thumbnail controls
            SummaryFrameLocation_TableLayoutPanel.Enabled =
                (ProcessingMode_ComboBox.SelectedIndex == 1);
        }

        private void markAllFieldsMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MarkUnmarkAllMandatory(true, false);
        }

        private void markAllFieldsNotMandatoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MarkUnmarkAllMandatory(false, false);
        }

        /// <summary>
        /// Sets the Mandatory cell of all rows, or only selected rows, to Yes or No; only the grid
        /// cells change here and the field objects are not touched directly.
        /// </summary>
        private void MarkUnmarkAllMandatory(bool mark_as_mandatory, bool only_selected_indexes)
        {
            string mandatory_string, current_value, new_value;

            if (mark_as_mandatory)
            {
                mandatory_string = "Mandatory";
                current_value = "No";
                new_value = "Yes";
            }
            else
            {
                mandatory_string = "Not Mandatory";
                current_value = "Yes";
                new_value = "No";
            }

            // Only the all-fields form asks for confirmation; the selected-rows form applies at
            // once.
            bool confirmed_to_mark = true;
            if (!only_selected_indexes)
            {
                confirmed_to_mark = (MessageBox.Show("Are you sure you want to mark all fields as '" +
                    mandatory_string + "'?", "", MessageBoxButtons.YesNo) == DialogResult.Yes);
            }

            if (confirmed_to_mark)
            {
                for (int row_index = 0; row_index < Fields_DataGridView.RowCount; row_index++)
                {
                    if (!only_selected_indexes || Fields_DataGridView.Rows[row_index].Selected)
                    {
                        // The comparison uses the displayed text, so only cells showing exactly
                        // "No" (when marking) or "Yes" (when unmarking) are changed, and other
                        // values are left as they are.
                        if (Fields_DataGridView.Rows[row_index].Cells[MANDATORY_COLUMN_INDEX].FormattedValue.ToString() == current_value)
                        {
                            Fields_DataGridView.Rows[row_index].Cells[MANDATORY_COLUMN_INDEX].Value = new_value;
                        }
                    }
                }
            }
        }

        private void KFI_ComboBox_TextChanged(object sender, EventArgs e)
        {
            // The tooltip repeats the current KFI text above the help line, so it stays in step
            // with each text change.
            Main_ToolTip.SetToolTip(KFI_ComboBox, KFI_ComboBox.Text + "\n\nSelect an available KFI type from this list");
        }

        private void MinimumFormRecognitionPoints_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DisableRoute_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The skip-markup option is usable only while routing is enabled; its checked state is
            // kept when it is disabled.
            SkipMarkupWhenRouting_CheckBox.Enabled = !DisableRoute_CheckBox.Checked;
        }

        private void Fields_ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Multi-row selection pluralises the labels, hides the single-field commands and shows
            // the mark-selected commands.
            bool multiple_selected = Fields_DataGridView.SelectedRows.Count > 1;

            CopyFields_ToolStripMenuItem.Text = multiple_selected ? "&Copy Fields" : "&Copy Field";
            deleteFieldToolStripMenuItem.Text = multiple_selected ? "&Delete Fields" : "&Delete Field";
            duplicateFieldToolStripMenuItem.Visible = !multiple_selected;
            moveFieldDownToolStripMenuItem.Visible = !multiple_selected;
            moveFieldToFieldNumberToolStripMenuItem.Visible = !multiple_selected;
            moveFieldUpToolStripMenuItem.Visible = !multiple_selected;
            markSelectedFieldsMandatoryToolStripMenuItem.Visible = multiple_selected;
            markSelectedFieldsNotMandatoryToolStripMenuItem.Visible = multiple_selected;

            try
            {
                // Paste is enabled only when the shared clipboard holds at least one field; if
                // reading it throws, the error is logged and the paste item keeps its previous
                // state.
                PasteFields_ToolStripMenuItem.Enabled = KfiClipboardData.Instance.KfiFields.Any();
                PasteFields_ToolStripMenuItem.Text = KfiClipboardData.Instance.KfiFields.Count > 1 ? "&Paste Fields" : "&Paste Field";
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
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

        /// <summary>
        /// Shows the mapping warning only when _warnAboutChangedMapping is set, then clears it and
        /// the positions-altered flag, so it appears once until something sets it again.
        /// </summary>
        private void ShowFieldMappingWarning()
        {
            if (_warnAboutChangedMapping)
            {
                LoggingNotification.LogInformationAndShowUser("The KFI Field Positions have been altered.\nYou " +
                                         "will need to check/change:\n\n * The field mappings for " +
                                         "any UPLOAD which uses this KFI\n * The KFI output data is still " +
                                         "compatible with your destination system\n * Any custom header " +
                                         "text is still correct", string.Empty);
                _warnAboutChangedMapping = false;
                _kfiFieldPositionsAltered = false;
            }
        }

        private void OMRGroups_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both list events call the same method, so buttons follow selection changes from the
            // mouse and the keyboard alike.
            EnableGroupTabControls();
        }

        private void OMRGroups_ListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            EnableGroupTabControls();
        }

        /// <summary>
        /// Edit-all needs at least one group; edit and delete also need at least one selected item.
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
            // Changes made while the form is loading do not update the panel state here.
            if(!_isLoading)
            {
                EnableViewerTabControls();
            }
        }
    }
}
