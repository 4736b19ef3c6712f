/*
 * Runs the selected upload and manages the list of upload configurations: creating, copying,
 * renaming and deleting them. It also previews input values from a loaded index record in the
 * field grid, merges custom fields offered by the integration's upload provider, opens log files
 * and reacts when the upload target changes. Configuration edits follow one order: change
 * `_appContext.AppConfig`, call `SerialiseAndSaveAppSettings`, then call `SetUploads` to rebuild
 * the combo box. The flags `_uploadIsRunning` and `_refreshingSettings` guard against re-entry.
 * `_currentIntegration` and `_uploadActionProvider` are set by `OnUploadTargetChanged` and later
 * read by `PopulateCustomFields`.
 */
using System.ComponentModel;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads.Markup;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Core.Uploads.Reporting;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.IO;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Windows.Properties;
using Microsoft.Extensions.Logging;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using System.Windows.Forms;
using PriraTor.Desktop.Settings.UI;
using UploadProcessor = PriraTor.Core.Uploads.UploadProcessor;

namespace PriraTor.Desktop.Uploads.UI.WinForms;

internal partial class Upload_Form : FenveTia, IUploadEvents
{
    #region Private Members

    #region Upload

    /// <summary>
    /// Runs the upload chosen in `Upload_ComboBox`. Failures are logged, not rethrown, so an
    /// awaiting caller always sees the task finish normally.
    /// </summary>
    private async Task RunCurrentUpload()
    {
        // An await below hands control back to the UI, so a second trigger can arrive mid-run.
        // This flag makes that second call return at once instead of starting a parallel upload.
        if (_uploadIsRunning)
        {
            return;
        }

        try
        {
            _uploadIsRunning = true;
            _haltUpload = false;
            // Called here with false and in the outer finally with true, so whatever this sets is
            // undone however the upload ends.
            SetButtonsStatus(false, false);

            // Runs before `CurrentUpload` is read below, so the configuration captured reflects
            // whatever `SaveSettings` has just written.
            SaveSettings();

            var email_reporter_factory = new EmailErrorReporterFactory(_appContext.AppConfig,
                                                                       _eventNotifier, _logger);

            var markup_writer_factory = new MarkupWriterFactory(_memoryServices, _logger);

            // Kept for the whole run. It feeds the placeholder replacer, and the inner finally
            // compares its Uid against the selection after the upload.
            var current_upload = SettingsUtil.CurrentUpload(_appContext);
            var placeholder_replacer = UploadPlaceholderReplacerFactory.Create(current_upload, _appContext, _logger);

            // The processor receives null event, integration-event and KFI output handlers. Only
            // the email reporter, the markup writer and the per-item progress factory below report
            // anything back.
            var upload_processor = new UploadProcessor(
                new NullUploadEventsHandler(_logger),
                email_reporter_factory,
                markup_writer_factory,
                NullIntegrationEvents.Instance,
                NullKfiOutputDataQuery.Instance,
                _appContext,
                _memoryServices,
                _logger);

            SetStatus("Initialising data...");

            Upload_ToolStripProgressBar.Visible = true;

            try
            {
                var upload_item_progress_factory = new UploadItemProgressFactory(this, _logger);
                var index_files = LegacyFilePaths.ConvertFrom(IndexFilePath).ToArray();

                await upload_processor.RunCurrentUpload(placeholder_replacer, index_files, false,
                                                        new WrappedWindowReference(this), upload_item_progress_factory);

                // Read later by `ShowLog` as the starting folder of its file dialog.
                _uploadLogPath = upload_processor.LastLogFilePath;
            }
            finally
            {
                //
                // Restore the original upload selection if it was changed
                // while the upload was running.
                //

                if (!SettingsUtil.CurrentUpload(_appContext).Meta.Uid.Equals(current_upload.Meta.Uid))
                {
                    // Comparing by Uid rather than name means a renamed but otherwise unchanged
                    // selection is not treated as a change. When the Uid differs, the original
                    // name is made current again, its name references are validated and the form
                    // reloads.
                    _logger.LogInformation("Current upload selection was changed during file upload, restoring original selection: " + current_upload.Name);
                    _appContext.AppConfig.CurrentUploadName = current_upload.Name;
                    ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(_appContext.AppConfig, current_upload, _logger);
                    LoadSettings();
                }
            }
        }
        catch (Exception ex)
        {
            // Catches failures from setup, from the processor and from the restore step alike.
            // Each is only written to the log.
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // `_uploadIsRunning` is cleared last, after the buttons are reset, so the guard stays
            // closed until cleanup has finished.
            SetButtonsStatus(true, false);
            _uploadIsRunning = false;
        }
    }

