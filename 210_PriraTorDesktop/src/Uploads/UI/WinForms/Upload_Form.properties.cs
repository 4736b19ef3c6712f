/*
 * Fills the upload editor's property grid from an UploadConfiguration and writes the integration's
 * output settings back into it. LoadCommonProperties adds the general rows, and
 * LoadOutputProperties rebuilds the connection-profile row and the prefixed connection and upload
 * groups for the current integration. LoadTargetConnectionAndUploadProperties decides which
 * connection settings those groups show. SaveOutputProperties reads the grid back through the same
 * containers. The methods share the cached settings fields and _connectionProfileItems, so a save
 * depends on an earlier LoadOutputProperties having built that lookup.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.UI.Connection;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Uploads;
using PriraTor.Uploads.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Desktop.Uploads.UI.WinForms;


internal partial class Upload_Form
{
    /// <summary>
    /// Scans every grid row in order and returns the first whose Id and ParentId both match,
    /// case-insensitively under the current culture. The cost grows with the number of rows.
    /// </summary>
    private string GetPropertyValue(string property_id, string property_category)
    {
        for (int i = 0; i < Upload_PropertyGrid.PropertyCount; i++)
        {
            IPropertyAndCategory? propertyInfo = Upload_PropertyGrid[i];

            // Both checks must pass, so a row with the same id under another category is skipped.
            if (string.Equals(propertyInfo.Id, property_id, StringComparison.CurrentCultureIgnoreCase) &&
                string.Equals(propertyInfo.ParentId, property_category, StringComparison.CurrentCultureIgnoreCase))
                return propertyInfo.Value;
        }

        // A missing row and a row with an empty value both give an empty string, so callers can't
        // tell them apart.
        return string.Empty;
    }

    /// <summary>
    /// Uses the same lookup as GetPropertyValue but returns the row's Checked state instead of its
    /// value.
    /// </summary>
    private bool GetPropertyChecked(string property_id, string property_category)
    {
        for (int i = 0; i < Upload_PropertyGrid.PropertyCount; i++)
        {
            IPropertyAndCategory? property = Upload_PropertyGrid[i];

            if (string.Equals(property.Id, property_id, StringComparison.CurrentCultureIgnoreCase) &&
                string.Equals(property.ParentId, property_category, StringComparison.CurrentCultureIgnoreCase))
                return property.Checked;
        }

        // A missing row reads as unchecked.
        return false;
    }

    /// <summary>
    /// Returns true when the target is not a valid upload target, without writing anything. Any
    /// exception is logged and gives false. Because the profile reference is assigned before the
    /// two save calls, a failure in either save can leave upload with a new reference but old
    /// settings.
    /// </summary>
    private bool SaveOutputProperties(UploadConfiguration upload)
    {
        try
        {
            // _currentInputSource, _currentIntegration and _uploadActionProvider are used with the
            // null-forgiving operator below. If one is null, the resulting exception is caught and
            // the method returns false.
            if (_isValidUploadTarget)
            {
                // Passes FileNumber minus one, so a FileNumber of 3 becomes 2 and 0 becomes -1.
                // LoadTargetConnectionAndUploadProperties builds the same fields, so load and save
                // see the same source field names.
                var sourceFields = new SourceFields(
                    EnsureSourceFieldNames(_currentInputSource!.ColumnNamesFrom,
                        _currentInputSource.FileNumber - 1,
                        _currentInputSource.CsvOverrideFieldCount),
                    _rootIndexRecord);

                // Both settings sets are read from the grid before any container is written.
                IIntegrationSettings connectionSettings = ExtractConnectionSettingsFromGrid();
                IIntegrationSettings uploadSettings = ExtractUploadSettingsFromGrid();
                
                string connectionProfileId = Upload_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
                string dynamicConnectionProfileName = Upload_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;
                // The dictionary indexer throws when the grid value is not a known Uid. The lookup
                // is filled by LoadOutputProperties with case-insensitive keys.
                ConnectionProfileItem selectedConnectionProfileItem = _connectionProfileItems[connectionProfileId];
                // The helper receives the dynamic name whatever the selection is. Any choice
                // between the name and the selected profile happens inside
                // GetReferenceFromSelection.
                upload.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(selectedConnectionProfileItem, dynamicConnectionProfileName);

                var integrationContext = CreateIntegrationContext();

                // Both containers are built over upload, so the saves below land in this
                // configuration.
                var connectionOutputContainer = new ConnectionSettingsContainerBuilder().ForUpload(upload);
                var uploadActionContainer = new ActionSettingsContainerBuilder().ForUpload(upload);

                // Connection settings are saved before the action settings. The action settings
                // also get the source fields.
                _currentIntegration!.SaveConnectionSettings(integrationContext, connectionOutputContainer, connectionSettings);
                _uploadActionProvider!.SaveSettings(integrationContext, uploadActionContainer, uploadSettings, sourceFields);
            }
            return true;
        }
        catch (Exception e)
        {
            // Logs the exception through a structured placeholder and reports failure to the
            // caller.
            _logger.LogError("{ex}", e);
            return false;
        }
    }

    /// <summary>
    /// Clears all cached settings and the authentication presenter first, so nothing from a
    /// previous integration survives, even when the rest of the method fails.
    /// </summary>
    private void LoadOutputProperties(UploadConfiguration upload)
    {
        _currentConnectionSettings = null;
        _localConnectionSettings = null;
        _connectionProfileSettings = null;
        _uploadOutputSettings = null;
        _authenticationPresenter.Clear();

        try
        {
            // Deletes the profile rows and both prefixed groups before adding them again, so
            // repeated loads don't duplicate rows. When the target is invalid, the rows stay
            // removed.
            Upload_PropertyGrid.DeleteProperty(CONNECTION_PROFILE_PROPERTY_ID);
            Upload_PropertyGrid.DeleteProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID);
            RemoveOutputProperties(CONNECTION_PREFIX);
            RemoveOutputProperties(UPLOAD_PREFIX);

            if (_isValidUploadTarget)
            {
                (IList<ConnectionProfileItem> connectionProfileItems, ConnectionProfileItem selectedProfileItem) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_currentIntegration!.Id, upload.ConnectionProfileReference);

                // Create a dictionary for lookup by id
                _connectionProfileItems = connectionProfileItems.ToDictionary(p => p.Uid, p => p, StringComparer.InvariantCultureIgnoreCase);

                // A dynamic profile keeps its name in the reference itself, so the name is shown
                // only in that case.
                string dynamicValue = selectedProfileItem.IsDynamic ? upload.ConnectionProfileReference.Name : string.Empty;
                
                // The lookup shows DisplayName and stores Uid, with the stored selection
                // preselected and the None item's Uid passed as the current value. Its parentId is
                // its own id.
                Upload_PropertyGrid.Properties.AddLookupProperty(
                    id: CONNECTION_PROFILE_PROPERTY_ID, subGroup: string.Empty,
                    description: "Use connection settings from a global connection profile",
                    lookupList: connectionProfileItems, displayTextMemberName: "DisplayName", valueMemberName: "Uid",
                    lookupValue: selectedProfileItem.Uid, currentValue: ConnectionProfileItem.None.Uid,
                    browsable: true, parentId: CONNECTION_PROFILE_PROPERTY_ID, required: true, withSubgroups: true);

                // Starts browsable only for a dynamic selection.
                // LoadTargetConnectionAndUploadProperties then sets its visibility from the same
                // flag.
                Upload_PropertyGrid.Properties.AddTextProperty( 
                    id: DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID, subGroup: string.Empty, 
                    description: "Dynamically resolve the connection profile by name during processing", 
                    value: dynamicValue, defaultValue: String.Empty, 
                    textValidation: TextBoxValidations.None, displayName: "Dynamic Profile Name", 
                    browsable: selectedProfileItem.IsDynamic, required: true);
                
                // Fills the connection and upload groups for the selected profile.
                LoadTargetConnectionAndUploadProperties(upload, selectedProfileItem);

            }
        }
        catch (Exception e)
        {
            // The exception is only logged, so the grid can be left with the deleted rows not
            // added back.
            _logger.LogError("{ex}", e);
        }
    }

    /// <summary>
    /// Chooses which connection settings the grid shows. With None, the upload's own settings are
    /// editable. With Dynamic, they are shown disabled as a placeholder. With a named profile, the
    /// profile's settings are shown disabled, falling back to the local settings disabled when the
    /// profile can't be found. The upload action settings are then loaded, and both sets are
    /// written into the grid.
    /// </summary>
    private void LoadTargetConnectionAndUploadProperties(UploadConfiguration upload, ConnectionProfileItem connection_profile_item)
    {
        Upload_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible = connection_profile_item.IsDynamic;

        var integrationContext = CreateIntegrationContext();
        var connectionContainer = new ConnectionSettingsContainerBuilder().ForUpload(upload);

        // The local settings are always loaded, because three of the four cases show them and
        // RefreshAuthenticationOptions compares against this instance.
        _localConnectionSettings = _currentIntegration!.LoadConnectionSettings(integrationContext, connectionContainer, keepInternalItems: true);

        if (connection_profile_item.IsNone)
        {
            _currentConnectionSettings = _localConnectionSettings;
        }
        else if (connection_profile_item.IsDynamic)
        {
            // Sets Enabled to false on every setting so the grid shows them read-only. A null
            // result is skipped through the null-conditional.
            _localConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);

            // Dynamic usees the local settings as a placeholder only, need to set at run time
            _currentConnectionSettings = _localConnectionSettings;
        }
        else
        {
            var connectionProfileLookup = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles);
            // The profile is looked up by the item's Uid, with aliases resolved. A null result
            // sends control to the fallback branch.
            var connectionProfile = connectionProfileLookup.FindAndResolveAlias(connection_profile_item.Uid);

            if (connectionProfile != null)
            {
                // A container over the profile loads the profile's own stored connection values.
                var connectionProfileSettingsContainer = new ConnectionSettingsContainerBuilder().ForConnectionProfile(connectionProfile);
                _connectionProfileSettings =
                    _currentIntegration.LoadConnectionSettings(integrationContext, connectionProfileSettingsContainer, keepInternalItems: true);

                // The profile's values are shown but locked, since they belong to the shared
                // profile.
                _connectionProfileSettings?.ToList().ForEach(setting => setting.Enabled = false);

                _currentConnectionSettings = _connectionProfileSettings;
            }
            else
            {
                // When the profile can't be resolved, the local settings are shown locked instead.
                _localConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);

                _currentConnectionSettings = _localConnectionSettings;
            }
        }

        // Same arguments as in SaveOutputProperties, so the loaded action settings see the same
        // field names that a later save passes.
        var sourceFields = new SourceFields(
            EnsureSourceFieldNames(_currentInputSource!.ColumnNamesFrom,
                _currentInputSource.FileNumber - 1,
                _currentInputSource.CsvOverrideFieldCount),
            _rootIndexRecord);

        var uploadOutputContainer = new ActionSettingsContainerBuilder().ForUpload(upload);
        
        // The upload action settings are loaded with the source fields.
        _uploadOutputSettings = _uploadActionProvider!.LoadSettings(integrationContext, uploadOutputContainer, sourceFields, keepInternalItems: true);
            
        // Lets the settings create their own grid categories as they are added.
        Upload_PropertyGrid.AutoAddMissingCategories = true;
        // Each group gets its own prefix, so LoadOutputProperties can later delete them separately
        // through RemoveOutputProperties.
        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Upload_PropertyGrid, _currentConnectionSettings, _logger, CONNECTION_PREFIX);
        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Upload_PropertyGrid, _uploadOutputSettings, _logger, UPLOAD_PREFIX);
        
        // Must run after _currentConnectionSettings is assigned, because it tests that field.
        RefreshAuthenticationOptions();
    }

    /// <summary>
    /// Compares references, not contents, so the OAuth button appears only while the grid shows the
    /// local settings (None, Dynamic or a missing profile) and never for a resolved shared profile.
    /// The old button row is deleted first so repeated calls leave at most one.
    /// </summary>
    private void RefreshAuthenticationOptions()
    {
        Upload_PropertyGrid.Properties.DeleteProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID);

        if (_currentIntegration != null && _currentConnectionSettings == _localConnectionSettings)
        {
            _authenticationPresenter.Load(_currentIntegration, CreateIntegrationContext(), _localConnectionSettings);
            // The button is added in every such case, but it is browsable only when the presenter,
            // loaded from the local settings just before, reports support.
            Upload_PropertyGrid.Properties.AddButtonProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID, string.Empty, string.Empty, buttonText: "Manage", displayName: "OAuth Token", browsable: _authenticationPresenter.IsSupported, required: true);
        }
        else
        {
            _authenticationPresenter.Clear();
        }
    }

    /// <summary>
    /// With no current integration, null providers are passed and the list comes from the utility's
    /// handling of that case.
    /// </summary>
    private List<ValueBackedComboBoxItem<string>> GenerateActionTypesComboBoxItemList(string selected_action_id)
    {
        return IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(_currentIntegration?.UploadProviders, selected_action_id);
    }

    /// <summary>
    /// Adds the general upload rows: output target, action type, run commands, index, document, log
    /// and markup settings. Each one is seeded from upload and given a default. Any exception stops
    /// the remaining rows from being added and is only logged.
    /// </summary>
    private void LoadCommonProperties(UploadConfiguration upload, string? integration_id, string? upload_action_id)
    {
        try
        {
            // The names are sorted naturally, so "Kfi2" comes before "Kfi10", and "(none)" is put
            // first so index 0 is the empty choice and the default.
            string[]? kfiNames = _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).Prepend("(none)").ToArray();
            var ocrLanguages = OcrLanguageNames.OCR_LANGUAGE_NAMES;
            string[]? uploadNames = _appContext.AppConfig.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).Prepend("(none)").ToArray();
            var sourceTypes = SOURCE_TYPES.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();

            var uploadIntoOptions = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(_appContext.Integrations, IntegrationFilters.Upload, integration_id, true);
            // The first option's value becomes the default, or an empty string when there are no
            // options.
            string uploadIntoValue = uploadIntoOptions.FirstOrDefault()?.Value ?? string.Empty;

            List<ValueBackedComboBoxItem<string>> actionTypeOptions = GenerateActionTypesComboBoxItemList(upload_action_id);
            
            Upload_PropertyGrid.AutoAddMissingCategories = true;
            Upload_PropertyGrid.Properties.AddLookupProperty(UPLOAD_TO_PROPERTY_ID, string.Empty, "Select the output type for this upload",
                uploadIntoOptions, "Name", "Value", integration_id, uploadIntoValue, true,  string.Empty, required: true, withSubgroups: true);
            
            Upload_PropertyGrid.Properties.AddLookupProperty(ACTION_TYPE_PROPERTY_ID, string.Empty, "Select the type of upload action to perform",
                actionTypeOptions, "Name", "Value", upload_action_id, string.Empty, true,  "Action Type", required: true, withSubgroups: true);
            
            // The action type row is hidden when there is at most one choice. For example, an
            // integration with a single upload provider gets no action selector.
            Upload_PropertyGrid.Properties[ACTION_TYPE_PROPERTY_ID].Visible = actionTypeOptions.Count > 1;
            // These field names are used to turn stored placeholders into the long form shown to
            // the user.
            var sourceFields = EnsureSourceFieldNames(_currentInputSource!.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount);
            
            // Shown only for the target types that DataSourceQuery.IsCsvLookupsOrOdbcConnector
            // accepts. Its value is rendered in long placeholder form, or as an empty string when
            // nothing is stored.
            Upload_PropertyGrid.Properties.AddBrowsableProperty(id: COPY_TO_FOLDER_PROPERTY_ID, subGroup: RUN_COMMAND_SECTION,
                description: "Enter the folder path to copy the upload file to, otherwise leave blank to not copy the file.",
                value: UploadPlaceholderConverter.ToLongFormat(upload.OdbcCopyToPath?.Value, sourceFields) ?? string.Empty, defaultValue: String.Empty,
                browseButtons: PropertyBrowseButtons.Folder, browseOnly: false, displayName: "Copy to Folder", visible: DataSourceQuery.IsCsvLookupsOrOdbcConnector(integration_id), required: true);

            // Null run commands are shown as an empty string before placeholder conversion.
            Upload_PropertyGrid.AddBrowsableProperty("Run Pre Upload Application", RUN_COMMAND_SECTION,
                "The fully qualified path to the application to run before upload (e.g. C:\\bin\\Backup.bat <<(Field 1)>> )",
                UploadPlaceholderConverter.ToLongFormat(upload.PreUploadRunCommand ?? string.Empty, sourceFields));
            
            Upload_PropertyGrid.AddBrowsableProperty("Run Post Upload Application", RUN_COMMAND_SECTION,
                "The fully qualified path to the application to run after upload (e.g. C:\\bin\\Backup.bat <<(Field 1)>> )",
                UploadPlaceholderConverter.ToLongFormat(upload.PostUploadRunCommand ?? string.Empty, sourceFields));
        
            // The stored window state is mapped to an index into WINDOW_STATE_NAMES, and the first
            // name is the default.
            Upload_PropertyGrid.AddLookupProperty("Application State", RUN_COMMAND_SECTION,"The initial window state for the application run pre/post upload",
                WINDOW_STATE_NAMES[Desktop.Common.FormUtil.WindowStateValueToIndex(upload.RunCommandApplicationState)], WINDOW_STATE_NAMES,
                WINDOW_STATE_NAMES[0]);

            // A KFI name that is no longer in the configuration is shown as "(none)".
            string kfiValue = _appContext.AppConfig.Kfis.ItemOrNullByName(upload.SourceKfi.Name)?.Name ?? "(none)";
            Upload_PropertyGrid.AddLookupProperty("Column names from", INDEX_PARAMS_SECTION, "Select the KFI to use for the index file's column names", kfiValue, kfiNames, kfiNames[0]);
            // Shows the stored zero-based index plus one, with anything below -1 clamped first.
            // For example, -1 shows 0 (automatic), 0 shows 1, and -5 also shows 0.
            Upload_PropertyGrid.AddTextProperty("Index File Number", INDEX_PARAMS_SECTION, "Select the index file to use (Enter 1, 2 or 3, etc to specify the KFI output file to use - Use 0 to automatically choose a file)",
                (Math.Max(-1, upload.KfiFileIndex) + 1).ToString(), "1", TextBoxValidations.PositiveInteger, "");

            // The stored file type is turned into its display name, and CSV is the default.
            Upload_PropertyGrid.AddLookupProperty(INDEX_FILE_TYPE_PROPERTY_ID, INDEX_PARAMS_SECTION, "The type of index file (CSV or XML)", IndexFileTypeToName(upload.SourceFileType), INDEX_FILE_TYPES, CSV_INDEX_FILE_TYPE, displayName: "Index File Type");
            Upload_PropertyGrid.AddTextProperty(XML_RECORD_MAPPING_PROPERTY_ID, INDEX_PARAMS_SECTION, "The XPath query to use to find record entires, leave blank if expecting only a single record entry per index file",
                upload.DocumentXmlMapping, displayName: "Xml Record Mapping");
            Upload_PropertyGrid.AddTextProperty("Field Delimiter", INDEX_PARAMS_SECTION, "The character used to separate fields in the index file",
                upload.FieldDelimiter, ",");
            Upload_PropertyGrid.AddCheckBoxProperty("KeepIndexFile", INDEX_PARAMS_SECTION, "Keep the index file allowing for further processing",
                upload.KeepIndexFile, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT, "Keep");
            Upload_PropertyGrid.AddCheckBoxProperty("Process backwards", INDEX_PARAMS_SECTION, "Read the index records in reverse order",
                upload.ReverseFile, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT);
            Upload_PropertyGrid.AddTextProperty("Field Count Override", INDEX_PARAMS_SECTION, "Override the number of Input Fields displayed",
                upload.InputFieldCountOverride.ToString(), "0", TextBoxValidations.PositiveInteger);
        
            Upload_PropertyGrid.Properties.AddButtonProperty(UPLOAD_CONDITION_PROPERTY_ID, INDEX_PARAMS_SECTION, "Edit the upload condition settings",
                ConditionButtonDisplayText(), "Upload Condition", browsable: true, required: true);

            // A chained upload that no longer exists in the configuration is shown as "(none)".
            var chainToValue = _appContext.AppConfig.Uploads.ContainsName(upload.ChainToUpload.Name) ? _appContext.AppConfig.Uploads[upload.ChainToUpload.Name].Name : "(none)";
            Upload_PropertyGrid.AddLookupProperty("Pass to Upload", INDEX_PARAMS_SECTION, "Select the Upload to run after this Upload", chainToValue, uploadNames, uploadNames[0]);

            // The enum's integer value indexes the naturally sorted SOURCE_TYPES array, and the
            // first entry is the default.
            Upload_PropertyGrid.AddLookupProperty("Source Type", INDEX_PARAMS_SECTION, "Select whether to upload from a single index file or to upload all the index files in a folder",
                sourceTypes[(int) upload.SourceType], sourceTypes, sourceTypes[0]);
            Upload_PropertyGrid.AddBrowsableProperty("Source Folder", INDEX_PARAMS_SECTION, "Select the folder containing index files to be used when the Folder source type is selected",
                upload.SourceFolder, browseButtons: PropertyBrowseButtons.Folder);
            Upload_PropertyGrid.AddTextProperty("Source Filter", INDEX_PARAMS_SECTION, "Select the index file name filter (e.g \"*.txt|*.csv\") to be used when the Folder source type is selected", upload.SourceFilter, "*.txt");
            // The delay is kept as seconds and limited to positive integers in the editor.
            Upload_PropertyGrid.AddTextProperty("Delay", DOCUMENT_PARAMS_SECTION, "The seconds to wait before processing the next document", upload.DelayInterval.ToString(), "0", TextBoxValidations.PositiveInteger);
            Upload_PropertyGrid.AddCheckBoxProperty("KeepDocument", DOCUMENT_PARAMS_SECTION, "Retain the document after processing is complete",
                upload.KeepUploadFile, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT, "Keep");
            Upload_PropertyGrid.AddLookupProperty("Convert File Format To", DOCUMENT_PARAMS_SECTION, "Convert the output file format during upload to",
                upload.ConvertFileFormatTo, FILE_FORMATS, FILE_FORMATS[0]);
            Upload_PropertyGrid.AddLookupProperty("OCR Language", DOCUMENT_PARAMS_SECTION, "OCR Language", upload.OcrLanguage, ocrLanguages, "English");

            // Checked only when the mode equals ExtractPdfTextModes.Check. The default is checked.
            Upload_PropertyGrid.AddCheckBoxProperty("ExtractPdfText", DOCUMENT_PARAMS_SECTION, "Any existing PDF text included with the source document will be used when creating the output document",
                upload.ExtractPdfText == ExtractPdfTextModes.Check, true, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT, "Use existing PDF Text");
            Upload_PropertyGrid.AddTextProperty("PDF Import Resolution Min", DOCUMENT_PARAMS_SECTION, "PDF Import Resolution Min",
                upload.PdfImportResolutionMin.ToString(), "300", TextBoxValidations.PositiveInteger);
            Upload_PropertyGrid.AddTextProperty("PDF Import Resolution Max", DOCUMENT_PARAMS_SECTION, "PDF Import Resolution Max",
                upload.PdfImportResolutionMax.ToString(), "300", TextBoxValidations.PositiveInteger);
            Upload_PropertyGrid.AddLookupProperty("PDF Format", DOCUMENT_PARAMS_SECTION, "Save PDFs using this format, default is PDF 1.4. We only recommend using PDF/A options when long term archival is required",
                PdfFormatNames.FromEnum(upload.PdfFormat), PdfFormatNames.All, "PDF 1.4");
            Upload_PropertyGrid.AddTextProperty("PDF JPEG Quality", DOCUMENT_PARAMS_SECTION, "Higher percentages will improve quality but will also result in larger files",
                upload.PdfJpegQuality.ToString(), "75", TextBoxValidations.PositiveInteger);
            Upload_PropertyGrid.AddCheckBoxProperty("Fast Open PDF", DOCUMENT_PARAMS_SECTION, "Output PDF that can start display pages before the entire document has been downloaded", upload.FastOpenPdf, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT);

            Upload_PropertyGrid.AddCheckBoxProperty("Halt on error", LOG_PARAMS_SECTION, "Stop processing the upload when an error occurs", upload.HaltOnError, true, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT);
            Upload_PropertyGrid.AddCheckBoxProperty("Log to a single file", LOG_PARAMS_SECTION, "Use a single log file (instead of one log file per index file)", upload.SingleLogFile, true, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT);
            Upload_PropertyGrid.AddBrowsableProperty("Log Folder", LOG_PARAMS_SECTION, "Folder to write Log files to (Leave blank to write log files to the index file's folder)", upload.LogFolder, browseButtons: PropertyBrowseButtons.Folder);
            Upload_PropertyGrid.AddCheckBoxProperty("Email Error Report", LOG_PARAMS_SECTION, "Email a report of any errors that occur during upload", upload.EmailErrorReport, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT);
            Upload_PropertyGrid.AddTextProperty("Email Address", LOG_PARAMS_SECTION, "The email address to send the error report to. (SMTP settings are configured via Workstation Options)", upload.ErrorEmailAddress);

            Upload_PropertyGrid.AddCheckBoxProperty(USE_MARKUP_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Enable this to apply a text markup to the upload document before it is uploaded",
                upload.UseMarkup, false, CHECKED_PROPERTY_TEXT, UNCHECKED_PROPERTY_TEXT, "Use Markup");
            Upload_PropertyGrid.AddTextProperty(MARKUP_TEXT_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Enter the text to be used for the markup", upload.MarkupText, displayName: "Markup Text");
            Upload_PropertyGrid.AddBrowsableProperty(FONT_NAME_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Select the font name to be used for the markup text", upload.MarkupFontName, "Arial", browseOnly: true, displayName: "Font Name");
            Upload_PropertyGrid.AddBrowsableProperty(FONT_SIZE_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Select the font size to be used for the markup text", upload.MarkupFontSize.ToString(), "11", browseOnly: true, displayName: "Font Size");
            Upload_PropertyGrid.AddBrowsableProperty(FONT_STYLE_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Select the font style to be used for the markup text", Converters.FontStyleConverter.ToName(upload.MarkupFontStyle), "Regular", browseOnly: true, displayName: "Font Style");
            // Builds the colour list from every MarkupForeColours value through the mapper.
            // Black's mapped name is the default.
            var forecolours = _markupForeColourMapper.Lookup(Enum.GetValues(typeof(MarkupForeColours)).Cast<MarkupForeColours>()).ToArray();
            Upload_PropertyGrid.AddLookupProperty(MARKUP_FORE_COLOUR_ID, MARKUP_PARAMS_SECTION, "Select the colour of the markup text", _markupForeColourMapper[upload.MarkupForeColour], forecolours, _markupForeColourMapper[MarkupForeColours.Black], displayName: "Text Colour");
            Upload_PropertyGrid.AddLookupProperty(MARKUP_BACK_COLOUR_ID, MARKUP_PARAMS_SECTION, "Select how the background of the markup appears", Converters.BackColourConverter.ToName(upload.MarkupBackColour), Converters.BackColourConverter.GetNames(), Converters.BackColourConverter.ToName(MarkupBackColours.Transparent), displayName: "Back Colour");
            // Integer validation allows any whole number. 0 means all pages, and a positive number
            // picks one page.
            Upload_PropertyGrid.AddTextProperty(MARKUP_PAGE_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Specify the page number that the markup will be applied to ( 0 = All Page; >0 = Specific Page)", upload.MarkupPage.ToString(), "0", textValidation: TextBoxValidations.Integer, displayName: "Page");
            // The single stored MarkupJustification is shown as two lookups, one for the
            // horizontal part and one for the vertical part, each with its own name list.
            var horizontalJustifications = Converters.JustificationPositionConverter.GetNames(Core.Imaging.Annotations.JustificationTypes.Horizontal);
            Upload_PropertyGrid.AddLookupProperty(HORIZONTAL_ALIGN_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Select the horizontal justification to be used for the markup", Converters.JustificationPositionConverter.ToName(Core.Imaging.Annotations.JustificationTypes.Horizontal, upload.MarkupJustification), horizontalJustifications, "Left", displayName: "Horizontal Justification");
            var verticalJustifications = Converters.JustificationPositionConverter.GetNames(Core.Imaging.Annotations.JustificationTypes.Vertical);
            Upload_PropertyGrid.AddLookupProperty(VERTICAL_ALIGN_PROPERTY_ID, MARKUP_PARAMS_SECTION, "Select the vertical justification to be used for the markup", Converters.JustificationPositionConverter.ToName(Core.Imaging.Annotations.JustificationTypes.Vertical, upload.MarkupJustification), verticalJustifications, "Top", displayName: "Vertical Justification");
        }
        catch (Exception e)
        {
            // Rows added before the failure stay in the grid, and the later rows are missing.
            _logger.LogError("{ex}", e);
        }
    }
}
