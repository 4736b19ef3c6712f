/*
 * Moves one index file's settings between a KfiIndexFileConfiguration and the Output_PropertyGrid,
 * rebuilds the fields grid and OMR group list from the working copy _kfiCopy, and handles the
 * buttons that add, copy, rename, delete, apply or confirm KFIs. Edits land in _kfiCopy first and
 * reach the application configuration only through calls such as ApplyAndSaveCurrentKfi, SaveKFI
 * or SaveAll. Field editing first aligns _kfiCopy.Fields with the grid rows, then opens
 * KFI_Field_Form on a deep clone and takes that clone back only when the form returns OK. The
 * flags _isLoadingIndexFile, _resettingFields and _addingNewKFI are raised while the code itself
 * changes controls and lowered afterwards.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.Native;
using System.Collections.Generic;
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Form : FenveTia
    {
        /// <summary>
        /// Copies the name box and the output property grid into index_file. The format name is
        /// turned back into a file type, the encoding display value goes through _encodingMapper,
        /// and the folder text is wrapped in a new PathSetting.
        /// </summary>
        void SaveIndexFileProperties(KfiIndexFileConfiguration index_file)
        {
            index_file.Name = Name_TextBox.Text;
            index_file.FileType = FileTypeFromName(Output_PropertyGrid[FILE_FORMAT_ID].Value);
            index_file.TextEncoding = _encodingMapper[Output_PropertyGrid[FILE_ENCODING_ID].Value];
            index_file.FileExtension = Output_PropertyGrid[FILE_EXTENSION_ID].Value;
            index_file.UseCustomFormat = Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;
            index_file.Enabled = Output_PropertyGrid[FILE_ENABLED_ID].Checked;
            index_file.CombinedOutput = Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked;
            index_file.UseCustomName = Output_PropertyGrid[USE_CUSTOM_NAME_ID].Checked;
            index_file.CustomName = Output_PropertyGrid[CUSTOM_NAME_ID].Value;
            index_file.IgnoreSubFolders = Output_PropertyGrid[IGNORE_SUB_FOLDER_ID].Checked;
            index_file.SaveBackup = Output_PropertyGrid[BACKUP_ID].Checked;
            index_file.OutputFolder = new PathSetting(Output_PropertyGrid[OUTPUT_FOLDER_ID].Value);
            index_file.CsvFixedWidth = Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Checked;
            index_file.CsvSeparator = Output_PropertyGrid[CSV_SEPARATOR_ID].Value;
            index_file.CsvApplyQuotes = Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Checked;
            index_file.CsvGroupSeparator = Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Value;
            index_file.CsvLegacyRuntimeFixes = Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked;
            index_file.CsvUseHeaderAsUploadFieldNames = Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked;
            index_file.XmlExcludeBlankFields = Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Checked;
            index_file.XmlImportSourceXPath = Output_PropertyGrid[XML_IMPORT_SOURCE_XPATH].Value;
            index_file.XmlImportTargetXPath = Output_PropertyGrid[XML_IMPORT_TARGET_XPATH].Value;

            // The custom output format is extracted only when the custom-format box is checked, so
            // a file without it keeps whatever format it already held.
            if (index_file.UseCustomFormat)
            {
                ExtractOutputFormat(index_file);
            }
        }

        /// <summary>
        /// Fills the name box and the property grid from index_file, the reverse of
        /// SaveIndexFileProperties. A failure is logged, and the finally block still clears the
        /// loading flag and redraws the format-dependent rows, output controls and output format.
        /// </summary>
        void LoadIndexFileProperties(KfiIndexFileConfiguration index_file)
        {
            _isLoadingIndexFile = true;
            try
            {
                // Menu item 0 shows the 1-based number of the selected file, so _selectedIndexFile
                // 0 shows "1".
                IndexFile_DropDownButton.ChangeItem(0, (_selectedIndexFile + 1).ToString());
                Name_TextBox.Text = index_file.Name;
                Output_PropertyGrid[FILE_FORMAT_ID].Value = FileTypeToName(index_file.FileType);
                Output_PropertyGrid[FILE_ENCODING_ID].Value = _encodingMapper[index_file.TextEncoding];
                Output_PropertyGrid[FILE_EXTENSION_ID].Value = index_file.FileExtension;
                Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked = index_file.UseCustomFormat;
                Output_PropertyGrid[FILE_ENABLED_ID].Checked = index_file.Enabled;
                Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked = index_file.CombinedOutput;
                // The custom XML editor switches to its multi-document structure whenever combined
                // output is on.
                CustomXml_Editor.UseMultiDocumentStructure = index_file.CombinedOutput;
                Output_PropertyGrid[USE_CUSTOM_NAME_ID].Checked = index_file.UseCustomName;
                Output_PropertyGrid[CUSTOM_NAME_ID].Value = index_file.CustomName;
                Output_PropertyGrid[IGNORE_SUB_FOLDER_ID].Checked = index_file.IgnoreSubFolders;
                Output_PropertyGrid[BACKUP_ID].Checked = index_file.SaveBackup;
                Output_PropertyGrid[OUTPUT_FOLDER_ID].Value = (string)index_file.OutputFolder;
                Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Checked = index_file.CsvFixedWidth;
                Output_PropertyGrid[CSV_SEPARATOR_ID].Value = index_file.CsvSeparator;
                Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Checked = index_file.CsvApplyQuotes;
                Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Value = index_file.CsvGroupSeparator;
                Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked = index_file.CsvLegacyRuntimeFixes;
                Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked = index_file.CsvUseHeaderAsUploadFieldNames;
                Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Checked = index_file.XmlExcludeBlankFields;
                Output_PropertyGrid[XML_IMPORT_SOURCE_XPATH].Value = index_file.XmlImportSourceXPath;
                Output_PropertyGrid[XML_IMPORT_TARGET_XPATH].Value = index_file.XmlImportTargetXPath;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                // The flag is cleared before the visibility and format calls, so those calls run
                // with loading already finished.
                _isLoadingIndexFile = false;
                SetIndexFormatPropertiesVisible(index_file.FileType);
                SetOutputControlsVisible(index_file.FileType);
                ApplyOutputFormat(index_file);
            }
        }

        /// <summary>
        /// Item 0 of the menu holds the current number, so file file_index sits at item file_index
        /// + 1; file 2 becomes item 3 with text "3. name".
        /// </summary>
        void SetIndexFileMenuName(int file_index)
        {
            IndexFile_DropDownButton.ChangeItem(file_index + 1, GetNumberedIndexFileName(file_index));
        }

        /// <summary>
        /// Returns the stored name when there is one, otherwise a label built from the format
        /// choice and the lower-cased type name; a custom-format file whose type name is "XML"
        /// reads "(custom xml)".
        /// </summary>
        string GetIndexFileName(int file_index)
        {
            if (!String.IsNullOrEmpty(_kfiCopy.IndexFiles[file_index].Name))
                return _kfiCopy.IndexFiles[file_index].Name;
            else
                return "(" + (_kfiCopy.IndexFiles[file_index].UseCustomFormat ? "custom" : "default") + " " + FileTypeToName(_kfiCopy.IndexFiles[file_index].FileType).ToLower() + ")";
        }

        /// <summary>
        /// Prefixes the 1-based position, so index 0 named "Invoices" gives "1. Invoices".
        /// </summary>
        string GetNumberedIndexFileName(int file_index)
        {
            return $"{(file_index + 1)}. {GetIndexFileName(file_index)}";
        }

        /// <summary>
        /// Records the top visible item before rebuilding and scrolls back to it, clamped to the
        /// new count; a top index of 12 with only 5 items left becomes 4. The count checks avoid
        /// reading TopItem from an empty list.
        /// </summary>
        void RefreshOmrGridMaintainingScroll()
        {
            int listIndex = (OMRGroups_ListView.Items.Count > 0) ? OMRGroups_ListView.TopItem.Index : 0;
            RefreshOmrGrid();

            try
            {
                if (OMRGroups_ListView.Items.Count > 0)
                    OMRGroups_ListView.TopItem = OMRGroups_ListView.Items[Math.Min(listIndex, OMRGroups_ListView.Items.Count - 1)];
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Clears the list and adds one line per OMR group in group order, as the group name
        /// followed by its member field names. A group without members is logged and shown by name
        /// alone, and the group tab controls are re-enabled afterwards. Any exception is logged,
        /// which can leave the list partly filled.
        /// </summary>
        void RefreshOmrGrid()
        {
            try
            {
                OMRGroups_ListView.Items.Clear();

                for (int i = 0; i < _kfiCopy.OmrGroups.Count; i++)
                {
                    IReadOnlyList<string> formatted_fields = FormattedMembers(i, _kfiCopy);

                    if (formatted_fields.Count > 0)
                        OMRGroups_ListView.Items.Add(_kfiCopy.GroupNameOrDefault(i) + " - " + string.Join(", ", formatted_fields));
                    else
                    {
                        _logger.LogWarning($"No Group Members Detected for Group {i + 1}");
                        OMRGroups_ListView.Items.Add(_kfiCopy.GroupNameOrDefault(i) ?? "");
                    }
                }

                EnableGroupTabControls();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Members hold 1-based field numbers, so member 3 reads Fields[2].Name; a member of 0, or
        /// one above the field count, throws.
        /// </summary>
        public static IReadOnlyList<string> FormattedMembers(int group_index, KfiConfiguration kfi)
        {
            return kfi.OmrGroups[group_index].Members
                .Select(field_number => kfi.Fields[field_number - 1].Name)
                .ToArray();
        }

        /// <summary>
        /// Saves the first visible row before the rebuild and restores it clamped to the new row
        /// count; a first row of 20 with 8 rows left becomes 7.
        /// </summary>
        void RefreshFieldsGridMaintainingScroll()
        {
            int firstRow = (Fields_DataGridView.RowCount > 0) ? Fields_DataGridView.FirstDisplayedScrollingRowIndex : 0;
            RefreshFieldsGrid();

            try
            {
                if (Fields_DataGridView.RowCount > 0)
                    Fields_DataGridView.FirstDisplayedScrollingRowIndex = Math.Min(firstRow, Fields_DataGridView.RowCount - 1);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds one row per non-null field while _resettingFields is set, with drawing and
        /// layout suspended so the grid repaints once at the end. EndEdit and clearing CurrentCell
        /// leave no cell in edit mode or selected after the rebuild.
        /// </summary>
        void RefreshFieldsGrid()
        {
            _resettingFields = true;

            ControlUtil.SuspendDrawing(Fields_DataGridView);
            Fields_DataGridView.SuspendLayout();

            Fields_DataGridView.Rows.Clear();

            for (var i = 0; i < _kfiCopy.Fields.Count; i++)
            {
                var field = _kfiCopy.Fields[i];
                if (field != null)
                    AddRow(field.Name ?? string.Empty, field.DefaultValue ?? string.Empty, field.IsMandatory);
            }

            Fields_DataGridView.ResumeLayout();
            ControlUtil.ResumeDrawing(Fields_DataGridView);

            Fields_DataGridView.EndEdit();
            Fields_DataGridView.CurrentCell = null;

            _resettingFields = false;
        }

        /// <summary>
        /// The mandatory flag is stored as the text "Yes" or "No", and EditCurrentField reads it
        /// back by comparing with "Yes"; the properties cell shows "Edit".
        /// </summary>
        void AddRow(string field_name, string field_default, bool is_mandatory)
        {
            int rowIndex = Fields_DataGridView.Rows.Add();
            var row = Fields_DataGridView.Rows[rowIndex];
            row.Cells[FIELD_NAME_COLUMN_INDEX].Value = field_name;
            row.Cells[DEFAULT_VALUE_COLUMN_INDEX].Value = field_default;
            row.Cells[MANDATORY_COLUMN_INDEX].Value = is_mandatory ? "Yes" : "No";
            row.Cells[PROPERTIES_COLUMN_INDEX].Value = "Edit";
        }

        /// <summary>
        /// Every content click records the row as the current field, but only the edit column opens
        /// the field editor; a row index of -1 is rejected later by EditCurrentField.
        /// </summary>
        void Fields_DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                _currentField = e.RowIndex;

                if (IsEditColumn(e.ColumnIndex))
                    EditCurrentField();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Only column index 3 counts as the edit column.
        /// </summary>
        static bool IsEditColumn(int column_index)
        {
            return column_index == 3;
        }

        /// <summary>
        /// The last grid row is excluded, so a click on it does nothing. Before opening the editor,
        /// Fields is trimmed or extended with clones of FieldDefaults until its count equals
        /// RowCount - 1. With 5 rows and 2 fields, lastIndex is 4 and two default fields are
        /// appended.
        /// </summary>
        void EditCurrentField()
        {
            int lastIndex = Fields_DataGridView.RowCount - 1;

            if ((_currentField > -1) && (_currentField < lastIndex))
            {
                // Sync the rows count with the fields count if different
                while (_kfiCopy.Fields.Count > lastIndex)
                    _kfiCopy.Fields.RemoveAt(_kfiCopy.Fields.Count - 1);

                while (_kfiCopy.Fields.Count < lastIndex)
                {
                    var newField = _kfiCopy.FieldDefaults.DeepClone();
                    _kfiCopy.AddField(newField);
                }

                // The default value and mandatory state are copied from the row's formatted cells,
                // so grid edits not yet saved are carried into the field before it is edited.
                _kfiCopy.Fields[_currentField].DefaultValue = Fields_DataGridView.Rows[_currentField].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue.ToString();
                _kfiCopy.Fields[_currentField].IsMandatory = Fields_DataGridView.Rows[_currentField].Cells[MANDATORY_COLUMN_INDEX].FormattedValue.ToString() == "Yes";

                SaveAll(false, false);
                ShowKFIFieldForm();
            }
        }

        /// <summary>
        /// Saves the KFI, then opens the field form over a transparent-window effect on a deep
        /// clone of _kfiCopy. Only an OK result copies the clone back and refreshes both grids,
        /// keeping their scroll positions; on any other result the modified flag is reset. Because
        /// _kfiChanged is OR-ed with modified, an earlier change is never cleared here.
        /// </summary>
        internal void ShowKFIFieldForm()
        {
            bool modified = false;
            SaveKFI(false);

            using (new TransparentWindowEffect(Handle, 0))
            {
                using var kfiFieldForm = new KFI_Field_Form(_appContext, _eventNotifier, _memoryServices, _logger);
                KfiConfiguration copy = _kfiCopy.DeepClone();
                var placeholderReplacer = GetPlaceholderReplacer(copy);

                // _debugImageFilePath and modified are passed by reference, so the form can change
                // both.
                if (kfiFieldForm.ShowKfiFieldSettings(this, false, copy, _currentField, ref _debugImageFilePath, ref modified, placeholderReplacer, _itemProgressFactory, _activeViewerDocument) == DialogResult.OK)
                {
                    _kfiCopy = copy.DeepClone();
                    RefreshFieldsGridMaintainingScroll();
                    RefreshOmrGridMaintainingScroll();
                    SelectCurrentRow();
                }
                else
                    modified = false;
            }

            _kfiChanged |= modified;
        }

        void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Passes an empty source name; when no KFI has that name, the new entry is cloned from a
        /// fresh KfiConfiguration.
        /// </summary>
        void New_Button_Click(object sender, EventArgs e)
        {
            AddKFI(string.Empty);
        }

        /// <summary>
        /// Runs only when pending changes save and the user supplies a name not already in
        /// Kfis.Names. The source KFI, or a fresh one, is cloned under the new name, added to the
        /// configuration and the combo box, and selected while _addingNewKFI is set. Its template
        /// image is then copied, and SaveKFI(true) runs last. The cursor is reset in finally, even
        /// when an error is logged.
        /// </summary>
        void AddKFI(string copy_from_name)
        {
            string newName = string.Empty;

            try
            {
                //if we are clicking new, copied or the current name is already taken, then we must get a new name from the user before saving the file
                if (SavedKFIChanges() && SettingsItemNameUIUtil.PromptForNewName("Enter a KFI name for these settings", "Save KFI As", "The KFI name '{0}' is already in use. Please try another name.", copy_from_name, ref newName, _appContext.AppConfig.Kfis.Names))
                {
                    Cursor = Cursors.WaitCursor;
                    var newConfig = (_appContext.AppConfig.Kfis.ItemOrNullByName(copy_from_name) ?? new KfiConfiguration()).CloneAsNew(newName);
                    _appContext.AppConfig.Kfis.Add(newConfig);
                    KFI_ComboBox.Items.Add(newName);
                    _addingNewKFI = true;
                    KFI_ComboBox.Text = newName;
                    _addingNewKFI = false;

                    // The template path becomes the new name plus the source file's extension, so
                    // "Invoices" copied from a ".tif" template becomes "Invoices.tif".
                    if (TemplateImage.Copy(_appContext, newConfig, newName, _logger) && !string.IsNullOrEmpty(newConfig.GetTemplatePath(_appContext)))
                    {
                        _kfiCopy.TemplatePath = new PathSetting(newName + Path.GetExtension(newConfig.GetTemplatePath(_appContext)));
                        TemplateName_TextBox.Text = Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfiCopy.GetTemplatePath(_appContext));
                        ImagePath_Label.Text = Path.GetFileName(TemplateName_TextBox.Text);
                    }

                    SaveKFI(true);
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

        /// <summary>
        /// Uses the current KFI's name as the source, so the copy starts from its stored settings.
        /// </summary>
        void Copy_Button_Click(object sender, EventArgs e)
        {
            AddKFI(_kfiCopy.Name ?? string.Empty);
        }

        void Rename_Button_Click(object sender, EventArgs e)
        {
            string currentName = KFI_ComboBox.Text;

            // The default entry cannot be renamed; the user is warned instead.
            if (currentName == ApplicationConstants.DEFAULT_ITEM)
            {
                LoggingNotification.LogWarningAndShowUser("You are not allowed to rename the default entry from the list.", string.Empty);
            }
            else
            {
                RenameKFI(currentName);
            }
        }

        /// <summary>
        /// After a unique name is entered, the KFI is found by its uid and renamed, made the
        /// current KFI, and every reference to it across the configuration is renamed. The template
        /// file is renamed when there is one, then the working copy is named, committed and saved.
        /// Finally the combo box is refilled in natural order and the new name is selected while
        /// _addingNewKFI is set.
        /// </summary>
        void RenameKFI(string current_name)
        {
            string oldTemplatePath;
            string newName = string.Empty;

            try
            {
                // Only the file name part of the template box is kept, and it is taken before the
                // prompt so it still reflects the old name.
                oldTemplatePath = Path.GetFileName(TemplateName_TextBox.Text);
                //prompt for a new name
                if (SettingsItemNameUIUtil.PromptForNewName("Enter a KFI name for these settings", "Rename KFI as", "The KFI name '{0}' is already in use. Please try another name.", current_name, ref newName, _appContext.AppConfig.Kfis.Names, true))
                {
                    Cursor = Cursors.WaitCursor;

                    string uid = _kfiCopy.Meta.Uid;
                    _appContext.AppConfig.Kfis.UpdateName(_appContext.AppConfig.Kfis.ItemByUid(uid), newName);
                    _appContext.AppConfig.CurrentKfiName = newName;

                    ConfigurationReferenceRenamer.RenameKfiReferences(_appContext.AppConfig, current_name, newName, uid, _logger);

                    // When no template file name is set, the template step is skipped and the path
                    // keeps its old value.
                    if (!String.IsNullOrEmpty(oldTemplatePath))
                    {
                        if (TemplateImage.Rename(AppFolderPaths.KfiTemplates(_appContext), oldTemplatePath, newName, _logger))
                        {
                            _kfiCopy.TemplatePath = new PathSetting(newName + Path.GetExtension(oldTemplatePath));
                            TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext);
                        }
                    }

                    _kfiCopy.Name = newName;
                    ApplyAndSaveCurrentKfi();

                    //disable event temporarily
                    FormUtil.FillComboBox(KFI_ComboBox, _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase), true, false);
                    _addingNewKFI = true;
                    KFI_ComboBox.Text = newName;
                    _addingNewKFI = false;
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

        /// <summary>
        /// Replaces the stored entry with a clone of the working copy and writes the application
        /// settings to disk; _kfiCopy stays a separate object.
        /// </summary>
        void ApplyAndSaveCurrentKfi()
        {
            _logger.LogInformation("Committing KFI changes");
            _appContext.AppConfig.Kfis.ReplaceWithClone(_kfiCopy);
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
        }

        void Delete_Button_Click(object sender, EventArgs e)
        {
            DeleteCurrentKFI();
        }

        /// <summary>
        /// Refuses the default entry, then asks for confirmation. The template file is offered for
        /// deletion only if it exists. The KFI is removed by uid, along with its combo item.
        /// </summary>
        void DeleteCurrentKFI()
        {
            try
            {
                string currentName = KFI_ComboBox.Text;

                if (currentName == ApplicationConstants.DEFAULT_ITEM)
                {
                    LoggingNotification.LogWarningAndShowUser("You are not allowed to delete the default entry from the list", string.Empty);
                    return;
                }

                if (MessageBox.Show("Are you sure you want to delete KFI " + currentName + "?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Cursor = Cursors.WaitCursor;
                    string template = TemplateName_TextBox.Text;

                    if (File.Exists(template) && (MessageBox.Show("A template file is associated with this KFI.\n\nWould you like to delete it?", "Delete Template File?", MessageBoxButtons.YesNo) == DialogResult.Yes))
                        File.Delete(template);

                    _appContext.AppConfig.Kfis.Remove(_appContext.AppConfig.Kfis.ItemByUid(_kfiCopy.Meta.Uid));

                    // Selects the previous entry, or the first one: deleting index 3 selects 2,
                    // and deleting index 0 selects the new index 0.
                    var comboIndex = KFI_ComboBox.SelectedIndex;
                    KFI_ComboBox.Items.RemoveAt(comboIndex);
                    KFI_ComboBox.SelectedIndex = Math.Max(0, comboIndex - 1);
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

        /// <summary>
        /// The dialog closes with OK only when SaveAll succeeds with validation; otherwise it stays
        /// open.
        /// </summary>
        void OK_Button_Click(object sender, EventArgs e)
        {
            if (SaveAll(closing: false, showValidationDialog: true))
            {
                ShowFieldMappingWarning();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Saves with validation like OK but leaves the dialog open; the mapping warning appears
        /// only after a successful save.
        /// </summary>
        void Apply_Button_Click(object sender, EventArgs e)
        {
            if (SaveAll(closing: false, showValidationDialog: true))
                ShowFieldMappingWarning();
        }
    }
}
