/*
 * Drives the upload form's buttons and its field grid. It sets which controls are enabled from the
 * running state, the licence, whether the upload target is valid and the form mode. Property-grid
 * edits are sent to handlers for each property, and edits in the field grid are validated,
 * formatted and limited. Grid rows are bound to UploadFieldRow objects through an IBindingList,
 * and _parentFieldRow sets which group level is shown and which templates and types new custom
 * fields take. Shared flags such as _isLoadingProperties, _loadingFieldData and
 * _ignoreColumnWidthChange stop changes made by code from re-entering the edit logic.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Uploads.UI.WinForms;
internal partial class Upload_Form : PriraTor.Desktop.UI.WinForms.FenveTia, PriraTor.Uploads.IUploadEvents
{
    /// <summary>
    /// Returns true once every Enabled state has been assigned, and false if any assignment threw,
    /// after logging it. Run, Stop and View Log also need _isLicensed, and Run, OK and Apply also
    /// need _isValidUploadTarget. For example, licensed, stopped, not loading, with an invalid
    /// target: Run, OK and Apply are disabled while Cancel, New and the rest stay enabled.
    /// </summary>
    internal bool SetButtonsStatus(bool upload_is_stopped, bool is_loading_upload)
    {
        try
        {
            Run_Button.Enabled = (_isLicensed && upload_is_stopped && _isValidUploadTarget);
            Stop_Button.Enabled = (_isLicensed && !upload_is_stopped);

            ViewLog_Button.Enabled = (_isLicensed && upload_is_stopped);

            // Outside Default mode the upload selector stays disabled even when stopped, so the
            // form stays tied to the upload it opened with.
            UploadType_Label.Enabled = upload_is_stopped && _formMode == UploadFormModes.Default;
            Upload_ComboBox.Enabled = !is_loading_upload && upload_is_stopped && _formMode == UploadFormModes.Default;
            OK_Button.Enabled = !is_loading_upload && upload_is_stopped && _isValidUploadTarget;
            Apply_Button.Enabled = !is_loading_upload && upload_is_stopped && _isValidUploadTarget;
            Cancel_Button.Enabled = !is_loading_upload && upload_is_stopped;
            New_Button.Enabled = upload_is_stopped;
            Copy_Button.Enabled = upload_is_stopped;
            Rename_Button.Enabled = upload_is_stopped;
            Delete_Button.Enabled = upload_is_stopped;

            ReverseFile_Button.Enabled = upload_is_stopped;
            Browse_Button.Enabled = upload_is_stopped;
            FilePath_TextBox.Enabled = upload_is_stopped;

            // RunUploadOnly locks the mapping and configuration controls but leaves the index file
            // and document path controls editable, so a run's inputs can still be chosen.
            ValueFrom_Label.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            DocumentPathSource_ComboBox.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            DocumentBrowse_Button.Enabled = upload_is_stopped;

            DocumentPathStaticValue_TextBox.Enabled = upload_is_stopped;
            Upload_PropertyGrid.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            Field_GridView.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            AutoPopulate_Button.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            RemoveCustomFields_Button.Enabled = upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);
            AddField_Button.Enabled = _allowCustomFields && upload_is_stopped && !(_formMode == UploadFormModes.RunUploadOnly);

            // This method only ever turns RemoveField_Button off; turning it on is left to
            // Field_GridView_RowEnter, which allows it only for user-custom rows.
            if (!upload_is_stopped || _formMode == UploadFormModes.RunUploadOnly)
                RemoveField_Button.Enabled = false;


            return true;
        }
        catch (Exception ex)
        {
            // Do nothing special.
            _logger.LogError("{ex}", ex);
        }
        return false;

    }
    #region IUploadEvents Members

    /// <summary>
    /// DoEvents pumps pending window messages so the new text paints during long work on the UI
    /// thread; it also lets queued input such as a Stop click run inside this call.
    /// </summary>
    public void SetStatus(string status_text)
    {

        Status_ToolStripStatusLabel.Text = status_text;
        Application.DoEvents();

    }


    #endregion
    /// <summary>
    /// Binary files are rejected and the text box is left unchanged; the warning appears only while
    /// the form is visible, so a hidden form ignores the selection silently.
    /// </summary>
    private void SelectIndexFile(String index_file_path)
    {
        if (IsBinaryFile(index_file_path))
        {
            if (Visible)
            {
                MessageBox.Show(string.Format("Input file must be a text file (e.g .txt, .csv, etc) and not a binary file (e.g .tif, .jpg)"), "Invalid Input File Type", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        else
        {
            FilePath_TextBox.Text = index_file_path;
            ViewIndexFile();
        }
    }

    private void Field_GridView_FontChanged(object sender, EventArgs e)
    {
        // Row heights are recomputed from cell contents, skipping headers, so rows fit the new
        // font size.
        Field_GridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders);
    }



    /// <summary>
    /// Raised when the grid can't commit or format a value; setting ThrowException to false stops
    /// the grid's default exception for every column. Max Length errors get a message and all
    /// others are only logged.
    /// </summary>
    private void Field_GridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        if (e.ColumnIndex == _maximumLengthColumn.Index)
        {
            MessageBox.Show(this, "Max Length must be a whole number 0 or greater"
                                                   , "Invalid Length", MessageBoxButtons.OKCancel);
        }
        else
        {
            _logger.LogWarning($"Upload_Form.Field_GridView_DataError - RowIndex:{e.RowIndex} ColumnIndex:{e.ColumnIndex} - {e.Exception?.Message}");
        }
        e.ThrowException = false;
    }
    /// <summary>
    /// FillColumnWidths is skipped until the grid has columns, since a resize can arrive before
    /// they are created.
    /// </summary>
    private void Field_GridView_Resize(object sender, EventArgs e)
    {
        // Part of reworking column widths.
        if (Field_GridView.Columns.Count > 0)
            FillColumnWidths();
    }

    private void Upload_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        this.PropertyBrowsing(property_id, Upload_PropertyGrid.GetCategoryForProperty(property_id), ref current_value, ref cancel_change);
    }

    /// <summary>
    /// While _isLoadingProperties is set, values filled in by code skip the change checks, so
    /// loading saved settings can't be cancelled or rewritten.
    /// </summary>
    private void Upload_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
    {
        if (!_isLoadingProperties)
        {
            this.PropertyChanging(property_id, Upload_PropertyGrid.GetCategoryForProperty(property_id), previous_value, ref new_value, ref cancel_change);
        }
    }

    /// <summary>
    /// Changes made while _isLoadingProperties is set are ignored. Uncategorised IDs starting with
    /// CONNECTION_PREFIX are connection settings; everything else is matched by ID below.
    /// </summary>
    private void Upload_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        if (!_isLoadingProperties)
        {
            // Exclude categories - only items we care about are connection/processing and other specific property Ids.
            if (Upload_PropertyGrid.GetCategoryForProperty(property_id) == string.Empty && property_id.StartsWith(CONNECTION_PREFIX))
            {
                // This is a reference comparison: grid edits are copied out only when the current
                // settings object is the local one itself; otherwise this change is not copied
                // into any settings object here.
                if (_currentConnectionSettings == _localConnectionSettings)
                {
                    // If we are already using local settings, most changes on the grid button directly affect them, so extract them out now.
                    PriraTor.Desktop.Integrations.UI.IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Upload_PropertyGrid, _localConnectionSettings, _logger, CONNECTION_PREFIX);
                    // Runs after extraction so that it sees the values just copied into
                    // _localConnectionSettings.
                    RefreshAuthenticationOptions();
                }
            }
            else
            {
                // Property IDs that match no case, including all categorised properties, need no
                // reaction here.
                switch (property_id)
                {
                    case UPLOAD_TO_PROPERTY_ID:
                        OnUploadTargetChanged(new_value);
                        break;
                    case ACTION_TYPE_PROPERTY_ID:
                        OnActionTypeChanged(new_value);
                        break;
                    case CONNECTION_PROFILE_PROPERTY_ID:
                        OnConnectionProfileChanged(new_value);
                        break;
                    case "Source Type":
                        EnableIndexFileGroupBox(new_value);
                        break;
                    case USE_MARKUP_PROPERTY_ID:
                        // Reads the grid item's Checked state instead of parsing new_value.
                        SetMarkupPropertiesEnabled(Upload_PropertyGrid[property_id].Checked);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// FillColumnWidths resizes columns itself, which raises this event again; the flag turns those
    /// nested events into no-ops. The finally clears it even if filling throws, so later user
    /// resizes are still handled.
    /// </summary>
    private void Field_GridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (!_ignoreColumnWidthChange)
        {
            // We are setting column widths manually, so don't accidentally trigger a recursive resize.
            _ignoreColumnWidthChange = true;
            try
            {
                FillColumnWidths(e.Column.Index);

                // Every column's width is copied, so _columnWidths must have at least as many
                // entries as the grid has columns. The array is then stored in the app
                // configuration to persist the layout.
                for (var index = 0; index < Field_GridView.Columns.Count; index++)
                {
                    _columnWidths[index] = Field_GridView.Columns[index].Width;
                }
                _appContext.AppConfig.UploadColumnWidths = _columnWidths;
            }
            finally
            {
                _ignoreColumnWidthChange = false;
            }
        }
    }
    /// <summary>
    /// Skipped while _loadingFieldData is set, so binding data doesn't rerun these updates. A
    /// source change adjusts the value cell, recolours the row and refreshes the mapping; a static
    /// value change only refreshes the mapping; a mandatory change only recolours.
    /// </summary>
    private void Field_GridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (!_loadingFieldData)
        {
            if (e.ColumnIndex == _sourceFieldColumn.Index)
            {
                AdjustFieldValueCell(e.RowIndex);
                ColourGridRow(e.RowIndex);
                UpdateFieldRowInputMapping(Field_GridView.Rows[e.RowIndex]);
            }
            else if (e.ColumnIndex == _staticValueColumn.Index)
            {
                UpdateFieldRowInputMapping(Field_GridView.Rows[e.RowIndex]);
            }
            else if (e.ColumnIndex == _mandatoryColumn.Index)
            {
                ColourGridRow(e.RowIndex);
            }
        }
    }

    /// <summary>
    /// Checks run only when the current cell has uncommitted edits, so leaving an unchanged cell
    /// never prompts. Setting e.Cancel keeps focus in the cell until a valid value is entered.
    /// </summary>
    private void Field_GridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
        if (Field_GridView.IsCurrentCellDirty)
        {
            if (e.ColumnIndex == _targetFieldColumn.Index)
            {
                // Names are trimmed first, so "   " counts as blank and "Name " clashes with an
                // existing "Name".
                if (string.IsNullOrEmpty(e.FormattedValue?.ToString()?.Trim()))
                {
                    MessageBox.Show(
                        "Destination Custom Field Name can not be blank",
                        "Enter a name for the Custom Field");
                    e.Cancel = true;
                }
                else if (Array.IndexOf(OtherFieldNames(e.RowIndex), e.FormattedValue.ToString().Trim()) != -1)
                {
                    MessageBox.Show(
                        "Destination Custom Field Name '" + e.FormattedValue.ToString().Trim() + "' is already in use.",
                        "Enter a unique name for the Custom Field");
                    e.Cancel = true;
                }
            }
            else if (e.ColumnIndex == _maximumLengthColumn.Index)
            {
                // uint.TryParse rejects "", "-1" and "3.5" but accepts "0", which matches the
                // message's "0 or greater".
                if (!uint.TryParse(e.FormattedValue?.ToString(), out var result))
                {
                    MessageBox.Show(this, "Max Length must be a whole number 0 or greater"
                                                           , "Invalid Length", MessageBoxButtons.OK);
                    e.Cancel = true;
                }
            }
        }
    }

    private void Field_GridView_RowEnter(object sender, DataGridViewCellEventArgs e)
    {
        UploadFieldRow field_row = Field_GridView.Rows[e.RowIndex].DataBoundItem as UploadFieldRow;
        // Entering a row that is not bound to an UploadFieldRow, or a row not created by the user,
        // disables removal.
        RemoveField_Button.Enabled = ((field_row != null) && field_row.UserCustom);
    }

    private void Field_GridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
        // Walks the added range: rows e.RowIndex through e.RowIndex + e.RowCount - 1. For example,
        // RowIndex 5 with RowCount 3 covers rows 5, 6 and 7.
        for (int index = 0, row_index = e.RowIndex; index < e.RowCount; index++, row_index++)
        {
            var field_row = Field_GridView.Rows[row_index].DataBoundItem as UploadFieldRow;

            // Triggers a refresh of combo-boxes.
            UpdateFieldRowInputMapping(Field_GridView.Rows[row_index]);

            // Group rows have no type or length of their own, so those cells become cleared,
            // read-only text cells, and the view column gets a button cell for opening the group.
            if (field_row.ObjectType == Configuration.Models.UploadFieldObjectTypes.@group)
            {
                // Hack attack... edit controls won't behave otherwise...
                Field_GridView.ReplaceCell(_viewGroupColumn.Index, row_index, new DataGridViewButtonCell());
                Field_GridView.ReplaceCell(_fieldTypeColumn.Index, row_index, new DataGridViewTextBoxCell());
                Field_GridView.ReplaceCell(_maximumLengthColumn.Index, row_index, new DataGridViewTextBoxCell());

                Field_GridView[_fieldTypeColumn.Index, row_index].Value = null;
                Field_GridView[_fieldTypeColumn.Index, row_index].ReadOnly = true;

                Field_GridView[_maximumLengthColumn.Index, row_index].Value = null;
                Field_GridView[_maximumLengthColumn.Index, row_index].ReadOnly = true;
            }
        }
    }

    private void Field_GridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        // Row index -1 is the header row, which has no bound item. Only the displayed text
        // changes; the bound values stay as they are.
        if (e.RowIndex >= 0)
        {
            if ((Field_GridView.Rows[e.RowIndex].DataBoundItem as UploadFieldRow).ObjectType == Configuration.Models.UploadFieldObjectTypes.@group)
            {
                if (e.ColumnIndex == _viewGroupColumn.Index)
                {
                    e.Value = "View";
                    e.FormattingApplied = true;
                }
                else if (e.ColumnIndex == _fieldTypeColumn.Index || e.ColumnIndex == _maximumLengthColumn.Index)
                {
                    e.Value = string.Empty;
                    e.FormattingApplied = true;
                }
            }
        }
    }

    /// <summary>
    /// Only cells that really are button cells react, meaning rows whose cell was replaced in
    /// RowsAdded. Clicking makes that group the current parent, which AddCustomField then also uses
    /// for templates and available types, and rebuilds the view.
    /// </summary>
    private void Field_GridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex >= 0)
        {
            // Unfortunately, button columns don't support the DataGridViewColumn.UseColumCellTextForButtonValue correctly for child objects.
            if (e.ColumnIndex == _viewGroupColumn.Index && Field_GridView[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                _parentFieldRow = Field_GridView.Rows[e.RowIndex].DataBoundItem as UploadFieldRow;
                RefreshFieldView();
            }
        }
    }

    private void Field_GridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
        // Any exception is logged and the edit goes ahead, since e.Cancel is left unset.
        try
        {
            DataGridViewRow current_row = Field_GridView.Rows[e.RowIndex];
            UploadFieldRow upload_field_row = current_row.DataBoundItem as UploadFieldRow;

            if (e.ColumnIndex == _sourceFieldColumn.Index)
            {
                // Entering the source cell resets its colours to the default style, so the row's
                // colouring does not carry into the editor.
                current_row.Cells[_sourceFieldColumn.Index].Style.BackColor = DEFAULT_CELL_STYLE.BackColour;
                current_row.Cells[_sourceFieldColumn.Index].Style.ForeColor = DEFAULT_CELL_STYLE.ForeColour;
            }
            else if (e.ColumnIndex == _staticValueColumn.Index)
            {
                // The source row that SourceField points to decides, through its ValueType,
                // whether the static value cell can be edited and how.
                UploadFieldSources field_source = _sourceFieldRows[upload_field_row.SourceField].ValueType;
                switch (field_source)
                {
                    case UploadFieldSources.Static:
                        // Static values keep their styling; when the cell is a browse cell,
                        // BrowseValue is attached to its browse action.
                        if (current_row.Cells[_staticValueColumn.Index] is DataGridViewBrowseCell)
                        {
                            (current_row.Cells[_staticValueColumn.Index] as DataGridViewBrowseCell).BrowseHandler += BrowseValue;
                        }
                        break;
                    case UploadFieldSources.InputSource:
                    case UploadFieldSources.CurrentDateTime:
                    case UploadFieldSources.Count:
                        // Reset the color, as we can edit this now.
                        current_row.Cells[_staticValueColumn.Index].Style.BackColor = DEFAULT_CELL_STYLE.BackColour;
                        current_row.Cells[_staticValueColumn.Index].Style.ForeColor = DEFAULT_CELL_STYLE.ForeColour;
                        break;
                    default:
                        // The field editing shouldn't be allowed, don't even attempt to edit it.
                        e.Cancel = true;
                        break;
                }
            }
            else if (e.ColumnIndex == _targetFieldColumn.Index)
            {
                // Only user-created rows can be renamed.
                if (!upload_field_row.UserCustom)
                {
                    // Cannot edit this row at all, as it's predetermined by the configuration.
                    e.Cancel = true;
                }
            }
            else if (e.ColumnIndex == _fieldTypeColumn.Index)
            {
                // Rows with their own non-empty AvailableTypes list get that list as combo items;
                // a null or empty list falls back to the column's shared list.
                if (upload_field_row.AvailableTypes?.Any() ?? false)
                {
                    // It's got a selection of types
                    ((DataGridViewComboBoxCell)current_row.Cells[_fieldTypeColumn.Index]).DataSource = upload_field_row.AvailableTypes;
                }
                else
                {
                    // Set all columns back to the generic list of types.
                    ((DataGridViewComboBoxCell)current_row.Cells[_fieldTypeColumn.Index]).DataSource = _fieldTypeColumn.DataSource;
                }
            }
            else if (e.ColumnIndex == _mandatoryColumn.Index && upload_field_row.SystemMandatory)
            {
                // We can't uncheck a box if it's mandatory.
                e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            // Do nothing special.
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// These sizes are set on Load, before the form is first laid out and shown.
    /// </summary>
    private void Upload_Form_Load(object sender, EventArgs e)
    {
        // .. restore the min size of the panels, before everything gets loaded/resized.
        Vertical_SplitContainer.Panel2MinSize = 400;
        Horizontal_SplitContainer.Panel2MinSize = 200;
        Horizontal_SplitContainer.SplitterWidth = 12;
        Vertical_SplitContainer.SplitterWidth = 12;

    }

    /// <summary>
    /// Colouring waits until Shown, once rows exist, and then SetUploads runs.
    /// </summary>
    private void Upload_Form_Shown(object sender, EventArgs e)
    {
        Text = Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - Upload Form";
        if (MaximiseOnShow)
        {
            WindowState = FormWindowState.Maximized;
        }
        // Will initially outline any custom fields
        for (int i = 0; i < Field_GridView.Rows.Count; i++)
            ColourGridRow(i);

        SetUploads();
    }
    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        // Closes without saving anything.
        Close();
    }
    /// <summary>
    /// After a successful save with a valid target, the fields are reloaded from the saved current
    /// upload and bound again, so the open form reflects what was stored.
    /// </summary>
    private void Apply_Button_Click(object sender, EventArgs e)
    {
        if (SaveSettings())
        {
            if (_isValidUploadTarget)
            {
                UploadConfiguration upload = Core.Settings.SettingsUtil.CurrentUpload(_appContext);
                var upload_fields = LoadUploadFieldSet(upload, true);
                SetUploadFields(upload_fields);
            }
        }
    }

    /// <summary>
    /// The form closes only when the save succeeds; otherwise it stays open with the user's edits.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        if (SaveSettings())
        {
            Close();
        }

    }
    private void New_Button_Click(object sender, EventArgs e)
    {
        // New passes false to CreateUpload, while Copy passes true.
        CreateUpload(false);
    }
    /// <summary>
    /// The dialog starts in the folder of the current path, or in _fallBackBrowsePath when the box
    /// is empty. Text and XML sources get matching filters; any other file type leaves the filter
    /// unset. FilterIndex is 1-based, so 1 picks the first entry.
    /// </summary>
    private void Browse_Button_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog ofd = new OpenFileDialog())
        {
            if (FilePath_TextBox.Text.Length > 0)
            {
                ofd.InitialDirectory = Path.GetDirectoryName(FilePath_TextBox.Text);
            }
            else
            {
                ofd.InitialDirectory = _fallBackBrowsePath;
            }
            switch (_currentInputSource.FileType)
            {
                case UploadSourceFileTypes.Text:
                    ofd.Filter = "Common files (*.txt;*.csv)|*.txt;*.csv|Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv|All files (*.*)|*.*";
                    break;
                case UploadSourceFileTypes.XML:
                    ofd.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                    break;
            }
            ofd.FilterIndex = 1;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so browsing doesn't affect relative paths.
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                SelectIndexFile(ofd.FileName);
            }
        }
    }

    /// <summary>
    /// The handler returns to the message loop while RunCurrentUpload runs.
    /// </summary>
    private async void Run_Button_Click(object sender, EventArgs e)
    {
        await RunCurrentUpload();
    }

    private void Stop_Button_Click(object sender, EventArgs e)
    {
        // This only sets the flag; it neither waits for nor cancels the running upload itself.
        _haltUpload = true;
    }

    private void Copy_Button_Click(object sender, EventArgs e)
    {
        CreateUpload(true);
    }

    private void Delete_Button_Click(object sender, EventArgs e)
    {
        DeleteCurrentUpload();
    }

    private void Rename_Button_Click(object sender, EventArgs e)
    {
        RenameUpload();
    }

    /// <summary>
    /// Rebuilds the input source from the current index-parameter property values and flips only
    /// ReadBackwards (false, then true, then false on each click). Grid values that are not yet
    /// saved therefore also take effect in the preview.
    /// </summary>
    private void ReverseFile_Button_Click(object sender, EventArgs e)
    {
        _currentInputSource = new InputSourceParams(
            SourceHeaderRow: GetPropertyValue("Column names from", INDEX_PARAMS_SECTION),
            FileType: IndexFileTypeFromName(GetPropertyValue(INDEX_FILE_TYPE_PROPERTY_ID, INDEX_PARAMS_SECTION)),
            IndexFileNumber: ToInt32(GetPropertyValue("Index File Number", INDEX_PARAMS_SECTION), 0),
            FieldDelimiters: GetPropertyValue("Field Delimiter", INDEX_PARAMS_SECTION),
            FieldCountOverride: ToInt32(GetPropertyValue("Field Count Override", INDEX_PARAMS_SECTION), 0),
            RecordDelimiters: GetPropertyValue(XML_RECORD_MAPPING_PROPERTY_ID, INDEX_PARAMS_SECTION),
            ReadBackwards: !_currentInputSource.ReadBackwards);
        ViewIndexFile();
    }

    /// <summary>
    /// Uses the same start-folder rules as Browse, but for the document path; the chosen file is
    /// only written into the text box.
    /// </summary>
    private void DocumentBrowse_Button_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog ofd = new OpenFileDialog())
        {
            if (DocumentPathStaticValue_TextBox.Text.Length > 0)
            {
                ofd.InitialDirectory = Path.GetDirectoryName(DocumentPathStaticValue_TextBox.Text);
            }
            else
            {
                ofd.InitialDirectory = _fallBackBrowsePath;
            }
            ofd.Filter = "Image Files(*.TIF;*.PDF;*.BMP;*.JPG;*.GIF)|*.TIF;*.PDF;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                DocumentPathStaticValue_TextBox.Text = ofd.FileName;
            }
        }
    }
    private void AddField_Button_Click(object sender, EventArgs e)
    {
        AddCustomField();
    }
    /// <summary>
    /// Index 0 of the template combo means no template. A named template is looked up
    /// case-insensitively among the parent row's templates; First throws when none matches, which
    /// is caught and logged below, so no field is added.
    /// </summary>
    private void AddCustomField()
    {
        try
        {
            UploadFieldInternal upload_field;

            if (FieldTemplates_ComboBox.SelectedIndex > 0)
            {
                var template_name = FieldTemplates_ComboBox.Text;

                // Create one based on a template.
                var base_upload_field = _parentFieldRow.Templates.First(t => string.Equals(t.FieldName, template_name, StringComparison.CurrentCultureIgnoreCase));
                _logger.LogInformation($"Adding custom field using template '{template_name}'");

                // Clone the upload field.
                upload_field = base_upload_field.DeepClone();

                // Name it uniquely (in case previously used).
                upload_field.FieldName = NextCustomName(base_upload_field.FieldName);
                upload_field.TemplateName = base_upload_field.FieldName;
                
                upload_field.UserCustom = true;
            }
            else
            {
                // Create a new, default custom field.
                upload_field = new UploadFieldInternal();
                // Create a unique name.
                upload_field.FieldName = NextCustomName("Custom Field");
                upload_field.ObjectType = UploadFieldObjectTypes.alphanumeric;
                upload_field.SourceField = 0;
                upload_field.StaticValue = string.Empty;
                upload_field.SystemMandatory = false;
                upload_field.UserMandatory = false;
                upload_field.SystemMaxLength = 0;
                upload_field.UserMaxLength = 0;
                upload_field.UserCustom = true;

                // ToArray gives the new field its own array instead of the parent's collection,
                // and the first available type, or empty, becomes the selected type.
                upload_field.AvailableTypes = _parentFieldRow.AvailableTypes?.ToArray();
                upload_field.SelectedType = _parentFieldRow.AvailableTypes?.FirstOrDefault() ?? string.Empty;
                upload_field.StaticLookup = false;
            }


            UploadFieldRow field_row = UploadFieldRowConverter.ConvertUploadFieldToUploadFieldRow(upload_field, _logger);

            // Adding to the bound list raises the grid's RowsAdded, which sets up the new row; Add
            // returns -1 on failure, and then the selection and scrolling steps are skipped.
            var new_index = (Field_GridView.DataSource as IBindingList).Add(field_row);
            if (new_index > -1)
            {
                // Ensure we can see it.
                ScrollGridSoRowVisible(Field_GridView, new_index);
                // Clear whatever's currently selected.
                Field_GridView.ClearSelection();
                // Set it's color to reflect what it is now.
                ColourGridRow(new_index);
                // Select the source field on the last added row (for the user to buzz around with).
                Field_GridView.Rows[new_index].Cells[_sourceFieldColumn.Index].Selected = true;
            }

            // Need to show the breadcrumbs if it's more than just the default upload.
            UpdateFieldBreadcrumbsVisibility();
        }
        catch (Exception ex)
        {
            // Do nothing special.
            _logger.LogError("{ex}", ex);
        }
    }

    private void RemoveField_Button_Click(object sender, EventArgs e)
    {
        // Removes the current row only when it was created by the user; other rows are left in
        // place.
        UploadFieldRow field_row = Field_GridView.CurrentRow.DataBoundItem as UploadFieldRow;
        if (field_row.UserCustom)
        {
            // Remove it.
            (Field_GridView.DataSource as IBindingList).Remove(field_row);

            // Need to adjust the visibility of the breadcrumbs.
            UpdateFieldBreadcrumbsVisibility();
        }
    }

    private async void AutoPopulate_Button_Click(object sender, EventArgs e)
    {
        await PopulateCustomFields();
    }
    private void RemoveCustomFields_Button_Click(object sender, EventArgs e)
    {
        RemoveCustomFields();
    }

    private void ViewLog_Button_Click(object sender, EventArgs e)
    {
        ShowLog();
    }

    private void Explorer_Button_Click(object sender, EventArgs e)
    {
        // Opens Explorer through LaunchExplorer using the form's logger.
        new IO.Windows.LaunchExplorer(_logger).Open();
    }
    private void Upload_ComboBox_TextChanged(object sender, EventArgs e)
    {
        // The tooltip repeats the current upload name so that long names can be read in full.
        Upload_Form_Tooltip.SetToolTip(Upload_ComboBox, Upload_ComboBox.Text + "\n\nChoose an existing upload from this list");
    }
}