    #endregion

    #region Settings

    private void DeleteCurrentUpload()
    {
        try
        {
            // The default entry is matched case-insensitively, so any spelling of it is refused.
            // No dialog asks for confirmation in that case.
            if (Upload_ComboBox.Text.Equals(ApplicationConstants.DEFAULT_ITEM, StringComparison.InvariantCultureIgnoreCase))
            {
                MessageBox.Show("You are not allowed to delete the default entry from the list",
                    "Unable to delete Default Upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("Are you sure you want to delete upload type " + Upload_ComboBox.Text + "?", "Delete Upload",
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result != DialogResult.Yes)
            {
                return;
            }

            var current_upload = SettingsUtil.CurrentUpload(_appContext);
            // The entry just above the deleted one becomes selected. Deleting index 0 selects
            // the entry just below it instead.
            var selectedIndex = Upload_ComboBox.SelectedIndex > 0 ? Upload_ComboBox.SelectedIndex - 1 : 1;
            // Example: items [Default, A, B] with B (index 2) selected gives index 1, so A becomes
            // current. With a single item at index 0, index 1 is not less than Count 1, so the
            // name is null and becomes an empty string.
            var new_upload_name = selectedIndex < Upload_ComboBox.Items.Count ? Upload_ComboBox.Items[selectedIndex].ToString() : null;

            // The object removed is whatever `SettingsUtil.CurrentUpload` returns, not a lookup by
            // the combo box text.
            _appContext.AppConfig.Uploads.Remove(current_upload);
            _appContext.AppConfig.CurrentUploadName = new_upload_name ?? string.Empty;

            // Saving happens before the combo box is rebuilt. `SetUploads` then selects the
            // neighbouring name chosen above, if it exists.
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            SetUploads();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Returns true only when there is at least one upload name and the saved current name is among
    /// them; that item is then selected. With no names the combo box is left untouched and false is
    /// returned.
    /// </summary>
    public bool SetUploads()
    {
        var names = _appContext.AppConfig.Uploads.Names;
        var current_upload_name = _appContext.AppConfig.CurrentUploadName;

        if (names.Any())
        {
            Upload_ComboBox.Items.Clear();

            var names_array = names.ToArray();
            Upload_ComboBox.Items.AddRange(names_array);

            // The lookup uses ordinary string equality, so it is case-sensitive. A saved name of
            // "weekly" does not match an item "Weekly", nothing is selected and false is returned.
            if (Upload_ComboBox.Items.Contains(current_upload_name))
            {
                Upload_ComboBox.SelectedIndex = Upload_ComboBox.Items.IndexOf(current_upload_name);
                return true;
            }
            return false;
        }
        return false;
    }

    private void RenameUpload()
    {
        if (Upload_ComboBox.Text.Equals(ApplicationConstants.DEFAULT_ITEM, StringComparison.InvariantCultureIgnoreCase))
        {
            MessageBox.Show(
                "You are not allowed to rename the default entry.",
                "Can't rename default entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        var old_name = Upload_ComboBox.Text;
        // This is the live `Items` collection. It is copied into an array of the same size so the
        // prompt gets a snapshot of names already in use.
        var old_names = Upload_ComboBox.Items;

        var new_value = old_name;
        var existing_names = new string[Upload_ComboBox.Items.Count];
        old_names.CopyTo(existing_names, 0);

        // `new_value` starts as the old name and the prompt writes the accepted name back through
        // `ref`. A false result means the user cancelled or no usable name was given.
        var prompt_result = SettingsItemNameUIUtil.PromptForNewName(
            "Enter a new name for the new Upload",
            "New Upload Name",
            "The Upload name '{0}' is already in use. Please try another name.",
            old_name, ref new_value, existing_names);

        if (prompt_result)
        {
            using (new ShowWaitCursor(this, _logger))
            {
                // The rename goes ahead only when `SaveSettings` reports success, so the current
                // edits are stored under the old name first. The wait cursor is reset when the
                // using block ends.
                if (SaveSettings())
                {
                    RenameCurrentUpload(new_value);
                }
            }
        }
    }

    private void RenameCurrentUpload(string new_name)
    {
        try
        {
            var current_upload = SettingsUtil.CurrentUpload(_appContext);
            // Captured before `UpdateName` changes it. `RenameUploadReferences` needs the old
            // name, together with the Uid, to find the references it rewrites.
            var original_name = current_upload.Name;

            _appContext.AppConfig.Uploads.UpdateName(current_upload, new_name);
            // The current-name setting must follow the new name. Otherwise `SetUploads` would not
            // find it and would leave nothing selected.
            _appContext.AppConfig.CurrentUploadName = new_name;

            ConfigurationReferenceRenamer.RenameUploadReferences(
                _appContext.AppConfig, original_name, new_name, current_upload.Meta.Uid, _logger);

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            SetUploads();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void CreateUpload(bool copy_existing)
    {
        // The text shown to the prompt. For a copy it is the selected upload's name; for a blank
        // upload it is a fixed placeholder.
        string old_name;

        if (copy_existing)
        {
            old_name = Upload_ComboBox.Text;
        }
        else
        {
            old_name = "New Upload Name";
        }

        var new_value = string.Empty;
        var existing_names = new string[Upload_ComboBox.Items.Count];

        Upload_ComboBox.Items.CopyTo(existing_names, 0);

        var prompt_result = SettingsItemNameUIUtil.PromptForNewName(
            "Enter a name for the new Upload",
            "New Upload Name",
            "The Upload name '{0}' is already in use. Please try another name.",
            old_name, ref new_value, existing_names, false);

        if (prompt_result)
        {
            // For a copy the current upload is cloned; otherwise a fresh `UploadConfiguration` is
            // used. `CloneAsNew` gives the result the entered name before it is added and made
            // current.
            var current_upload = copy_existing ? SettingsUtil.CurrentUpload(_appContext) : new UploadConfiguration();
            var new_upload = current_upload.CloneAsNew(new_value);

            _appContext.AppConfig.Uploads.Add(new_upload);
            _appContext.AppConfig.CurrentUploadName = new_upload.Name;

            // Applied after `Add` to the same object, so the reset value is still saved by the
            // serialise call that follows.
            if (!copy_existing)
            {
                new_upload.KfiFileIndex = 0;
            }

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            using (new ShowWaitCursor(this, _logger))
            {
                SetUploads();
            }
        }
    }

    #endregion

    #region Source Fields Grid

    /// <summary>
    /// Called with the record loaded from the index file, or with null to clear the preview column
    /// and the document path preview.
    /// </summary>
    public void SetCurrentRecord(IUploadIndexRecord current_record)
    {
        try
        {
            _rootIndexRecord = current_record;

            // Must run before the row loop, because `UpdateFieldRowInputMapping` reads
            // `_parentIndexRecord`, which this call recomputes from the new root record.
            SetIndexRecordForCurrentFieldView();

            foreach (DataGridViewRow row in Field_GridView.Rows)
            {
                UpdateFieldRowInputMapping(row);
            }

            UpdateDocumentPathInputMapping();

            if (_rootIndexRecord != null)
            {
                _inputMappingColumn.Visible = true;
                DocumentPathInputValue_Label.Visible = true;
                DocumentPathInputValue_TextBox.Visible = true;
            }
            else
            {
                _inputMappingColumn.Visible = false;
                DocumentPathInputValue_Label.Visible = false;
                DocumentPathInputValue_TextBox.Visible = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void UpdateDocumentPathInputMapping()
    {
        try
        {
            var source_data = DocumentPathSource_ComboBox.SelectedItem as SourceFieldRow;
            // When nothing, or something other than a `SourceFieldRow`, is selected, the enum's
            // default value is used with empty inputs.
            var value_type = source_data?.ValueType ?? default(UploadFieldSources);

            var static_value = string.Empty;
            var csv_index = 0;
            var odbc_name = string.Empty;

            // Only one of the three inputs is filled, according to the source type. The XPath
            // kinds pass the text box contents in the argument named `odbc_name`. Any other source
            // type leaves all three at their defaults.
            switch (value_type)
            {
                case UploadFieldSources.DirectValue:
                    static_value = DocumentPathStaticValue_TextBox.Text;
                    break;
                case UploadFieldSources.CsvValue:
                    csv_index = source_data.CsvColumnIndex;
                    break;
                case UploadFieldSources.XPath:
                case UploadFieldSources.XPathLookup:
                case UploadFieldSources.XPathLookupMultiple:
                    odbc_name = DocumentPathStaticValue_TextBox.Text;
                    break;
            }

            if (_rootIndexRecord != null)
            {
                var current_upload = SettingsUtil.CurrentUpload(_appContext);
                var placeholder_replacer = UploadPlaceholderReplacerFactory.Create(current_upload, _appContext, _logger, _rootIndexRecord);
                // The document path is read from the root record, whereas field rows read from
                // `_parentIndexRecord`.
                var input_value = _rootIndexRecord.GetValue(value_type, static_value, csv_index, odbc_name, placeholder_replacer);

                DocumentPathInputValue_TextBox.Text = input_value ?? string.Empty;
            }
            else
            {
                DocumentPathInputValue_TextBox.Text = string.Empty;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Works out which index record the field grid should preview, based on how far the user has
    /// drilled into nested field sets. It falls back to the root record at the top level.
    /// </summary>
    private void SetIndexRecordForCurrentFieldView()
    {
        // Reset first, so with no root record or no parent field row the grid previews the root
        // record directly.
        _parentIndexRecord = _rootIndexRecord;

        if (_rootIndexRecord == null || _parentFieldRow == null)
        {
            return;
        }

        try
        {
            // Example: for a chain Root → Customers → Orders with Orders as parent,
            // `AncestorsAndSelf` yields Orders, Customers, Root. Reversing gives Root, Customers,
            // Orders, and `Skip(1)` drops Root, leaving Customers then Orders.
            var parent_field_ancestors = _parentFieldRow.AncestorsAndSelf().Reverse().Skip(1);

            _parentIndexRecord = _rootIndexRecord;

            foreach (var field_row in parent_field_ancestors)
            {
                var source_field_row = _sourceFieldRows[field_row.SourceField];
                var value_type = source_field_row.ValueType;

                // Only XPath-type ancestors narrow the record. Ancestors of other source types
                // leave the current record as it is.
                if (value_type is UploadFieldSources.XPath or UploadFieldSources.XPathLookup or UploadFieldSources.XPathLookupMultiple)
                {
                    var index_records = _parentIndexRecord.GetXmlRecords(source_field_row.ValueType, field_row.FieldValue);

                    if (index_records != null && index_records.Any())
                    {
                        _logger.LogInformation($"Selecting record 1 of {index_records.Count()} for parent field set");
                        // When several records match, only the first is used for the preview, as
                        // the log line states.
                        _parentIndexRecord = index_records.FirstOrDefault();
                    }
                    else
                    {
                        _logger.LogInformation("No index record found for parent field set");
                        // With no matching record the preview has nothing to show, and field rows
                        // below this level get empty input cells.
                        _parentIndexRecord = null;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void UpdateFieldRowInputMapping(DataGridViewRow row)
    {
        try
        {
            // The row is bound to an `UploadFieldRow`. Its `SourceField` is the key into
            // `_sourceFieldRows`, which supplies the value type and CSV column.
            var field_row = row.DataBoundItem as UploadFieldRow;
            var source_field_row = _sourceFieldRows[field_row.SourceField];

            var value_type = source_field_row.ValueType;
            var static_value = string.Empty;
            var csv_index = 0;
            var odbc_name = string.Empty;

            // Fills the same three inputs as the document path mapping. Here, though, the static
            // and XPath text comes from the row's `FieldValue`.
            switch (source_field_row.ValueType)
            {
                case UploadFieldSources.DirectValue:
                    static_value = field_row.FieldValue;
                    break;
                case UploadFieldSources.CsvValue:
                    csv_index = source_field_row.CsvColumnIndex;
                    break;
                case UploadFieldSources.XPath or UploadFieldSources.XPathLookup or UploadFieldSources.XPathLookupMultiple:
                    odbc_name = field_row.FieldValue;
                    break;
            }

            switch (field_row.ObjectType)
            {
                // Plain fields show their resolved value from the parent record. The placeholder
                // replacer is still built from the root record.
                case UploadFieldObjectTypes.Field:
                    if (_parentIndexRecord != null)
                    {
                        var current_upload = SettingsUtil.CurrentUpload(_appContext);
                        var placeholder_replacer = UploadPlaceholderReplacerFactory.Create(current_upload, _appContext, _logger, _rootIndexRecord);
                        var input_value = _parentIndexRecord.GetValue(value_type, static_value, csv_index, odbc_name, placeholder_replacer);

                        row.Cells[_inputMappingColumn.Index].Value = input_value ?? string.Empty;
                    }
                    else
                    {
                        row.Cells[_inputMappingColumn.Index].Value = string.Empty;
                    }
                    break;

                // A set row shows how many records its XPath matches under the parent record, e.g.
                // "3 records found". A set whose source is not XPath-type keeps its current cell
                // value when a parent record exists.
                case UploadFieldObjectTypes.Set:
                    if (_parentIndexRecord != null)
                    {
                        value_type = source_field_row.ValueType;

                        if (value_type is UploadFieldSources.XPath or UploadFieldSources.XPathLookup or UploadFieldSources.XPathLookupMultiple)
                        {
                            var index_records = _parentIndexRecord.GetXmlRecords(source_field_row.ValueType, field_row.FieldValue);

                            if (index_records != null && index_records.Any())
                            {
                                var cell = row.Cells[_inputMappingColumn.Index];
                                cell.Value = $"{(index_records ?? Array.Empty<IUploadIndexRecord>()).Count()} records found";
                            }
                            else
                            {
                                row.Cells[_inputMappingColumn.Index].Value = "No records found";
                            }                        
                        }
                    }
                    else 
                    {
                        row.Cells[_inputMappingColumn.Index].Value = string.Empty;
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    #endregion

    #region Custom Field Mappings

    /// <summary>
    /// Asks the current upload provider for custom fields under the field level currently shown. It
    /// then merges them into `_parentFieldRow`'s children, updating rows that already exist and
    /// adding the rest.
    /// </summary>
    private async Task PopulateCustomFields()
    {
        // Paired with `SetDefaultCursor` in the outer finally, which also runs on the early return
        // below.
        FormUtil.SetWaitCursor(this);
        try
        {
            var upload_record = new SourceFields(EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom,
                                                _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount), _rootIndexRecord);
            var plugin_settings = ExtractConnectionSettingsFromGrid();
            var upload_settings = ExtractUploadSettingsFromGrid();
            // The whole field tree is converted from the root, so the provider sees the complete
            // field set and not just the current level.
            var upload_fields = ConvertUploadFieldRowToUploadFieldSet(_rootFieldRow, true);
            var custom_fields = new List<UploadFieldInternal>();

            // Walks the same root-first ancestor path as `SetIndexRecordForCurrentFieldView`. It
            // matches each `TargetField` by name, ignoring case, to find the converted field that
            // stands for `_parentFieldRow`.
            var path = _parentFieldRow.AncestorsAndSelf().Reverse().Skip(1);
            var parent_field = upload_fields;

            foreach (var ancestor in path)
            {
                parent_field = parent_field.Fields.FirstOrDefault(field => string.Equals(field.FieldName, ancestor.TargetField, StringComparison.CurrentCultureIgnoreCase));
                if (parent_field == null)
                {
                    _logger.LogWarning("Could not find ancestor field '" + ancestor.TargetField + "'");
                    return;
                }
            }

            // The provider fills the `custom_fields` list passed in and returns a result code with
            // a message.
            var (result, message) = await _uploadActionProvider.GetCustomUploadFieldsAsync(
                CreateIntegrationContext(), plugin_settings, upload_settings, upload_record, upload_fields, parent_field, custom_fields);

            if (result == IntegrationActionResult.Success)
            {
                if (custom_fields.Count > 0)
                {
                    try
                    {
                        _logger.LogInformation("There are custom fields to add to the upload connector");

                        foreach (var custom_field in custom_fields)
                        {
                            // Only fields marked `UserCustom` are merged; any other returned field
                            // is ignored.
                            if (custom_field.UserCustom)
                            {
                                _logger.LogInformation("Processing custom field " + custom_field.FieldName);

                                // Matching is by name among the direct children of the current
                                // parent row, ignoring case.
                                var existing_row = _parentFieldRow.ChildRows.FirstOrDefault(
                                    field => string.Equals(field.TargetField, custom_field.FieldName, StringComparison.CurrentCultureIgnoreCase));

                                if (existing_row != null)
                                {
                                    _logger.LogInformation("Field already exists, refreshing system defined properties");

                                    // An existing row keeps the user's own settings. Only the
                                    // provider-controlled properties are overwritten, and the user
                                    // values are then brought back within the new limits.
                                    var this_field = existing_row.GetUploadField();

                                    this_field.StaticLookup = custom_field.StaticLookup;
                                    this_field.SystemMandatory = custom_field.SystemMandatory;
                                    this_field.SystemMaxLength = custom_field.SystemMaxLength;
                                    this_field.AvailableTypes = custom_field.AvailableTypes;

                                    // Example: the new list is [Text, Number] and the selected
                                    // type is Date. If the provider's own selection, say Number,
                                    // is in its list, that is taken; otherwise Text, the first
                                    // entry, is taken. An empty list gives an empty string.
                                    if (!this_field.AvailableTypes.Any(v => string.Equals(v, this_field.SelectedType, StringComparison.InvariantCultureIgnoreCase)))
                                    {
                                        if (custom_field.AvailableTypes.Any(v => string.Equals(v, custom_field.SelectedType, StringComparison.InvariantCultureIgnoreCase)))
                                        {
                                            this_field.SelectedType = custom_field.SelectedType;
                                        }
                                        else
                                        {
                                            this_field.SelectedType = this_field.AvailableTypes.FirstOrDefault() ?? string.Empty;
                                        }
                                    }

                                    // Example: a system limit of 50 with a user limit of 100
                                    // clamps the user limit to 50. A system limit of 0 skips the
                                    // clamp.
                                    if (this_field.SystemMaxLength > 0 && this_field.UserMaxLength > this_field.SystemMaxLength)
                                    {
                                        this_field.UserMaxLength = this_field.SystemMaxLength;
                                    }

                                    // A system-mandatory field forces the user flag on, but
                                    // clearing the system flag does not clear the user flag.
                                    if (this_field.SystemMandatory)
                                    {
                                        this_field.UserMandatory = true;
                                    }
                                }
                                else
                                {
                                    _logger.LogInformation("It does not exist in the upload connector, adding it");

                                    var new_field_row = UploadFieldRowConverter.ConvertUploadFieldToUploadFieldRow(custom_field, _logger);
                                    _parentFieldRow.ChildRows.Add(new_field_row);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if the merge loop throws partway, so rows already added or
                        // updated are shown.
                        RefreshFieldView();
                    }
                }
            }
            else if (result == IntegrationActionResult.Failed)
            {
                // Only a Failed result shows a message. Any result other than Success or Failed is
                // silently ignored.
                MessageBox.Show(message, "Failed to get custom upload fields", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            FormUtil.SetDefaultCursor(this);
        }
    }

    private void RemoveCustomFields()
    {
        try
        {
            // Removal goes through the grid's binding list. The `ToList` copy is taken first, so
            // the query is not enumerated while items are being removed.
            var biding_list = (Field_GridView.DataSource as IBindingList);
            _parentFieldRow.ChildRows.Where(field => field.UserCustom).ToList()
                                 .ForEach(field => biding_list.Remove(field));
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Runs whether or not removal succeeded, so the breadcrumbs match the rows now shown.
            UpdateFieldBreadcrumbsVisibility();
        }
    }

    #endregion

    #region Popups / Previews

    private void ShowLog()
    {
        try
        {
            using (var view_log = new OpenFileDialog())
            {
                // Set by the last completed upload in this session; before any upload the dialog
                // uses its default folder.
                view_log.InitialDirectory = _uploadLogPath;
                view_log.Title = "Browse";
                view_log.DefaultExt = "log";
                view_log.Filter = "Log Files|*.log|Error Files|*.txt";
                view_log.FilterIndex = 1;
                view_log.Multiselect = false;

                if (view_log.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen log or error file is opened in Notepad as a separate process. The
                    // form does not wait for it.
                    System.Diagnostics.Process.Start("notepad.exe", view_log.FileName);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Brings the form back to the front after the dialog, whether or not a file was opened
            // or an error occurred.
            BringToFront();
        }
    }

    private void OnUploadTargetChanged(string integration_id)
    {
        // Guards against re-entry. While one refresh is running, further target-change calls
        // return at once; the flag is cleared in the finally.
        if (_refreshingSettings)
        {
            return;
        }
        _refreshingSettings = true;

        // Cleared up front so that any failure below leaves the form marked as having no valid
        // target and no provider.
        _isValidUploadTarget = false;
        _currentIntegration = null;
        _uploadActionProvider = null;

        try
        {
            SetButtonsStatus(!_uploadIsRunning, true);

            //
            // If the upload target has changed then we need to load default field
            // settings as the control properties and attributes are different.
            //
            var current_upload = SettingsUtil.CurrentUpload(_appContext);
            var current_integration = current_upload.EdrmsTab;
            // Compares the new integration id with the one saved on the upload, ignoring case. A
            // difference is passed to `LoadUploadFieldSet` so field settings can be loaded for the
            // new target.
            var target_has_changed = !string.Equals(integration_id, current_integration, StringComparison.InvariantCultureIgnoreCase);
            _isLicensed = IsLicensedForUploadType(integration_id);

            // Only integrations registered as upload providers are loaded. Any other id leaves the
            // target invalid and leads to the warning below.
            if (_appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.UploadProvider))
            {
                var integration_context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory,
                    UploadPlaceholderReplacerFactory.Create(current_upload, _appContext, _logger));

                // The upload's stored plugin system properties are handed to the integration as ad
                // hoc settings before it is created.
                integration_context.PluginAdhocSettings = current_upload.PluginSettings.SystemProperties;

                _logger.LogInformation("Loading integration by id: " + integration_id);
                _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, integration_context, IntegrationFilters.UploadProvider);

                if (_currentIntegration != null && _currentIntegration.UploadProviders.Any())
                {
                    // When an integration offers several upload providers, the first is chosen as
                    // the action type.
                    _uploadActionProvider = _currentIntegration.UploadProviders.First();
                    _logger.LogInformation($"Selecting first upload action provider '{_uploadActionProvider.Id}'");
                    _isValidUploadTarget = true;
                }
            }

            var action_type_items = GenerateActionTypesComboBoxItemList(string.Empty);

            var action_type_property = Upload_PropertyGrid.Properties[ACTION_TYPE_PROPERTY_ID] as PropertyGridComboBoxProperty;
            action_type_property.DataSource = action_type_items;
            action_type_property.Value = _uploadActionProvider?.Id ?? string.Empty;
            // The action type choice is hidden unless there is more than one item to pick from.
            action_type_property.Visible = action_type_items.Count > 1;

            LoadOutputProperties(current_upload);

            ResumeDrawing(Upload_PropertyGrid);

            if (_isValidUploadTarget)
            {
                // Field settings are loaded and applied only for a valid target. An invalid one
                // shows a warning and the field grid is not reloaded.
                var upload_settings = LoadUploadFieldSet(current_upload, target_has_changed);
                SetUploadFields(upload_settings);
            }
            else
            {
                DisplayInvalidTargetWarning(integration_id);
            }

            // The copy-to-folder property is shown only when
            // `DataSourceQuery.IsCsvLookupsOrOdbcConnector` returns true for this integration id.
            Upload_PropertyGrid[COPY_TO_FOLDER_PROPERTY_ID].Visible = DataSourceQuery.IsCsvLookupsOrOdbcConnector(integration_id);

            EnableIndexFileGroupBox(Upload_PropertyGrid["Source Type"].Value);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Cleared before the buttons are reset, so the guard is open again even if an
            // exception was caught above.
            _refreshingSettings = false;
            SetButtonsStatus(!_uploadIsRunning, false);
        }
    }

    #endregion

    #endregion
}
