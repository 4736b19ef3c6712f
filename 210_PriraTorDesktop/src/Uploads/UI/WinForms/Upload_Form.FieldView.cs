/*
 * Drives the field-mapping side of the upload form: a grid of target fields, each fed by a chosen
 * value source (ignored, static value, CSV column, XML filter, authority or user), plus breadcrumb
 * navigation through nested field sets and a preview of the index file. SetUploadFields turns a
 * field tree from the upload integration into rows under _rootFieldRow. RefreshFieldView then
 * binds the grid to the child rows of _parentFieldRow, the level currently shown. Edits made
 * through the grid land in those row objects. ConvertUploadFieldsToSettings later walks the same
 * tree back into UploadFieldConfiguration objects and validates them. Both the grid's source-field
 * cells and field_row.SourceField are indexes into the shared _sourceFieldRows list.
 */
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Exceptions;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Extensions;
using PriraTor.Core.Settings.Validation;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Documents.UI.WinForms;
using PriraTor.Integrations;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System.Text.Json;
using Control = System.Windows.Forms.Control;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    internal partial class Upload_Form : FenveTia, IUploadEvents
    {
        private void Field_GridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The grid is cast to its DataGridView base to reach Rows. The bound UploadFieldRow is
            // fetched here but not used by the branches below.
            var row = ((DataGridView)Field_GridView).Rows[e.RowIndex];
            var source_item = row.DataBoundItem as UploadFieldRow;

            // test static value cell
            if (e.ColumnIndex == _staticValueColumn!.Index)
            {
                // The source-field cell holds an integer that indexes _sourceFieldRows, so the
                // row's value source is looked up from that list rather than read from the cell.
                int row_source_field = (int)row.Cells[_sourceFieldColumn!.Index].Value;
                var value_source = _sourceFieldRows[row_source_field].ValueType;
                if (value_source == UploadFieldSources.StaticValue)
                {
                    // Removing a handler with -= does nothing if BrowseValue was never attached,
                    // so this is harmless for a browse cell that had no subscription.
                    if (row.Cells[e.ColumnIndex] is DataGridViewBrowseCell browse_cell)
                    {
                        browse_cell.BrowseHandler -= BrowseValue;
                    }

                    return;
                }

                // Only these three sources keep an expression in the value cell, so only they
                // trigger a recolour here. Ignored and CSV sources leave the row as it is.
                if (value_source == UploadFieldSources.XmlFilter ||
                    value_source == UploadFieldSources.Authority ||
                    value_source == UploadFieldSources.User)
                {
                    ColourGridRow(e.RowIndex);
                }

                return;
            }

            // comboBox changed?
            if (e.ColumnIndex == _fieldTypeColumn!.Index)
            {
                ((DataGridViewComboBoxCell)row.Cells[e.ColumnIndex]).DataSource = _fieldTypeColumn.DataSource;
            }
        }

        private void Vertical_SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Vertical splitter distances are reported under index 1 and horizontal ones under
            // index 0. The two handlers must keep using different indexes so the two saved
            // distances do not overwrite each other.
            SplitterDistanceChanged(1, Vertical_SplitContainer.SplitterDistance);
        }

        private void Horizontal_SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SplitterDistanceChanged(0, Horizontal_SplitContainer.SplitterDistance);
        }

        private void DocumentPathSource_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When nothing is selected, or the item is not a SourceFieldRow, the source falls back
            // to Ignored, which takes the first branch below.
            var selected_item = DocumentPathSource_ComboBox.SelectedItem as SourceFieldRow;

            var value_source = selected_item?.ValueType ?? UploadFieldSources.Ignored;


            switch (value_source)
            {
                case UploadFieldSources.Ignored:
                // A CSV column supplies the document path itself, so any typed static text is
                // discarded just as it is for Ignored.
                case UploadFieldSources.CsvField:
                    // handle colour change
                    DocumentPathStaticValue_TextBox.BackColor = IGNORED_CELL_STYLE.BackColour;

                    // remove any static value
                    DocumentPathStaticValue_TextBox.Text = string.Empty;

                    // hide browse
                    DocumentBrowse_Button.Visible = false;

                    break;

                // The typed text is kept here because it is the value that will be used, and the
                // browse button is offered to help fill it in.
                case UploadFieldSources.StaticValue:
                    // handle colour change
                    DocumentPathStaticValue_TextBox.BackColor = DEFAULT_CELL_STYLE.BackColour;

                    // show browse
                    DocumentBrowse_Button.Visible = true;

                    break;

                case UploadFieldSources.XmlFilter:
                case UploadFieldSources.Authority:
                case UploadFieldSources.User:
                    // handle colour change
                    DocumentPathStaticValue_TextBox.BackColor = DEFAULT_CELL_STYLE.BackColour;

                    DocumentBrowse_Button.Visible = false;

                    break;

            }

            // Runs after every branch, so the stored document path mapping always follows the
            // source and text shown after each selection change.
            UpdateDocumentPathInputMapping();

        }
        private async void Upload_ComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // This handler is async void because event handlers must return void. It awaits the
            // change using the combo box's visible text.
            await UploadChanged(Upload_ComboBox.Text);
        }

        private void FilePath_TextBox_Validated(object sender, EventArgs e)
        {
            // Re-reads and previews the index file only once the path text box passes validation,
            // not on every keystroke.
            ViewIndexFile();
        }

        private void DocumentPathStaticValue_TextBox_Validated(object sender, EventArgs e)
        {
            UpdateDocumentPathInputMapping();
        }

        private void EditNotes_Button_Click(object sender, EventArgs e)
        {
            using var edit_dialog = new NotesEditor_Dialog(_appContext!, _logger);
            // Notes are edited through a local copy passed by ref. They are written back onto the
            // current upload's settings object only when the dialog returns OK, so a cancel leaves
            // them untouched.
            var update = SettingsUtil.CurrentUpload(_appContext!);
            string notes = update.Notes;

            if (edit_dialog.ShowNotesEditor(this, update.Name, ref notes) == DialogResult.OK)
            {
                update.Notes = notes;
            }
        }

        private void SortByDefault_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The checked menu item records the chosen sort. SetUploadFields reads it later to
                // re-apply the same sort when fields are reloaded.
                SortByDefault_ToolStripMenuItem.Checked = true;
                SortByTargetField_ToolStripMenuItem.Checked = false;

                // Only the level currently shown (_parentFieldRow) is re-sorted. Nested levels
                // keep their own order until they are displayed and sorted.
                _parentFieldRow.ChildRows.Sort(UploadFieldSortMethods.Default);

                RefreshFieldView();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void SortByTargetField_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SortByTargetField_ToolStripMenuItem.Checked = true;
                SortByDefault_ToolStripMenuItem.Checked = false;

                // Same as the default sort handler, but uses the alphabetical comparison.
                _parentFieldRow.ChildRows.Sort(UploadFieldSortMethods.Alphabetical);

                RefreshFieldView();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        // Note: Any changes to this method should probably be replicated by the clone method: UpdateFieldSourcesForUploads(UploadConfiguration[] uploads_in_profile)
        private int GetInputFieldCountMax(int source_fields_count)
        {
            // Worked example: highest mapped field 2, override "5", source_fields_count 3 and 7
            // CSV values in the root record give Math.Max(2,5)=5, then Math.Max(5,3)=5, then
            // Math.Max(5,7)=7. Text that does not parse, such as "abc", or a negative override
            // such as "-2", counts as 0.
            try
            {
                // get the highest source field number from upload fields (if there are any)
                int field_count_max = HighestSelectedInputField();

                // check override
                if (!int.TryParse(Upload_PropertyGrid["Field Count Override"].Value, out int field_count_override) || field_count_override < 0)
                {
                    // assume 0 override
                    field_count_override = 0;
                }

                // With no source fields and no positive override, the computed maximum is
                // discarded and a fixed 99 is returned. A caught exception also returns 99.
                if (source_fields_count > 0 || field_count_override > 0)
                {
                    // use the greater of whatever we've calculated off the top of our heads or the unmapped field count
                    field_count_max = Math.Max(field_count_max, field_count_override);
                    field_count_max = Math.Max(field_count_max, source_fields_count);

                    if (_rootIndexRecord != null)
                    {
                        // A null CsvValues counts as zero, so a root record without CSV values
                        // cannot lower the maximum.
                        field_count_max = Math.Max(field_count_max, _rootIndexRecord.CsvValues?.Count() ?? 0);
                    }
                }
                else
                {
                    // show a bunch of ignored fields if this isn't a CSV file and no overrides supplied
                    field_count_max = 99;
                }

                return field_count_max;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return 99;
            }
        }

        /// <summary>
        /// Returns 0 when there is no root row or it has no children, and looks only at the root's
        /// direct children, not at nested field sets.
        /// </summary>
        private int HighestSelectedInputField()
        {
            int field_count_max = 0;

            if (_rootFieldRow != null)
            {
                // check all fields and find largest found index field
                foreach (var field in _rootFieldRow.ChildRows)
                {
                    // SourceField is reduced by one before it is compared. A field mapped to
                    // source entry 5 therefore counts as 4, and entries 0 and 1 never raise the
                    // maximum above the starting 0.
                    field_count_max = Math.Max(field_count_max, field.SourceField - 1);
                }
            }

            return field_count_max;
        }

        /// <summary>
        /// Collects the TargetField of every grid row except the one at exclude_row_index. Passing
        /// -1 matches no row, so every name is returned.
        /// </summary>
        private string[] OtherFieldNames(int exclude_row_index)
        {
            List<string> field_names = [];

            for (int i = 0; i < Field_GridView.RowCount; i++)
            {
                if (i != exclude_row_index)
                {
                    var row_field = Field_GridView.Rows[i].DataBoundItem as UploadFieldRow;
                    field_names.Add(row_field!.TargetField);
                }
            }

            return field_names.ToArray();
        }

        private string NextCustomName(string base_field_name)
        {
            //increase count to append onto base name
            int i = 1;
            // All current names are checked, so the result never collides with an existing field
            // on this grid level.
            var other_names = OtherFieldNames(-1);

            string test_name = $"{base_field_name} {i}";

            // Array.IndexOf uses exact, case-sensitive equality. With "Custom 1" and "Custom 2"
            // present, the loop stops at "Custom 3". A name such as "custom 1" does not block
            // "Custom 1".
            while (Array.IndexOf(other_names, test_name) != -1)
            {
                i++;
                test_name = $"{base_field_name} {i}";
            }

            return test_name;
        }

        private void BrowseValue(object? sender, ref string current_value, ref bool cancel_browse)
        {
            try
            {
                // The browse is tied to whichever row is current in the grid, and its TargetField
                // names the field whose static value is being picked.
                var field_row_data = Field_GridView.CurrentRow.DataBoundItem as UploadFieldRow;

                BrowsingStaticField(field_row_data!.TargetField, ref current_value, ref cancel_browse);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void BrowsingStaticField(string field_name, ref string field_value, ref bool cancel_change)
        {
            // When the upload target is not valid, both ref values come back exactly as passed, so
            // the edit goes ahead unchanged and without a browse.
            if (!_isValidUploadTarget)
            {
                return;
            }

            try
            {
                // Builds the source field list from the current input source's column settings.
                // FileNumber is one-based here, hence the minus one, and the root index record is
                // passed alongside.
                var fields = new SourceFields(EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount), _rootIndexRecord);

                var connection_settings = ExtractConnectionSettingsFromGrid();
                var upload_settings = ExtractUploadSettingsFromGrid();
                // The whole field tree is rebuilt from the grid rows so the integration sees
                // current, unsaved edits rather than stored settings.
                var root_field_set = ConvertUploadFieldRowToUploadFieldSet(_rootFieldRow, true);

                // traverse the upload field hierarchy to find the parent that contains the field
                var ancestors_in_row_parent_order = _parentFieldRow.AncestorsAndSelf().Reverse().Skip(1);

                var parent_field_set = root_field_set;
                foreach (var ancestor in ancestors_in_row_parent_order)
                {
                    // iterate over the ancestors (blame KFIS), from the root's children to the current path's parent field
                    parent_field_set = parent_field_set.Fields.FirstOrDefault(field => string.Equals(field.FieldName, ancestor.TargetField, StringComparison.CurrentCultureIgnoreCase));
                    if (parent_field_set == null)
                    {
                        _logger.LogWarning("Could not find ancestor field '" + ancestor.TargetField + "'");
                        cancel_change = true;

                        return;
                    }
                }

                var args = new BrowseStaticFieldArgs()
                {
                    FieldName = field_name,
                    NewValue = field_value,
                    Cancel = cancel_change
                };

                // CancellationToken.None means the browse can only end through the integration
                // itself. Nothing on this form can abort it.
                var browse_task = _uploadActionProvider.BrowsingStaticFieldAsync(CreateIntegrationContext(), connection_settings, upload_settings, fields, root_field_set, parent_field_set, args, CancellationToken.None);
                // The ref parameters rule out making this method async, so the browse task is
                // waited on synchronously. Only after it completes can args carry the chosen value
                // and cancel flag back to the caller. The browse shows its windows on this UI
                // thread, so the wait pumps messages: continuations posted back here can run.
                while (!browse_task.IsCompleted)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // Once the task is complete, GetResult rethrows any exception from the browse
                // directly rather than wrapped. The catch below logs it, and field_value and
                // cancel_change then keep their incoming values.
                browse_task.GetAwaiter().GetResult();

                field_value = args.NewValue;
                cancel_change = args.Cancel;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        public bool SetUploadFields(UploadFieldInternal root_field_set)
        {
            // The wait cursor is shown for the whole load and restored when the using block ends,
            // including when it ends through the early returns in the try.
            using (_ = new ShowWaitCursor(this, _logger))
            {
                _logger.LogInformation("Setting Upload Fields");

                if (root_field_set.Fields.Count == 0)
                {
                    // The remove button is only disabled here for an empty tree. Nothing in this
                    // method enables it again when fields exist.
                    RemoveField_Button.Enabled = false;
                }

                _ignoreColumnWidthChange = true;
                // These two flags stay true while the grid is rebuilt, and the finally block
                // always clears them, even after an exception.
                _loadingFieldData = true;

                try
                {
                    SuspendDrawing(Field_GridView);

                    ((DataGridView)Field_GridView).DataSource = null;

                    _logger.LogDebug("Adding field rows");

                    _rootFieldRow = UploadFieldRowConverter.ConvertUploadFieldToUploadFieldRow(root_field_set, _logger);

                    // apply sort method of current menu if possible
                    if (SortByDefault_ToolStripMenuItem.Checked)
                    {
                        // The sort that matches the checked menu item is re-applied. If neither
                        // item is checked, the order from the converter is kept.
                        _rootFieldRow.ChildRows.Sort(UploadFieldSortMethods.Default);
                    }
                    else if (SortByTargetField_ToolStripMenuItem.Checked)
                    {
                        _rootFieldRow.ChildRows.Sort(UploadFieldSortMethods.Alphabetical);
                    }

                    // Loading always returns navigation to the top level, discarding whatever
                    // nested level was open before.
                    _parentFieldRow = _rootFieldRow;

                    RefreshFieldView();

                    ApplySavedColumnWidths();
                    // Saved widths are applied first, then FillColumnWidths(-1) adjusts the
                    // columns against those widths.
                    FillColumnWidths(-1);

                    // The finally block still runs after this return, so drawing resumes and both
                    // flags are reset before the caller sees true.
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    return false;
                }
                finally
                {
                    ResumeDrawing(Field_GridView);
                    _ignoreColumnWidthChange = false;
                    _loadingFieldData = false;
                }
            }
        }

        private void RefreshFieldView()
        {
            // The source-field combo column is bound to the shared _sourceFieldRows list. Its
            // positions are the integer values stored in each row's SourceField.
            _sourceFieldColumn!.DataSource = _sourceFieldRows;

            // Both bindings are cleared before rebinding, and the breadcrumbs and custom-field
            // flag are reset. If _parentFieldRow is null, the grid is simply left empty.
            _fieldTypeColumn!.DataSource = null!;
            ((DataGridView)Field_GridView).DataSource = null!;

            FieldNavigation_BreadcrumbsControl.Items = Array.Empty<object>();

            _allowCustomFields = false;

            UpdateFieldBreadcrumbsVisibility();

            if (_parentFieldRow != null)
            {
                if (_parentFieldRow.ChildRows == null)
                {
                    // A missing child list is replaced with an empty collection, so the
                    // BindingList below and later sorts always have a list to work on.
                    _parentFieldRow.ChildRows = new UploadFieldRowCollection(_logger);
                }

                SetIndexRecordForCurrentFieldView();

                // The type list is bound before the grid, so the combo cells have items to match
                // their values against when the rows arrive. A null AvailableTypes gives an empty
                // list.
                _fieldTypeColumn!.DataSource = (_parentFieldRow.AvailableTypes ?? Array.Empty<string>()).ToList();
                ((DataGridView)Field_GridView).DataSource = new BindingList<UploadFieldRow>(_parentFieldRow.ChildRows);

                _allowCustomFields = _parentFieldRow.AllowArbitraryFieldNameEntry;

                AddField_Button.Enabled = _parentFieldRow.AllowArbitraryFieldNameEntry;

                RefreshFieldTemplatesComboBox();

                FieldNavigation_BreadcrumbsControl.DisplayMember = "TargetField";
                // The breadcrumbs show the path from the root down to the current level, each item
                // labelled by its TargetField.
                FieldNavigation_BreadcrumbsControl.Items = _parentFieldRow.AncestorsAndSelf().Reverse();

                for (int i = 0; i < Field_GridView.Rows.Count; i++)
                {
                    AdjustFieldValueCell(i);

                    // Every row's value cell is adjusted, but colouring is skipped while the form
                    // is hidden.
                    if (Visible)
                    {
                        ColourGridRow(i);
                    }
                }
            }
        }

        // show breadcrumb navigation only if there are object sets in the current node
        private void UpdateFieldBreadcrumbsVisibility()
        {
            bool show_field_breadcrumb_navigation = false;
            if (_rootFieldRow != null)
            {
                // Only the root's direct children are checked for object sets, and the breadcrumbs
                // stay hidden while an upload is running.
                if (_rootFieldRow.ChildRows != null && !_uploadIsRunning)
                {
                    show_field_breadcrumb_navigation = _rootFieldRow.ChildRows.Any(field => field.ObjectType == UploadFieldObjectTypes.ObjectSet);
                }
            }

            // Visible is written only when it differs from the wanted state, so repeated refreshes
            // do not reassign it.
            if ((FieldNavigation_BreadcrumbsControl as Control).Visible != show_field_breadcrumb_navigation)
            {
                (FieldNavigation_BreadcrumbsControl as Control).Visible = show_field_breadcrumb_navigation;
            }
        }

        private void RefreshFieldTemplatesComboBox()
        {
            FieldTemplates_ComboBox.Items.Clear();

            // add the placeholder (always first item)
            FieldTemplates_ComboBox.Items.Add("(none)");
            // Index 0 is always "(none)", so the box never starts with a template selected.
            FieldTemplates_ComboBox.SelectedIndex = 0;

            // load any templates for the current group
            if (_parentFieldRow != null)
            {
                // Templates are listed only on levels that allow free field names.
                if (_parentFieldRow.Templates != null && _parentFieldRow.AllowArbitraryFieldNameEntry)
                {
                    FieldTemplates_ComboBox.Items.AddRange(_parentFieldRow.Templates.Select(template => template.FieldName).ToArray());
                }
            }

            // A count above 1 means at least one real template besides "(none)", so the label and
            // box are hidden on levels that have none.
            FieldTemplates_Label.Visible = FieldTemplates_ComboBox.Items.Count > 1;
            FieldTemplates_ComboBox.Visible = FieldTemplates_ComboBox.Items.Count > 1;
        }

        private bool IsBinaryFile(string file_path)
        {
            try
            {
                if (File.Exists(file_path))
                {
                    // The whole file is read as text. Any NUL character marks it as binary.
                    using var index_reader = new StreamReader(file_path);

                    return index_reader.ReadToEnd().IndexOf('\0') > -1;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // A missing file or a read error both count as not binary.
            return false;
        }

        private void ViewIndexFile()
        {
            try
            {
                ((TextBoxBase)FileContents_TextBox).Clear();

                // A null reader or one with no records takes the else branch, which disables
                // reversing and clears the current record.
                var index_record_reader = OpenIndexFileReadOnly(FilePath_TextBox.Text, _currentInputSource);
                if (index_record_reader != null && index_record_reader.HasRecords)
                {
                    ReverseFile_Button.Enabled = true;

                    // CSV records are separated by a blank line and a marker line, while XML and
                    // any other type use a single line break.
                    string next_row = _currentInputSource.FileType switch
                    {
                        UploadSourceFileTypes.CSV => "\r\n\r\n**** Next Record *****\r\n",
                        UploadSourceFileTypes.XML => "\r\n",
                        _ => "\r\n",
                    };

                    List<string> file_contents = [];
                    while (index_record_reader.HasRecords)
                    {
                        string record_description = index_record_reader.CurrentRecord!.Description ?? string.Empty;
                        // Trailing CR and LF are trimmed so the separator alone decides the
                        // spacing between records.
                        file_contents.Add(record_description.TrimEnd(['\r', '\n']));

                        index_record_reader.ReadNextRecord();
                    }

                    FileContents_TextBox.Text = string.Join(next_row, file_contents);

                    ((TextBoxBase)FileContents_TextBox).SelectionStart = 0;
                    ((TextBoxBase)FileContents_TextBox).SelectionLength = 0;
                    ((TextBoxBase)FileContents_TextBox).ScrollToCaret();

                    // The loop above reads the reader to its end, so the file is opened again
                    // before its CurrentRecord is handed to SetCurrentRecord.
                    index_record_reader.OpenFile();

                    SetCurrentRecord(index_record_reader.CurrentRecord);
                }
                else
                {
                    ReverseFile_Button.Enabled = false;
                    SetCurrentRecord(null);
                }

                UpdateReverseFileIcon();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private bool ConvertUploadFieldsToSettings(UploadFieldRow upload_field_set, bool ancestor_ignored, out UploadFieldConfiguration[] field_settings_out, out string[] field_errors_out)
        {
            // Both out arrays start empty, so callers get empty arrays, never null, on every
            // failure path.
            field_settings_out = [];
            field_errors_out = [];

            bool process_ok = true;

            bool upload_field_set_has_errors = false;

            try
            {
                if (upload_field_set != null)
                {
                    var field_settings = new List<UploadFieldConfiguration>();
                    var field_errors = new List<string>();

                    // Each child row of the given set becomes one configuration. ObjectSet rows
                    // recurse, so the result mirrors the row tree.
                    foreach (var field_row in upload_field_set.ChildRows)
                    {
                        _logger.LogInformation("Field: " + field_row.TargetField + " - Type: " + field_row.Type);

                        var field_setting = new UploadFieldConfiguration();

                        field_setting.FieldName = field_row.TargetField;

                        // system requirements
                        field_setting.ObjectType = field_row.ObjectType;
                        field_setting.TemplateName = field_row.TemplateName ?? string.Empty;

                        // assume type is user-defined (this was causing an issue with Mail Node as the types were removed)
                        field_setting.FieldType = field_row.Type;

                        // get the type pick list index from the grid data
                        var source_item = _sourceFieldRows[field_row.SourceField];

                        // source type and field value are different items now
                        field_setting.ValueSource = source_item.ValueType;
                        var value_source = source_item.ValueType;

                        switch (value_source)
                        {
                            // Only the member that matches the source is filled in. For example, a
                            // CSV row gets only CsvColumnIndex, and its FieldValue is not stored.
                            case UploadFieldSources.Ignored:
                                break;
                            case UploadFieldSources.StaticValue:
                                field_setting.StaticValue = field_row.FieldValue;
                                break;
                            case UploadFieldSources.CsvField:
                                field_setting.CsvColumnIndex = source_item.CsvColumnIndex;
                                break;
                            case UploadFieldSources.XmlFilter:
                            case UploadFieldSources.Authority:
                            case UploadFieldSources.User:
                                field_setting.XmlMapping = field_row.FieldValue;
                                break;
                        }

                        // set the common bits..                     
                        field_setting.MaxLength = field_row.MaximumLength;
                        // A field counts as mandatory if either the user or the system marks it
                        // so.
                        field_setting.Mandatory = field_row.Mandatory || field_row.SystemMandatory;
                        field_setting.CustomField = field_row.UserCustom;

                        // Browse support and the list of types are stored only for user-created
                        // fields.
                        if (field_row.UserCustom)
                        {
                            // must be user-created
                            field_setting.SupportsStaticValueBrowse = field_row.StaticLookup;
                            // set our template types
                            field_setting.FieldTypes = field_row.AvailableTypes.ToList();
                        }

                        // recursion if record set
                        if (field_row.ObjectType == UploadFieldObjectTypes.ObjectSet)
                        {
                            if (field_row.ChildRows != null && field_row.ChildRows.Count > 0)
                            {
                                // don't validate if it's going to be ignored
                                bool skip_validation = ancestor_ignored || value_source == UploadFieldSources.Ignored;
                                if (ConvertUploadFieldsToSettings(field_row, skip_validation, out UploadFieldConfiguration[]? child_field_settings, out string[] child_field_errors))
                                {
                                    // Child settings are attached only when the children convert
                                    // without errors. On failure, their messages are gathered
                                    // instead and Fields is not set here.
                                    field_setting.Fields = child_field_settings?.ToList() ?? [];
                                }
                                else
                                {
                                    upload_field_set_has_errors = true;

                                    field_errors.AddRange(child_field_errors);
                                }
                            }
                        }

                        // we know how to check named fields, but we don't know how to check custom fields

                        // the root of the config which is the upload settings should be able to determine the existence of input fields from the integration configuration
                        string field_error;
                        // After the first error at this level, later siblings are still converted
                        // and added but no longer validated. So at most one validation message
                        // comes from each level, besides those passed up from children.
                        if (!upload_field_set_has_errors && !ValidateFieldSettings(field_setting, ancestor_ignored, out field_error))
                        {
                            upload_field_set_has_errors = true;
                            field_errors.Add(field_error);
                        }

                        // Each row is added even when it fails validation, so the out array always
                        // holds one entry per row. Callers need the return value to know whether
                        // it is valid.
                        field_settings.Add(field_setting);
                    }

                    field_settings_out = field_settings.ToArray();
                    field_errors_out = field_errors.ToArray();
                }
                else
                {
                    _logger.LogError("Unable to convert Upload fields to settings: No fields found");
                    process_ok = false;
                }

                // Worked result: a null set returns false with empty arrays, and any child or
                // sibling error returns false with the gathered messages.
                return process_ok && !upload_field_set_has_errors;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool ValidateDocumentPathMapping(UploadDocumentPathMapping document_path_mapping, out string error_message)
        {
            error_message = string.Empty;

            // CsvField is not listed, so a document path taken from a CSV column always passes.
            switch (document_path_mapping.ValueSource)
            {
                case UploadFieldSources.Ignored:
                    error_message = "'Document Path' cannot have its Source Field set to (ignore) as it is a Mandatory field";
                    return false;

                case UploadFieldSources.StaticValue:
                    if (string.IsNullOrEmpty((string)document_path_mapping.StaticValue))
                    {
                        error_message = "'Document Path' cannot have a blank (static value) as it is a Mandatory field";
                        return false;
                    }
                    break;

                case UploadFieldSources.XmlFilter:
                case UploadFieldSources.Authority:
                case UploadFieldSources.User:
                    if (string.IsNullOrEmpty(document_path_mapping.XmlMapping))
                    {
                        error_message = "'Document Path' cannot have a blank XML mapping as it is a Mandatory field";
                        return false;
                    }
                    break;
            }

            return true;
        }

        private bool ValidateFieldSettings(UploadFieldConfiguration field_settings, bool skip_mandatory_checks, out string error_message)
        {
            error_message = string.Empty;

            // A blank name fails even when mandatory checks are skipped for an ignored branch.
            if (string.IsNullOrWhiteSpace(field_settings.FieldName))
            {
                error_message = "One of the upload fields has no Target Name";
                return false;
            }

            // Non-mandatory fields, and any field under an ignored ancestor, pass once they have a
            // name.
            if (field_settings.Mandatory && !skip_mandatory_checks)
            {
                switch (field_settings.ObjectType)
                {
                    case UploadFieldObjectTypes.Field:
                        // CsvField is not checked, so a mandatory CSV-mapped field always passes.
                        switch (field_settings.ValueSource)
                        {
                            case UploadFieldSources.Ignored:
                                error_message = "'" + field_settings.FieldName + "' cannot have its Source Field set to (ignore) as it is a Mandatory field";
                                return false;

                            case UploadFieldSources.StaticValue:
                                if (string.IsNullOrEmpty(field_settings.StaticValue as string))
                                {
                                    error_message = "'" + field_settings.FieldName + "' cannot have a blank (static value) as it is a Mandatory field";
                                    return false;
                                }
                                break;

                            case UploadFieldSources.XmlFilter:
                            case UploadFieldSources.Authority:
                            case UploadFieldSources.User:
                                if (string.IsNullOrEmpty(field_settings.XmlMapping))
                                {
                                    error_message = "'" + field_settings.FieldName + "' cannot have a blank XML mapping as it is a Mandatory field";
                                    return false;
                                }
                                break;
                        }
                        break;

                    case UploadFieldObjectTypes.ObjectSet:
                        switch (field_settings.ValueSource)
                        {
                            case UploadFieldSources.Ignored:
                                error_message = "'" + field_settings.FieldName + "' cannot have its Source Field set to (ignore) as it is a Mandatory field set";
                                return false;

                            case UploadFieldSources.XmlFilter:
                            case UploadFieldSources.Authority:
                            case UploadFieldSources.User:
                                if (string.IsNullOrEmpty(field_settings.XmlMapping as string))
                                {
                                    error_message = "'" + field_settings.FieldName + "' cannot have a blank XML mapping as it is a Mandatory field set";
                                    return false;
                                }
                                break;
                        }

                        // we know how to check named fields, but we don't know how to check custom fields

                        var child_fields = field_settings.Fields;
                        // All() returns true for an empty list, so a mandatory set with no
                        // children fails just like one whose children are all ignored.
                        if (child_fields == null || child_fields.All(child => child.ValueSource == UploadFieldSources.Ignored))
                        {
                            error_message = "'" + field_settings.FieldName + "' requires one or more child fields to be populated as it is a Mandatory field set";
                            return false;
                        }
                        break;
                }
            }

            return true;
        }

        private UploadFieldInternal LoadUploadFieldSet(UploadConfiguration upload, bool apply_field_settings)
        {
            var connection_settings = ExtractConnectionSettingsFromGrid();
            var upload_settings = ExtractUploadSettingsFromGrid();

            // seed the root, then later obtain the rest of the tree from the upload integration
            var root = new UploadFieldInternal()
            {
                FieldName = "Root",
                ObjectType = UploadFieldObjectTypes.ObjectSet,
                Fields = []
            };

            // get the upload integration to fill the root field set
            var context = CreateIntegrationContext();
            _uploadActionProvider!.LoadUploadFields(context, connection_settings, upload_settings, root);

            // The saved upload fields are applied only when asked, and only then is the upload
            // argument used. Otherwise the integration's defaults are returned as they are.
            if (apply_field_settings)
            {
                // populate the root field set from upload configuration fields
                UploadFieldMapper.ApplySettingsToUploadFieldSet(upload.Fields, root, _logger);
            }

            return root;
        }

        private void RemoveOutputProperties(string id_prefix)
        {
            try
            {
                int prop_index;
                // The loop walks indexes downward, so a deletion cannot shift a property that has
                // not been visited yet.
                for (prop_index = Upload_PropertyGrid.PropertyCount; prop_index > 0; prop_index--)
                {
                    var prop_item = Upload_PropertyGrid[prop_index];

                    // Only top-level properties (empty ParentId) whose Id starts with the prefix
                    // are deleted, and categories are kept.
                    if (string.Equals(prop_item.ParentId, string.Empty, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (prop_item.Id.StartsWith(id_prefix) && !prop_item.IsCategory)
                        {
                            // found
                            Upload_PropertyGrid.DeleteProperty(prop_index);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private bool IsLicensedForUploadType(string integration_id)
        {
            // "ODBC" is matched ignoring case and decided by the licence flag alone. Every other
            // id is checked against the registered upload integrations.
            if (string.Equals(integration_id, "ODBC", StringComparison.CurrentCultureIgnoreCase))
            {
                return _appContext!.License.LicensedForOdbcUpload;
            }

            return _appContext!.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.UploadIntegration);
        }
    }
}
