/*
 * Handles the Upload form's reactions to edits of the upload target, connection profile, input
 * source and custom property-grid entries, passing each to the current integration or its upload
 * action provider and writing the resulting settings back into the grid. Grid edits arrive through
 * PropertyChanging and PropertyBrowsing. Input-source edits build a new InputSourceParams and go
 * through ChangeSourceFields, which rewrites the run-command values, tells the provider about the
 * change and then rebinds the source field list through SetSourceFieldNames. Two shared flags,
 * _refreshingSettings and _updatingProperties, stop nested handling while the grid is being filled
 * from code. Most handlers log exceptions instead of rethrowing them.
 */
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Payloads.Settings;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Text;
using PriraTor.Core.Common.Uploads;
using PriraTor.Core.Converters.Primitives;
using PriraTor.Core.Environment;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Core.Xml;
using PriraTor.Desktop.InfoCapture.UI.Wpf;
using PriraTor.Desktop.InfoCapture.UI.Wpf.Validation;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.Uploads.UI.Wpf;
using PriraTor.Desktop.Uploads.UI.WinForms.Converters;
using PriraTor.Drawing.Conversions;
using PriraTor.Documents.Abstractions.Uploads;
using PriraTor.Integrations.KfiSearch;
using PriraTor.Integrations.Plugins;
using PriraTor.IO;
using PriraTor.IO.Csv;
using PriraTor.IO.Excel;
using PriraTor.IO.MemoryStreams;
using PriraTor.Placeholders;
using PriraTor.Sdk.Client;
using PriraTor.Sdk.Payloads.Settings;
using PriraTor.Uploads;
using PriraTor.Uploads.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ODBC_Dialog = PriraTor.Desktop.Uploads.UI.WinForms.ODBC_Dialog;


namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    partial class Upload_Form : FenveTia, IUploadEvents
    {
        /// <summary>
        /// Resolves the upload action provider for the chosen action id on the current integration,
        /// then reloads the output properties and, when a provider was found, the upload field set.
        /// _isValidUploadTarget ends up true only when a provider was resolved.
        /// </summary>
        private void OnActionTypeChanged(string upload_action_id)
        {
            // Changing the grid from code can raise this event again, so any call made while a
            // refresh is already in progress returns at once.
            if (_refreshingSettings)
            {
                return;
            }

            // Both values are reset before the lookup. If no integration is selected or the lookup
            // throws, the form then treats the target as invalid and later handlers skip all
            // provider work.
            _isValidUploadTarget = false;
            _uploadActionProvider = null;
            // Set before any grid changes so that nested change events stop at the guard above.
            _refreshingSettings = true;

            try
            {
                // Button state is refreshed with the second argument true while the change runs,
                // and again with false in the finally block once it is done.
                SetButtonsStatus(!_uploadIsRunning, /* not current upload */ true);

                if (_currentIntegration != null)
                {
                    _uploadActionProvider = IntegrationManager.GetActionProviderByName<IIntegrationUploadProvider>(_currentIntegration.UploadProviders, ref upload_action_id, _logger);
                    _isValidUploadTarget = _uploadActionProvider != null;
                }

                // Output properties are loaded even for an invalid target. Only the field set
                // depends on a provider having been found.
                var current_upload = SettingsUtil.CurrentUpload(_appContext);

                LoadOutputProperties(current_upload);
                if (_isValidUploadTarget)
                {
                    // Passes false for ignore_document_path, so the document path setting is
                    // loaded together with the fields.
                    UploadFieldInternal upload_field_set = LoadUploadFieldSet(current_upload, /*ignore_document_path*/false);
                    SetUploadFields(upload_field_set);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // Cleared in finally so that an exception cannot leave the flag set, which would
                // make every later change event return early.
                _refreshingSettings = false;
                SetButtonsStatus(!_uploadIsRunning, /* refresh_connect */ false);
            }
        }

        /// <summary>
        /// Rebuilds the connection- and upload-prefixed grid properties for the newly selected
        /// connection profile, but only when a valid upload target is loaded.
        /// </summary>
        private void OnConnectionProfileChanged(string connection_profile_id)
        {
            if (_refreshingSettings)
            {
                return;
            }

            try
            {
                SetButtonsStatus(!_uploadIsRunning, /* not current upload */ true);

                if (_isValidUploadTarget)
                {
                    var upload_config = SettingsUtil.CurrentUpload(_appContext);

                    // first remove the property grid properties which uploading adds/removes dynamically
                    RemoveOutputProperties(CONNECTION_PREFIX);
                    RemoveOutputProperties(UPLOAD_PREFIX);

                    // Falls back to ConnectionProfileItem.None when there is no profile dictionary
                    // or the id is not in it. TryGetValue writes a default on a miss, so the value
                    // is set back to None.
                    ConnectionProfileItem connection_profile_item = ConnectionProfileItem.None;
                    if (_connectionProfileItems != null && !_connectionProfileItems.TryGetValue(connection_profile_id, out connection_profile_item))
                    {
                        connection_profile_item = ConnectionProfileItem.None;
                    }

                    LoadTargetConnectionAndUploadProperties(upload_config, connection_profile_item);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // Cleared here as well, so a failed reload still lets later change events through.
                _refreshingSettings = false;
                SetButtonsStatus(!_uploadIsRunning, /* not current upload */ false);
            }
        }

        /// <summary>
        /// Moves the form from the current input source to new_source_params. The run-command
        /// values are converted first, then the provider is told about the old and new source
        /// fields, and any changes it makes to the upload settings are copied back into the grid.
        /// The new parameters are committed and the field list is rebound whatever happens.
        /// </summary>
        private void ChangeSourceFields(InputSourceParams new_source_params)
        {
            try
            {
                if (_isValidUploadTarget)
                {
                    // FileNumber is 1-based in the parameters, while EnsureSourceFieldNames takes
                    // a 0-based index: file number 1 is passed as 0.
                    SourceFields current_source_fields = new SourceFields(
                            EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber-1, _currentInputSource.CsvOverrideFieldCount), 
                            null);

                    SourceFields new_source_fields = new SourceFields(
                            EnsureSourceFieldNames(new_source_params.ColumnNamesFrom, new_source_params.FileNumber - 1, new_source_params.CsvOverrideFieldCount),
                            null);

                    // Each run-command value is converted to short placeholder form using the
                    // current source's fields, then back to long form using the new source's
                    // fields. This keeps the placeholders in step with the changed field names.
                    Upload_PropertyGrid[COPY_TO_FOLDER_PROPERTY_ID].Value = new_source_fields.ConvertToLongUploadPlaceholderFormat(current_source_fields.ConvertToShortUploadPlaceholderFormat(GetPropertyValue(COPY_TO_FOLDER_PROPERTY_ID, RUN_COMMAND_SECTION)));
                    Upload_PropertyGrid["Run Pre Upload Application"].Value = new_source_fields.ConvertToLongUploadPlaceholderFormat(current_source_fields.ConvertToShortUploadPlaceholderFormat(GetPropertyValue("Run Pre Upload Application", RUN_COMMAND_SECTION)));
                    Upload_PropertyGrid["Run Post Upload Application"].Value = new_source_fields.ConvertToLongUploadPlaceholderFormat(current_source_fields.ConvertToShortUploadPlaceholderFormat(GetPropertyValue("Run Post Upload Application", RUN_COMMAND_SECTION)));

                    IIntegrationSettings current_connection_settings = ExtractConnectionSettingsFromGrid();
                    IIntegrationSettings current_upload_settings = ExtractUploadSettingsFromGrid();
                    // The settings objects were just refreshed from the grid, so the provider sees
                    // the user's latest edits along with both field sets.
                    _uploadActionProvider.SourceIndexChanged(CreateIntegrationContext(), current_connection_settings, current_upload_settings, current_source_fields, new_source_fields);

                    // While this flag is set, the property grid is written back at most once, and
                    // nested browsing handlers skip their own write-back.
                    if (!_updatingProperties)
                    {
                        _updatingProperties = true;
                        // Passes -1 as the index argument. The browsing and changing handlers pass
                        // the IndexOf of the edited key instead.
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Upload_PropertyGrid, current_upload_settings, _logger, UPLOAD_PREFIX, -1);
                        _updatingProperties = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // Runs in finally, so _currentInputSource moves to the new parameters even if the
                // provider call threw. The next change then compares against these latest values.
                _currentInputSource = new_source_params;
                SetSourceFieldNames(new_source_params);
            }
        }
        
        /// <summary>
        /// When the index file type switches between Delimited and Xml in either direction, the
        /// document path selection and every field row's source are limited to index 1 or lower.
        /// Only positions 0 (ignore) and 1 (static value) mean the same thing in both source lists
        /// built by SetSourceFieldNames. Keeping the same type, or any other type pair, changes
        /// nothing.
        /// </summary>
        private void ChangeIndexFileType(UploadSourceFileTypes current_file_type, UploadSourceFileTypes new_file_type)
        {
            try
            {
                {
                    switch (current_file_type)
                    {
                        case UploadSourceFileTypes.Delimited:
                            switch (new_file_type)
                            {
                                case UploadSourceFileTypes.Delimited:
                                    break;

                                case UploadSourceFileTypes.Xml:
                                    // For example, a document path mapped to the third CSV column
                                    // (list index 4) falls back to static value (index 1), because
                                    // Xml lists use index 4 for XPath.
                                    if (DocumentPathSource_ComboBox.SelectedIndex > 1)
                                    {
                                        DocumentPathSource_ComboBox.SelectedIndex = 1;
                                    }
                                    if (_rootFieldRow?.ChildRows != null)
                                    {
                                        foreach (UploadFieldRow row in _rootFieldRow.ChildRows)
                                        {
                                            // Each top-level field row is limited the same way. A
                                            // row at index 3 becomes 1, while rows at 0 or 1 keep
                                            // their setting.
                                            if (row.SourceField > 1)
                                            {
                                                row.SourceField = 1;
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;

                        case UploadSourceFileTypes.Xml:
                            switch (new_file_type)
                            {
                                case UploadSourceFileTypes.Xml:
                                    break;

                                case UploadSourceFileTypes.Delimited:
                                    if (DocumentPathSource_ComboBox.SelectedIndex > 1)
                                    {
                                        DocumentPathSource_ComboBox.SelectedIndex = 1;
                                    }

                                    if (_rootFieldRow?.ChildRows != null)
                                    {
                                        foreach (UploadFieldRow row in _rootFieldRow.ChildRows)
                                        {
                                            if (row.SourceField > 1)
                                            {
                                                row.SourceField = 1;
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Handles the browse button of a custom grid property, chosen by category and name. A
        /// handler can replace property_value or set cancel_change through its ref arguments, and
        /// these are returned to the grid.
        /// </summary>
        private void PropertyBrowsing(string property_name, string property_category, ref string property_value, ref bool cancel_change)
        {
            try
            {
                 _logger.LogInformation($"Browsing property: Id={property_name} Category={property_category} Value={property_value}", Array.Empty<object>());

                switch (property_category)
                {
                    case INDEX_PARAMS_SECTION:
                        switch (property_name)
                        {
                            case UPLOAD_CONDITION_PROPERTY_ID:
                                // The dialog edits a deep clone, so cancelling leaves
                                // _uploadCondition untouched. The clone replaces it only when the
                                // dialog returns true.
                                var newCondition = _uploadCondition.DeepClone();

                                var presenter = new UploadConditionPresenter(_appContext, newCondition, _sourceFieldRows, _rootIndexRecord, _logger);

                                if (WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<UploadConditionView>(_appContext.ConfigFile, presenter, "Upload Condition Settings", this, _logger) == true)
                                {
                                    _uploadCondition = newCondition;
                                    RefreshConditionButtonText();
                                }
                                break;
                        }
                        break;

                    // The empty category holds the top-level entries and the integration-defined
                    // settings, told apart by their CONNECTION_PREFIX or UPLOAD_PREFIX name
                    // prefix.
                    case "":
                        switch (property_name)
                        {
                            case UPLOAD_TO_PROPERTY_ID:
                                break;
                            case MANAGE_OAUTH_TOKEN_PROPERTY_ID:
                                _authenticationPresenter.ShowDialog(this);
                                break;
                            default:
                                if (property_name.StartsWith(CONNECTION_PREFIX))
                                {
                                    var currentInputFields = new SourceFields(
                                            EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount),
                                            _rootIndexRecord);

                                    var currentConnectionSettings = ExtractConnectionSettingsFromGrid();
                                    // Removing the prefix gives the integration's own setting key.
                                    // For example, a prefix of length 5 followed by "Server"
                                    // leaves "Server".
                                    var connectionKey = property_name.Substring(CONNECTION_PREFIX.Length);
                                    _currentIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(), currentConnectionSettings, connectionKey, ref property_value, ref cancel_change);
                                    if (!_updatingProperties)
                                    {
                                        _updatingProperties = true;
                                        // Writes the settings back, passing the edited key's
                                        // index, so any values the integration changed while
                                        // browsing appear in the grid.
                                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Upload_PropertyGrid, currentConnectionSettings, _logger, CONNECTION_PREFIX, currentConnectionSettings.IndexOf(connectionKey));    // same connection settings property values
                                        _updatingProperties = false;
                                    }
                                }
                                else if (property_name.StartsWith(UPLOAD_PREFIX))
                                {
                                    var currentInputFields = new SourceFields(
                                            EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount),
                                            _rootIndexRecord);

                                    var currentConnectionSettings = ExtractConnectionSettingsFromGrid();
                                    var currentUploadSettings = ExtractUploadSettingsFromGrid();
                                    var uploadKey = property_name.Substring(UPLOAD_PREFIX.Length);

                                    // For the CSV-lookup or ODBC connectors, the SqlStatement
                                    // setting opens the data source SQL browser. Every other
                                    // upload setting is passed to the action provider.
                                    if (DataSourceQuery.IsCsvLookupsOrOdbcConnector(_currentIntegration.Id)
                                        && uploadKey.Equals("SqlStatement"))
                                    {
                                        var dataSourceUploadUi = new DataSourceUploadUI(_appContext, _logger);
                                        dataSourceUploadUi.BrowseSqlStatement(_upload, currentUploadSettings, currentInputFields, this, ref property_value, ref cancel_change);
                                    }
                                    else
                                    {
                                        _uploadActionProvider.OnSettingBrowsing(CreateIntegrationContext(), currentConnectionSettings, currentUploadSettings, currentInputFields, uploadKey, ref property_value, ref cancel_change);
                                    }

                                    if (!_updatingProperties)
                                    {
                                        _updatingProperties = true;
                                        // Upload settings are written back the same way, passing
                                        // the index of the browsed key.
                                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Upload_PropertyGrid, currentUploadSettings, _logger, UPLOAD_PREFIX, currentUploadSettings.IndexOf(uploadKey));    // same upload settings property values
                                        _updatingProperties = false;
                                    }
                                }
                                break;
                        }
                        break;

                    case RUN_COMMAND_SECTION:
                        switch (property_name)
                        {
                            case COPY_TO_FOLDER_PROPERTY_ID:
                            case "Run Pre Upload Application":
                            case "Run Post Upload Application":
                                // The property's own description is passed to the dialog as its
                                // descriptive text.
                                var description = Upload_PropertyGrid[property_name].Description;

                                var sourceFields = new SourceFields(
                                    EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount),
                                    _rootIndexRecord);
                                // Builds a placeholder replacer over the current upload and the
                                // current source field values. It goes to the dialog together with
                                // the field names.
                                var replacer = UploadPlaceholderReplacerFactory.Create(
                                   SettingsUtil.CurrentUpload(_appContext), 
                                   _appContext, 
                                   _logger, 
                                   new ReplaceUploadFieldValuePlaceholdersSource(sourceFields.FieldValues));

                                // The dialog's return value becomes the property value. The using
                                // block disposes the dialog afterwards.
                                using (var dialog = new ODBC_Dialog(_appContext, sourceFields.FieldNames.ToArray(), replacer, _logger))
                                {
                                    property_value = dialog.ShowOdbcDialog(property_value, property_name, property_name, description, this);
                                }

                                break;
                        }
                        break;

                    case MARKUP_PARAMS_SECTION:
                        switch (property_name)
                        {
                            case FONT_NAME_PROPERTY_ID:
                            case FONT_SIZE_PROPERTY_ID:
                            case FONT_STYLE_PROPERTY_ID:
                                // The font dialog starts from the three markup properties. The
                                // size falls back to 10 when the stored text does not parse as a
                                // float.
                                var font_name = GetPropertyValue(FONT_NAME_PROPERTY_ID, MARKUP_PARAMS_SECTION);
                                float font_size = 10;
                                var font_size_text = GetPropertyValue(FONT_SIZE_PROPERTY_ID, MARKUP_PARAMS_SECTION);
                                if (float.TryParse(font_size_text, out var size))
                                {
                                    font_size = size;
                                }
                                FontStyles font_style = FontStyleConverter.FromName(GetPropertyValue(FONT_STYLE_PROPERTY_ID, MARKUP_PARAMS_SECTION));
                                using (FontDialog fDialog = new FontDialog())
                                {
                                    // The starting font is set only for a non-empty name and a
                                    // positive size, because a Font cannot be built with a size of
                                    // zero or less.
                                    if (!string.IsNullOrEmpty(font_name) && font_size > 0)
                                    {
                                        fDialog.Font = new Font(font_name, font_size, MarkupUtil.ConvertEnumToFontStyle(font_style));
                                    }
                                    // On OK all three font properties are written, and
                                    // property_value takes the browsed property's new grid value
                                    // so the caller gets the matching string.
                                    if (fDialog.ShowDialog(this) == DialogResult.OK)
                                    {
                                        font_style = MarkupUtil.ConvertFontStyleToEnum(fDialog.Font.Style);
                                        Upload_PropertyGrid[FONT_NAME_PROPERTY_ID].Value = fDialog.Font.Name;
                                        Upload_PropertyGrid[FONT_SIZE_PROPERTY_ID].Value = fDialog.Font.SizeInPoints.ToString();
                                        Upload_PropertyGrid[FONT_STYLE_PROPERTY_ID].Value = FontStyleConverter.ToName(font_style);
                                        property_value = Upload_PropertyGrid[property_name].Value;
                                    }
                                }
                                break;
                        }
                        break;

                    default:
                        // Categories without a handler are only logged.
                        _logger.LogWarning("Unhandled custom property: " + property_category + "." + property_name, Array.Empty<object>());
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Updates the condition button caption only when the grid property is a
        /// PropertyGridButtonProperty.
        /// </summary>
        private void RefreshConditionButtonText()
        {
            if (Upload_PropertyGrid.Properties[UPLOAD_CONDITION_PROPERTY_ID] is PropertyGridButtonProperty typed_property)
            {
                typed_property.Value = ConditionButtonDisplayText();
            }
        }

        private string ConditionButtonDisplayText()
        {
            // Shows "Edit" when the condition's ActionType differs from the enum default,
            // otherwise "Add".
            return _uploadCondition.ActionType != default(UploadConditionActionTypes) ? "Edit" : "Add";
        }

        /// <summary>
        /// Runs before a grid edit is committed. Handlers may change new_value or set cancel_change
        /// through their ref arguments. Index settings are handled only when the value actually
        /// changed. Each case copies every field of _currentInputSource except the edited one into
        /// a new InputSourceParams and passes it to ChangeSourceFields.
        /// </summary>
        private void PropertyChanging(string property_name, string property_category, string previous_value, ref string new_value, ref bool cancel_change)
        {
            try
            {
                switch (property_category)
                {
                    case INDEX_PARAMS_SECTION:
                        if (new_value != previous_value)
                        {
                            switch (property_name)
                            {
                                case "Column names from":
                                    {
                                        var new_source_params = new InputSourceParams(new_value, _currentInputSource.FileType, _currentInputSource.FileNumber, _currentInputSource.CsvFieldDelimiter, _currentInputSource.CsvOverrideFieldCount, _currentInputSource.XmlRecordMapping, _currentInputSource.ReadBackwards);
                                        ChangeSourceFields(new_source_params);
                                    }
                                    break;

                                case "Index File Number":
                                    {
                                        // The new text is converted to an int, with 0 as the
                                        // second argument to ToInt32.
                                        int new_file_number = ToInt32(new_value, 0);
                                        var new_source_params = new InputSourceParams(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileType, new_file_number, _currentInputSource.CsvFieldDelimiter, _currentInputSource.CsvOverrideFieldCount, _currentInputSource.XmlRecordMapping, _currentInputSource.ReadBackwards);
                                        ChangeSourceFields(new_source_params);
                                    }
                                    break;

                                // Order matters here. ChangeIndexFileType must run while
                                // _currentInputSource still holds the old type, and only then does
                                // ChangeSourceFields commit the new parameters. After that, the
                                // index properties are refreshed and the index file is shown
                                // again.
                                case INDEX_FILE_TYPE_PROPERTY_ID:
                                    {
                                        var new_file_type = IndexFileTypeFromName(new_value);
                                        var new_source_params = new InputSourceParams(_currentInputSource.ColumnNamesFrom, new_file_type, _currentInputSource.FileNumber, _currentInputSource.CsvFieldDelimiter, _currentInputSource.CsvOverrideFieldCount, _currentInputSource.XmlRecordMapping, _currentInputSource.ReadBackwards);
                                        ChangeIndexFileType(_currentInputSource.FileType, new_file_type);
                                        ChangeSourceFields(new_source_params);
                                        UpdateIndexProperties();
                                        ViewIndexFile();
                                    }
                                    break;

                                // The XML record mapping also changes which records are read, so
                                // the index properties and the index file view are refreshed here
                                // too.
                                case XML_RECORD_MAPPING_PROPERTY_ID:
                                    {
                                        var new_source_params = new InputSourceParams(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileType, _currentInputSource.FileNumber, _currentInputSource.CsvFieldDelimiter, _currentInputSource.CsvOverrideFieldCount, new_value, _currentInputSource.ReadBackwards);
                                        ChangeSourceFields(new_source_params);
                                        UpdateIndexProperties();
                                        ViewIndexFile();
                                    }
                                    break;

                                case "Field Count Override":
                                    {
                                        int new_override_number = ToInt32(new_value, 0);
                                        var new_source_params = new InputSourceParams(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileType, _currentInputSource.FileNumber, _currentInputSource.CsvFieldDelimiter, new_override_number, _currentInputSource.XmlRecordMapping, _currentInputSource.ReadBackwards);
                                        ChangeSourceFields(new_source_params);
                                    }
                                    break;

                                case "Process backwards":
                                    {
                                        // The checkbox text counts as checked when it equals
                                        // CHECKED_PROPERTY_TEXT, ignoring case.
                                        bool new_read_backwards = string.Equals(new_value, CHECKED_PROPERTY_TEXT, StringComparison.CurrentCultureIgnoreCase);
                                        var new_source_params = new InputSourceParams(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileType, _currentInputSource.FileNumber, _currentInputSource.CsvFieldDelimiter, _currentInputSource.CsvOverrideFieldCount, _currentInputSource.XmlRecordMapping, new_read_backwards);
                                        ChangeSourceFields(new_source_params);
                                    }
                                    break;
                            }
                        }
                        break;

                    case "":
                        switch (property_name)
                        {
                            case CONNECTION_PROFILE_PROPERTY_ID:
                                {
                                    // This is reference equality on the settings object. Only
                                    // locally held connection settings are saved into the upload's
                                    // settings container before the profile selection changes.
                                    if (_currentConnectionSettings == _localConnectionSettings)
                                    {
                                        var connectionSettings = ExtractConnectionSettingsFromGrid();
                                        var context = CreateIntegrationContext();
                                        var container = new ConnectionSettingsContainerBuilder().ForUpload(_upload);
                                        _currentIntegration.SaveConnectionSettings(context, container, connectionSettings);
                                    }
                                }
                                break;

                            default:
                                if (property_name.StartsWith(CONNECTION_PREFIX))
                                {
                                    var currentInputFields = new SourceFields(
                                            EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount),
                                            _rootIndexRecord);

                                    var currentConnectionSettings = ExtractConnectionSettingsFromGrid();
                                    var connectionKey = property_name.Substring(CONNECTION_PREFIX.Length);
                                    // The integration may change new_value or cancel the change.
                                    // The grid is then refreshed from the settings at the edited
                                    // key's index.
                                    _currentIntegration.ConnectionSettingChanging(CreateIntegrationContext(), currentConnectionSettings, connectionKey, previous_value, ref new_value, ref cancel_change);
                                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Upload_PropertyGrid, currentConnectionSettings, _logger, CONNECTION_PREFIX, currentConnectionSettings.IndexOf(connectionKey));
                                }
                                else if (property_name.StartsWith(UPLOAD_PREFIX))
                                {
                                    var currentInputFields = new SourceFields(
                                            EnsureSourceFieldNames(_currentInputSource.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount),
                                            _rootIndexRecord);

                                    var currentConnectionSettings = ExtractConnectionSettingsFromGrid();
                                    var currentUploadSettings = ExtractUploadSettingsFromGrid();
                                    var uploadKey = property_name.Substring(UPLOAD_PREFIX.Length);
                                    // The upload action provider gets the current source fields
                                    // along with both settings objects, so it can check or adjust
                                    // the new value.
                                    _uploadActionProvider.OnSettingChanging(CreateIntegrationContext(), currentConnectionSettings, currentUploadSettings, currentInputFields, uploadKey, previous_value, ref new_value, ref cancel_change);
                                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Upload_PropertyGrid, currentUploadSettings, _logger, UPLOAD_PREFIX, currentUploadSettings.IndexOf(uploadKey));
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Stores the moved splitter's distance at its index in the app config. The collection is
        /// assigned back so that the config property setter is called.
        /// </summary>
        private void SplitterDistanceChanged(int splitter_index, int distance_moved)
        {
            // persist this property
            var distances = _appContext.AppConfig.UploadSplitterDistances;
            distances[splitter_index] = distance_moved;
            _appContext.AppConfig.UploadSplitterDistances = distances;
        }

        /// <summary>
        /// Makes the named upload current, checks its name references and reloads the form. It also
        /// runs the upload once when auto-run-on-show is set, and saves and closes afterwards when
        /// close-on-completion is set.
        /// </summary>
        private async Task UploadChanged(string upload_name)
        {
            _appContext.AppConfig.CurrentUploadName = upload_name;
            var current_upload = SettingsUtil.CurrentUpload(_appContext);
            ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(_appContext.AppConfig, current_upload, _logger);
            LoadSettings();
            if (_autoRunOnShow)
            {
                // Cleared before the await, so a later upload change during or after this run does
                // not start the upload again.
                _autoRunOnShow = false;

                await RunCurrentUpload();

                if (_closeOnCompletion)
                {
                    // Settings are saved before Close so that the form's current state is kept.
                    SaveSettings();
                    Close();
                }
            }
        }

        /// <summary>
        /// Change the source field settings in the field grid by re-binding the source field column to a new list
        /// </summary>
        private void SetSourceFieldNames(InputSourceParams input_source)
        {
            // Reset before the try, so an exception leaves no stale list bound to the form.
            _sourceFieldRows = null;
            try
            {
                switch (input_source.FileType)
                {
                    case UploadSourceFileTypes.Delimited:
                        {
                            // Delimited sources read their column names for the 0-based file
                            // index. Then ExpandInputFieldNames pads them up to the maximum field
                            // count.
                            string[] source_fields = _indexFileFieldNameService.QueryFieldNames(input_source.ColumnNamesFrom, input_source.FileNumber - 1);
                            source_fields = ExpandInputFieldNames(source_fields, GetInputFieldCountMax(source_fields.Length), _logger);

                            _sourceFieldRows = new BindingList<SourceFieldRow>
                            {
                                new SourceFieldRow(0, UploadFieldSources.Ignore, "(ignore)", 0),
                                new SourceFieldRow(1, UploadFieldSources.StaticValue, "(static value)", 0)
                            };
                            // Positions 0 and 1 are the fixed ignore and static entries, so CSV
                            // column i sits at list position i + 2. For example, column 0 is row 2
                            // with column index 0.
                            for (int i = 0, j = 2; i < source_fields.Length; i++, j++)
                            {
                                _sourceFieldRows.Add(new SourceFieldRow(j, UploadFieldSources.CsvInput, source_fields.ElementAt(i), i));
                            }
                        }
                        break;

                    // Xml sources have a fixed list of five entries instead of file columns.
                    case UploadSourceFileTypes.Xml:
                        // matches nodes - xml
                        _sourceFieldRows = new BindingList<SourceFieldRow>
                            {
                                new SourceFieldRow(0, UploadFieldSources.Ignore, "(ignore)", 0),
                                new SourceFieldRow(1, UploadFieldSources.StaticValue, "(static value)", 0),
                                new SourceFieldRow(2, UploadFieldSources.XmlNodeItemName, "Node Name", 0),
                                new SourceFieldRow(3, UploadFieldSources.XmlItemRelativeXPath, "Relative XPath", 0),
                                new SourceFieldRow(4, UploadFieldSources.XmlAnyXPath, "XPath", 0)
                        };
                        break;
                }

                _logger.LogDebug("Binding source field names", Array.Empty<object>());
                _sourceFieldColumn.DataSource = _sourceFieldRows;

                // The selection and static text are saved because rebinding the data source resets
                // them.
                var selected_index = DocumentPathSource_ComboBox.SelectedIndex;
                var static_value = DocumentPathStaticValue_TextBox.Text;

                // bug: resetting the datasource resets the style for existing rows, can't find the reason for their behaviour, but this fixes it
                DocumentPathSource_ComboBox.DataSource = new BindingList<SourceFieldRow>(_sourceFieldRows);

                DocumentPathSource_ComboBox.SelectedIndex = selected_index;

                // The saved static text is restored only if the restored selection takes typed
                // input.
                if (SourceFieldAcceptsInput(DocumentPathSource_ComboBox.SelectedItem as SourceFieldRow))
                {
                    DocumentPathStaticValue_TextBox.Text = static_value;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Expand a set of input field names to be of the required length, adding any missing names up to the required length.
        /// </summary>
        private string[] ExpandInputFieldNames(string[] source_fields, int required_length, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                // Returns the array unchanged when it is already long enough. Otherwise it appends
                // generated names for positions from the current length up to required_length: 3
                // names with a required length of 5 gets names for positions 3 and 4. On an
                // exception the original array is returned.
                return source_fields.Length >= required_length ?
                    source_fields :
                    Enumerable.Concat(source_fields, DefaultUploadSourceFieldNames.Generate(source_fields.Length, required_length).ToArray()).ToArray();
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return source_fields;
        }

        /// <summary>
        /// Can the specified source field accept user input (e.g. typed text)
        /// </summary>
        private static bool SourceFieldAcceptsInput(SourceFieldRow source_field)
        {
            // True for static values and the three Xml kinds. False for null, ignore and CSV
            // column rows.
            return source_field != null && (source_field.ValueType == UploadFieldSources.StaticValue
                || source_field.ValueType == UploadFieldSources.XmlNodeItemName
                || source_field.ValueType == UploadFieldSources.XmlItemRelativeXPath
                || source_field.ValueType == UploadFieldSources.XmlAnyXPath);
        }

        private string GetSavedIntegrationId(UploadConfiguration upload)
        {
            // The integration id is read from EdrmsTab. A null or empty value falls back to
            // "ODBC", with a warning logged.
            string integration_id = upload.EdrmsTab;
            if (String.IsNullOrEmpty(integration_id))
            {
                _logger.LogWarning("Upload Type is not specified or unavailable: Using default", Array.Empty<object>());
                integration_id = "ODBC"; // use default
            }

            return integration_id;
        }

        private string GetCurrentIntegrationId()
        {
            // the user either changed the action to this integration, or selected the relevant profile, both changed the action.
            return GetPropertyValue(UPLOAD_TO_PROPERTY_ID, "");
        }

        /// <summary>
        /// Builds and shows the reason the upload's integration could not be used. If a plugin with
        /// that id exists, the message depends on SupportsUpload and CreatedByOI and uses the
        /// plugin's display name. If not, it depends on _isLicensed and uses the raw id.
        /// </summary>
        private void DisplayInvalidTargetWarning(string integration_id)
        {
            string extra = String.Empty;
            string item_name = integration_id;
            Plugin plugin = IPluginsManagerExtensions.ItemById(_appContext.Integrations.Plugins, integration_id);
            if (plugin != null)
            {
                item_name = plugin.DisplayName;

                if (!plugin.SupportsUpload)
                {
                    if (!plugin.CreatedByOI)
                    {
                        extra = $"installed does not appear to support Upload and may not be the correct version.\n\nNote: Reinstalling the {integration_id} plugin may fix the problem. The {integration_id} plugin is provided by a separate installer and not by the {ApplicationInfo.ApplicationName} installer.";
                    }
                    else
                    {
                        extra = "installed does not appear to support Upload and may not be the correct version.\n\nNote: Reinstalling " + ApplicationInfo.ApplicationName + " may fix the problem.";
                    }
                }
                else if (!plugin.CreatedByOI)
                {
                    extra = $"is not licensed on this PC.\n\nNote: To use the '{item_name}' plugin requires {ApplicationInfo.ApplicationName} to be licensed for 3rd party plugins in Upload.";
                }
                else
                {
                    extra = $"is not licensed on this PC.\n\nNote: To use the '{item_name}' plugin requires {ApplicationInfo.ApplicationName} to be licensed for '{item_name}' in Upload.";
                }
            }
            else if (_isLicensed)
            {
                extra = "does not appear to be installed.\n\nNote: Reinstalling " + ApplicationInfo.ApplicationName + " may fix the problem.";
            }
            else
            {
                extra = $"does not appear to be installed.\n\nNote: Reinstalling {ApplicationInfo.ApplicationName} or the '{item_name}' plugin may fix the problem.";
            }
            // The final message is logged as a warning and also shown to the user under an "Upload
            // Failed to Load" title.
            LoggingNotification.LogWarningAndShowUser($"Unable to load the fields and connection settings for the '{_appContext.AppConfig.CurrentUploadName}' upload as the '{item_name}' integration {extra}", ApplicationInfo.ApplicationName + " - Upload Failed to Load");
        }

        private IIntegrationSettings ExtractConnectionSettingsFromGrid()
        {
            // The grid values are copied into the cached _currentConnectionSettings object and the
            // result is discarded. That same shared instance is returned, so callers and providers
            // change the form's state directly.
            _ = IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Upload_PropertyGrid, _currentConnectionSettings, _logger, CONNECTION_PREFIX);
            return _currentConnectionSettings;
        }

        private IIntegrationSettings ExtractUploadSettingsFromGrid()
        {
            // Works like the connection variant, using the cached _uploadOutputSettings object and
            // the UPLOAD_PREFIX properties.
            _ = IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Upload_PropertyGrid, _uploadOutputSettings, _logger, UPLOAD_PREFIX);
            return _uploadOutputSettings;
        }
    }
}
