/*
 * Moves one upload's configuration between the saved settings and this form's controls. SetupForm
 * prepares the form once: it builds the colour name mapper, picks a fallback browse folder and
 * defines the eight field grid columns. LoadSettings reads the current upload, clears cached
 * integration state and resolves the integration and action provider. It then fills the property
 * grid through LoadProperties, maps the document path source to a combo index and loads the field
 * rows. SaveSettings goes the other way: it writes grid properties, output properties, the
 * document path and fields back onto the same upload, then serialises all application settings.
 * _currentInputSource and _uploadCondition are set during loading and read during saving, so
 * LoadSettings must run before SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.Parts;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Data;
using PriraTor.Desktop.Integrations.UI.WinForms;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.Uploads.Imaging.Converters;
using PriraTor.Desktop.Uploads.UI.WinForms.Converters;
using PriraTor.Desktop.Uploads.UI.WinForms.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Environment;
using PriraTor.Integrations.Client;
using PriraTor.Kfis;
using PriraTor.Placeholders;
using PriraTor.Primitives.Drarivan.ImagXpress9;
using PriraTor.Primitives.Extensions;
using PriraTor.Uploads;
using PriraTor.Uploads.Placeholders;
using PriraTor.Uploads.Processing;
using PriraTor.Uploads.Sources;
using PriraTor.Uploads.UploadActions;
using PriraTor.Xml;
using PropertyGrid = System.Windows.Forms.PropertyGrid;
using TreeView = System.Windows.Forms.TreeView;
using UploadFieldSorted = PriraTor.Uploads.UploadFieldRow;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    // ReSharper disable once InconsistentNaming
    internal partial class Upload_Form : FenveTia, IUploadEvents
    {
        /// <summary>
        /// Prepares the controls before any upload is loaded and returns true on every path; the
        /// grid columns built here are the ones later row binding relies on.
        /// </summary>
        private bool SetupForm()
        {
            Upload_ComboBox.Enabled = false;

            if (_appContext.License.IsProEvaluation)
                SetEvaluationMode();

            SetSplitterDistances();

            // Holds each MarkupForeColours value with its enum name. SaveCommonProperties looks up
            // the colour text shown in the property grid through this mapper to get the value it
            // stores.
            _markupForeColourMapper = new ValueMapper<MarkupForeColours, string>();

            foreach (MarkupForeColours markup_fore_colour in Enum.GetValues(typeof(MarkupForeColours)))
                _markupForeColourMapper.Add(markup_fore_colour, Enum.GetName(typeof(MarkupForeColours), markup_fore_colour));

            var job = SettingsUtil.CurrentJob(_appContext);
            var jobPlaceholderReplacer = JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);

            // The job's output directory is expanded and placeholder-replaced twice, once to test
            // it and once to store it. If that folder does not exist, the fallback becomes the
            // Output subfolder of CommonDataFolder (for example "C:\Data" gives "C:\Data\Output"),
            // and that folder is not checked for existence.
            if (Directory.Exists(jobPlaceholderReplacer.Replace(new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory))))
                _fallBackBrowsePath = jobPlaceholderReplacer.Replace(new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory));
            else
                _fallBackBrowsePath = Path.Combine(_appContext.CommonDataFolder, "Output");

            // Column 1: Document Path Combo
            DocumentPathSource_ComboBox.DisplayMember = nameof(SourceFieldRow.DisplayName);
            // The combo returns a row's Index as its value, not its display text; clearing
            // DataSource drops any earlier binding before new rows are supplied.
            DocumentPathSource_ComboBox.ValueMember = nameof(SourceFieldRow.Index);
            DocumentPathSource_ComboBox.DataSource = null;

            // Column 2: Upload field grid
            Field_GridView.DataSource = null;
            // With AutoGenerateColumns off, only the columns defined below appear, whatever
            // properties the bound rows have; users cannot add rows, so every row comes from bound
            // data.
            Field_GridView.AutoGenerateColumns = false;
            Field_GridView.AllowUserToOrderColumns = false;
            Field_GridView.AllowUserToResizeRows = false;
            Field_GridView.AllowUserToAddRows = false;

            // Define columns
            _sourceFieldColumn = new DataGridViewComboBoxColumn();
            // Cells bind to the row's SourceField property and hold a SourceFieldRow Index from
            // _sourceFieldRows, while the user sees its DisplayName.
            _sourceFieldColumn.Name = SOURCE_FIELD_COLUMN_NAME;
            _sourceFieldColumn.HeaderText = SOURCE_FIELD_COLUMN_NAME;
            _sourceFieldColumn.DataPropertyName = nameof(SourceFieldRow.SourceField);
            _sourceFieldColumn.DataSource = _sourceFieldRows;
            _sourceFieldColumn.DisplayMember = nameof(SourceFieldRow.DisplayName);
            _sourceFieldColumn.ValueMember = nameof(SourceFieldRow.Index);
            _sourceFieldColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _sourceFieldColumn.MinimumWidth = 60;
            _sourceFieldColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

            _staticValueColumn = new DataGridViewTextBoxColumn();
            // Edits the row's FieldValue, which is the literal value used when a field has no
            // source column.
            _staticValueColumn.Name = STATIC_VALUE_COLUMN_NAME;
            _staticValueColumn.HeaderText = STATIC_VALUE_COLUMN_NAME;
            _staticValueColumn.DataPropertyName = nameof(UploadFieldSorted.FieldValue);
            _staticValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _staticValueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _staticValueColumn.MinimumWidth = 60;

            _inputMappingColumn = new DataGridViewTextBoxColumn();
            // Has no DataPropertyName, so binding never fills it; it is read-only and hidden until
            // code changes that.
            _inputMappingColumn.Name = INPUT_MAPPING_COLUMN_NAME;
            _inputMappingColumn.HeaderText = INPUT_MAPPING_COLUMN_NAME;
            _inputMappingColumn.DataPropertyName = null;
            _inputMappingColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _inputMappingColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _inputMappingColumn.MinimumWidth = 60;
            _inputMappingColumn.ReadOnly = true;
            _inputMappingColumn.Visible = false;

            _targetFieldColumn = new DataGridViewTextBoxColumn();
            // Bound to TargetField and is the only text column here whose Resizable is set to
            // True.
            _targetFieldColumn.Name = TARGET_FIELD_COLUMN_NAME;
            _targetFieldColumn.HeaderText = TARGET_FIELD_COLUMN_NAME;
            _targetFieldColumn.DataPropertyName = nameof(UploadFieldSorted.TargetField);
            _targetFieldColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _targetFieldColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _targetFieldColumn.Resizable = DataGridViewTriState.True;
            _targetFieldColumn.MinimumWidth = 60;

            _fieldTypeColumn = new DataGridViewComboBoxColumn();
            // Binds to a property with the same name as the column constant; no item list is given
            // here, so the combo's choices must be assigned before cells can show values.
            _fieldTypeColumn.Name = FIELD_TYPE_COLUMN_NAME;
            _fieldTypeColumn.HeaderText = FIELD_TYPE_COLUMN_NAME;
            _fieldTypeColumn.DataPropertyName = FIELD_TYPE_COLUMN_NAME;
            _fieldTypeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _fieldTypeColumn.MinimumWidth = 60;
            _fieldTypeColumn.Resizable = DataGridViewTriState.False;
            _fieldTypeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

            _mandatoryColumn = new DataGridViewCheckBoxColumn();
            // Bound by the column-name constant and sized to fit its header only.
            _mandatoryColumn.Name = MANDATORY_COLUMN_NAME;
            _mandatoryColumn.HeaderText = MANDATORY_COLUMN_NAME;
            _mandatoryColumn.DataPropertyName = MANDATORY_COLUMN_NAME;
            _mandatoryColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            _mandatoryColumn.Resizable = DataGridViewTriState.False;

            _maximumLengthColumn = new DataGridViewTextBoxColumn();
            // AllCells sizing grows the column to its widest value from a 50-pixel starting width
            // and minimum.
            _maximumLengthColumn.Name = MAXIMUM_LENGTH_COLUMN_NAME;
            _maximumLengthColumn.HeaderText = MAXIMUM_LENGTH_COLUMN_NAME;
            _maximumLengthColumn.DataPropertyName = nameof(UploadFieldSorted.MaximumLength);
            _maximumLengthColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _maximumLengthColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _maximumLengthColumn.Resizable = DataGridViewTriState.False;
            _maximumLengthColumn.MinimumWidth = 50;
            _maximumLengthColumn.Width = 50;

            _viewGroupColumn = new DataGridViewTextBoxColumn();
            // Unbound and read-only with a blank header, so its cell contents can only be set by
            // code.
            _viewGroupColumn.Name = "ViewGroup_Column";
            _viewGroupColumn.HeaderText = string.Empty;
            _viewGroupColumn.DataPropertyName = string.Empty;
            _viewGroupColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _viewGroupColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _viewGroupColumn.Resizable = DataGridViewTriState.False;
            _viewGroupColumn.MinimumWidth = 50;
            _viewGroupColumn.ReadOnly = true;

            // Clearing first means a repeated call does not duplicate columns. The order of the
            // Add calls is the left-to-right display order.
            Field_GridView.Columns.Clear();
            Field_GridView.Columns.Add(_sourceFieldColumn);
            Field_GridView.Columns.Add(_staticValueColumn);
            Field_GridView.Columns.Add(_inputMappingColumn);
            Field_GridView.Columns.Add(_targetFieldColumn);
            Field_GridView.Columns.Add(_fieldTypeColumn);
            Field_GridView.Columns.Add(_mandatoryColumn);
            Field_GridView.Columns.Add(_maximumLengthColumn);
            Field_GridView.Columns.Add(_viewGroupColumn);

            // Widths are applied only after all eight columns are in the grid.
            SetColumnWidths();
            FillColumnWidths();

            FieldNavigation_BreadcrumbsControl.Visible = false;
            return true;
        }

        /// <summary>
        /// Returns false when validation errors were collected or an exception was thrown. Settings
        /// are serialised before the errors are reported, so a save with errors still writes
        /// everything that was assigned, such as an invalid document path mapping. Upload fields
        /// that fail conversion keep their previous saved value.
        /// </summary>
        private bool SaveSettings()
        {
            var result = true;

            try
            {
                var upload = SettingsUtil.CurrentUpload(_appContext);

                _logger.LogInformation("Saving changes to Upload '" + upload.Name + "' Uid=" + upload.Meta.Uid);

                // store the index filename in case user changes field delimiter and needs to reload it
                upload.InputTextFile = new PathSetting(IndexFilePath);

                // If neither sort item is checked, the stored sort method stays unchanged.
                if (SortByDefault_ToolStripMenuItem.Checked)
                    upload.UploadFieldSortMethod = UploadFieldSortMethods.Default;
                else if (SortByTargetField_ToolStripMenuItem.Checked)
                    upload.UploadFieldSortMethod = UploadFieldSortMethods.TargetField;

                // Only SaveCommonProperties and SaveUploadFields add to this list;
                // SaveOutputProperties reports nothing here.
                var validation_errors = new List<string>();

                SaveCommonProperties(upload, validation_errors);
                SaveOutputProperties(upload);
                SaveUploadFields(upload, validation_errors);

                // Writes back the condition that LoadSettings copied out of the upload with
                // DeepClone.
                upload.Condition = _uploadCondition.DeepClone();

                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                // The SMTP warning is shown at most once per form instance, and only when email
                // reports are on and any of the three SMTP values is empty.
                if (upload.EmailErrorReport && !SmtpConfigured(_appContext.AppConfig) && !_configureSmtpWarningShown)
                {
                    LoggingNotification.LogWarningAndShowUser("Email Error Report functionality requires SMTP settings to be configured in the Workstation Options");
                    _configureSmtpWarningShown = true;
                }

                // Errors are joined as a bulleted list, for example "* A\n* B" for two errors,
                // below a header naming the upload.
                if (validation_errors.Any())
                {
                    result = false;

                    LoggingNotification.LogWarningAndShowUser("The following errors occurred whilst saving the '" + upload.Name + "' Upload:"
                        + "\n\n"
                        + "* " + string.Join("\n* ", validation_errors));
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and no message box appears; callers see just the
                // false result.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
        /// <summary>
        /// All three values must be non-empty; a value made only of spaces still counts as
        /// configured.
        /// </summary>
        private static bool SmtpConfigured(ApplicationConfiguration app_config)
        {
            return !string.IsNullOrEmpty(app_config.SmtpHost)
                && !string.IsNullOrEmpty(app_config.SmtpSendersName)
                && !string.IsNullOrEmpty(app_config.SmtpReplyAddress);
        }

        /// <summary>
        /// Builds the document path mapping from the selected source row, then converts the grid's
        /// field rows. Both steps report problems through validation_errors instead of throwing.
        /// </summary>
        private void SaveUploadFields(UploadConfiguration upload, List<string> validation_errors)
        {
            var documentPathSourceRow = DocumentPathSource_ComboBox.SelectedItem as SourceFieldRow;
            var dst = new UploadDocumentPathMapping { ValueSource = documentPathSourceRow.ValueType };

            // Literal stores the text box value as a path, and all three XML sources store the
            // same text box value as their mapping. CSV stores the row's column index, and None
            // sets only ValueSource.
            switch (documentPathSourceRow.ValueType)
            {
                case UploadFieldSources.Literal:
                    dst.StaticValue = new PathSetting(DocumentPathStaticValue);
                    break;

                case UploadFieldSources.XmlProperty:
                case UploadFieldSources.XmlAttribute:
                case UploadFieldSources.XmlElement:
                    dst.XmlMapping = DocumentPathStaticValue;
                    break;

                case UploadFieldSources.Csv:
                    dst.CsvColumnIndex = documentPathSourceRow.CsvColumnIndex;
                    break;
            }

            upload.DocumentPathMapping = dst;

            // The mapping is assigned to the upload before it is validated, so an invalid mapping
            // is still saved and only reported.
            if (!ValidateDocumentPathMapping(dst, out var validation_error))
                validation_errors.Add(validation_error);

            // Upload.Fields is replaced only on a full conversion; on failure it keeps its
            // previous list and the conversion errors are added instead.
            if (ConvertUploadFieldsToSettings(_rootFieldRow, false, out var fromGrid, out var uploadFieldErrors))
                upload.Fields = fromGrid.ToList();
            else
                validation_errors.AddRange(uploadFieldErrors);
        }

        /// <summary>
        /// Copies each common property from the property grid onto the upload, looking each one up
        /// by name and section and converting its text. Unparsable numbers fall back to
        /// per-property defaults.
        /// </summary>
        private void SaveCommonProperties(UploadConfiguration upload, List<string> validation_errors)
        {
            /* obtain common actions upload properties */
            upload.EdrmsTab = GetCurrentIntegrationId();
            upload.ConnectorActionId = Upload_PropertyGrid[ACTION_TYPE_PROPERTY_ID].Value;

            // FileNumber is shown 1-based, so subtracting 1 gives the 0-based index. The resulting
            // column names let the copy-to path and run commands be stored in short placeholder
            // form.
            var sourceColumnNames = EnsureSourceFieldNames(_currentInputSource!.ColumnNamesFrom, _currentInputSource.FileNumber - 1, _currentInputSource.CsvOverrideFieldCount);
            upload.OdbcCopyToPath = new PathSetting(UploadPlaceholderConverter.ToShortFormat(GetPropertyValue(COPY_TO_FOLDER_PROPERTY_ID, RUN_COMMAND_SECTION), sourceColumnNames));
            upload.PreUploadRunCommand = UploadPlaceholderConverter.ToShortFormat(GetPropertyValue("Run Pre Upload Application", RUN_COMMAND_SECTION), sourceColumnNames);
            upload.PostUploadRunCommand = UploadPlaceholderConverter.ToShortFormat(GetPropertyValue("Run Post Upload Application", RUN_COMMAND_SECTION), sourceColumnNames);
            // The state text is matched case-insensitively against WINDOW_STATE_NAMES, and the
            // index found is turned into a window state.
            upload.RunCommandApplicationState = (int)WindowStateIndexToValue(Array.FindIndex(WINDOW_STATE_NAMES, v => string.Equals(v, GetPropertyValue("Application State", RUN_COMMAND_SECTION), StringComparison.CurrentCultureIgnoreCase)));
            // Upload and KFI references are found by the displayed name. When no match is found,
            // both Name and Uid are stored as empty strings.
            var chainToUpload = _appContext.AppConfig.Uploads.ItemOrNullByName(GetPropertyValue("Pass to Upload", INDEX_PARAMS_SECTION));
            upload.ChainToUpload = new NamedObjectReference<UploadConfiguration> { Name = chainToUpload?.Name ?? string.Empty, Uid = chainToUpload?.Meta.Uid ?? string.Empty };
            var kfi = _appContext.AppConfig.Kfis.ItemOrNullByName(GetPropertyValue("Column names from", INDEX_PARAMS_SECTION));
            upload.SourceKfi = new NamedObjectReference<KfiConfiguration> { Name = kfi?.Name ?? string.Empty, Uid = kfi?.Meta.Uid ?? string.Empty };
            // The grid shows a 1-based number and the upload stores a 0-based index: "3" is saved
            // as 2. Unparsable text gives 0 - 1 = -1, which LoadSettings turns back into 0 through
            // Math.Max(-1, index) + 1.
            upload.KfiFileIndex = ToInt32(GetPropertyValue("Index File Number", INDEX_PARAMS_SECTION), 0) - 1;
            upload.SourceFileType = IndexFileTypeFromName(GetPropertyValue(INDEX_FILE_TYPE_PROPERTY_ID, INDEX_PARAMS_SECTION));
            upload.DocumentXmlMapping = GetPropertyValue(XML_RECORD_MAPPING_PROPERTY_ID, INDEX_PARAMS_SECTION);
            upload.FieldDelimiter = GetPropertyValue("Field Delimiter", INDEX_PARAMS_SECTION);
            // Checkbox-style properties are true only when their text equals CHECKED_PROPERTY_TEXT
            // exactly. "Process backwards" is the one read through GetPropertyChecked.
            upload.KeepIndexFile = GetPropertyValue("KeepIndexFile", INDEX_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.ReverseFile = GetPropertyChecked("Process backwards", INDEX_PARAMS_SECTION);
            upload.InputFieldCountOverride = ToInt32(GetPropertyValue("Field Count Override", INDEX_PARAMS_SECTION), 0);
            // The source type is the text's position in SOURCE_TYPES. Text not found gives -1, and
            // Math.Max turns that into 0, so unknown text saves as the first UploadSources value.
            var source_type = (UploadSources)Math.Max(0, Array.FindIndex(SOURCE_TYPES, v => string.Equals(v, GetPropertyValue("Source Type", INDEX_PARAMS_SECTION), StringComparison.CurrentCultureIgnoreCase)));
            upload.SourceType = source_type;
            upload.SourceFolder = GetPropertyValue("Source Folder", INDEX_PARAMS_SECTION);
            upload.SourceFilter = GetPropertyValue("Source Filter", INDEX_PARAMS_SECTION);
            upload.DelayInterval = ToInt32(GetPropertyValue("Delay", DOCUMENT_PARAMS_SECTION), 0);
            upload.KeepUploadFile = GetPropertyValue("KeepDocument", DOCUMENT_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.ConvertFileFormatTo = GetPropertyValue("Convert File Format To", DOCUMENT_PARAMS_SECTION);
            upload.OcrLanguage = GetPropertyValue("OCR Language", DOCUMENT_PARAMS_SECTION);
            upload.ExtractPdfText = GetPropertyValue("ExtractPdfText", DOCUMENT_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT ? ExtractPdfTextModes.ExtractAndSave : ExtractPdfTextModes.Disabled;
            // Unparsable resolutions default to 300. JPEG quality defaults to 75 and is limited to
            // 0 to 100, so "150" is stored as 100.
            upload.PdfImportResolutionMin = ToInt32(GetPropertyValue("PDF Import Resolution Min", DOCUMENT_PARAMS_SECTION), 300);
            upload.PdfImportResolutionMax = ToInt32(GetPropertyValue("PDF Import Resolution Max", DOCUMENT_PARAMS_SECTION), 300);
            upload.PdfJpegQuality = ToInt32(GetPropertyValue("PDF JPEG Quality", DOCUMENT_PARAMS_SECTION), 75).Clamp(0, 100);
            upload.PdfFormat = PdfFormatNames.ToEnum(GetPropertyValue("PDF Format", DOCUMENT_PARAMS_SECTION));
            upload.FastOpenPdf = GetPropertyValue("Fast Open PDF", DOCUMENT_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.HaltOnError = GetPropertyValue("Halt on error", LOG_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.SingleLogFile = GetPropertyValue("Log to a single file", LOG_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.LogFolder = new PathSetting(GetPropertyValue("Log Folder", LOG_PARAMS_SECTION));
            upload.EmailErrorReport = GetPropertyValue("Email Error Report", LOG_PARAMS_SECTION) == CHECKED_PROPERTY_TEXT;
            upload.ErrorEmailAddress = GetPropertyValue("Email Address", LOG_PARAMS_SECTION);
            upload.UseMarkup = Upload_PropertyGrid[USE_MARKUP_PROPERTY_ID].Checked;
            upload.MarkupText = Upload_PropertyGrid[MARKUP_TEXT_PROPERTY_ID].Value;
            upload.MarkupFontName = Upload_PropertyGrid[FONT_NAME_PROPERTY_ID].Value;
            // Font size text that does not parse as a decimal is stored as 0.
            upload.MarkupFontSize = decimal.TryParse(Upload_PropertyGrid[FONT_SIZE_PROPERTY_ID].Value, out var fontSize) ? fontSize : 0;
            upload.MarkupFontStyle = FontStyleConverter.FromName(Upload_PropertyGrid[FONT_STYLE_PROPERTY_ID].Value);
            upload.MarkupForeColour = _markupForeColourMapper[Upload_PropertyGrid[MARKUP_FORE_COLOUR_ID].Value];
            upload.MarkupBackColour = BackColourConverter.FromName(Upload_PropertyGrid[MARKUP_BACK_COLOUR_ID].Value);
            upload.MarkupPage = ToInt32(Upload_PropertyGrid[MARKUP_PAGE_PROPERTY_ID].Value, 0);
            // The horizontal and vertical positions are converted separately and combined with a
            // bitwise OR into one justification value.
            upload.MarkupJustification =
                JustificationPositionConverter.FromName(JustificationTypes.Horizontal, Upload_PropertyGrid[HORIZONTAL_ALIGN_PROPERTY_ID].Value) |
                JustificationPositionConverter.FromName(JustificationTypes.Vertical, Upload_PropertyGrid[VERTICAL_ALIGN_PROPERTY_ID].Value);
        }

        /// <summary>
        /// Only index 1 maps to Normal; every other index, including -1 for text that was not
        /// found, gives NoShow.
        /// </summary>
        private WindowStates WindowStateIndexToValue(int state_index)
        {
            switch (state_index)
            {
                case 1: return WindowStates.Normal;
                default: return WindowStates.NoShow;
            }
        }

        /// <summary>
        /// int.TryParse fails on null, empty, non-numeric or out-of-range text (for example
        /// "2147483648"), and each of these returns default_value.
        /// </summary>
        private int ToInt32(string value, int default_value) => int.TryParse(value, out var result) ? result : default_value;

        /// <summary>
        /// Rebuilds the property grid from the upload while _isLoadingProperties is true and
        /// drawing is suspended. The finally block clears the flag and resumes drawing even when
        /// loading fails. Exceptions are logged and swallowed, which can leave the grid partly
        /// filled.
        /// </summary>
        private void LoadProperties(UploadConfiguration upload, string integration_id, string upload_action_id)
        {
            try
            {
                _isLoadingProperties = true;

                SuspendDrawing(Upload_PropertyGrid);
                Upload_PropertyGrid.Clear();

                LoadCommonProperties(upload, integration_id, upload_action_id);
                LoadOutputProperties(upload);

                // Must follow LoadCommonProperties, because it reads the Source Type value that
                // call placed in the grid.
                EnableIndexFileGroupBox(Upload_PropertyGrid["Source Type"].Value);

                UpdateIndexProperties();

                // The enabled state of the markup properties follows the Use Markup checkbox as it
                // was just loaded.
                SetMarkupPropertiesEnabled(Upload_PropertyGrid[USE_MARKUP_PROPERTY_ID].Checked);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _isLoadingProperties = false;
                ResumeDrawing(Upload_PropertyGrid);
            }
        }

        /// <summary>
        /// Makes the current upload the form's working state. It resets cached integration objects,
        /// resolves the integration and action provider, and fills the property grid, document path
        /// combo and field grid. It ends by reselecting the saved index file.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                // Called with true here and with false in finally, so the closing call runs even
                // when loading throws.
                SetButtonsStatus(!_uploadIsRunning, true);

                var upload = SettingsUtil.CurrentUpload(_appContext);

                _upload = upload;

                _authenticationPresenter = new IntegrationAuthenticationDialogPresenter(_appContext.ConnectorServices, upload.Meta.Uid, _logger);

                _logger.LogInformation("Loading settings for Upload '{name}' Uid={uid}", upload.Name, upload.Meta.Uid);

                var integrationId = GetSavedIntegrationId(upload);
                var actionName = upload.ConnectorActionId ?? string.Empty;

                _isLicensed = IsLicensedForUploadType(integrationId);
                _uploadCondition = upload.Condition.DeepClone();

                // reset
                _isValidUploadTarget = false;
                _currentInputSource = null;
                _rootIndexRecord = null;
                _currentIntegration = null;
                _uploadActionProvider = null;
                _currentConnectionSettings = null;
                _connectionProfileSettings = null;
                _localConnectionSettings = null;
                _uploadOutputSettings = null;

                // The integration is loaded only when it exists under the UploadProvider filter;
                // otherwise _isValidUploadTarget stays false and the invalid-target warning is
                // shown below.
                if (_appContext.Integrations.IntegrationExistsFiltered(integrationId, IntegrationFilters.UploadProvider))
                {
                    var context = new IntegrationContext(
                        _appContext,
                        new WrappedWindowReference(this),
                        _itemProgressFactory,
                        UploadPlaceholderReplacerFactory.Create(upload, _appContext, _logger),
                        false)
                    {
                        PluginAdhocSettings = _upload.PluginSettings.SystemProperties
                    };

                    _logger.LogInformation("Loading integration by id: {integration}", integrationId);

                    _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integrationId, context, IntegrationFilters.UploadProvider);

                    if (_currentIntegration != null)
                    {
                        // actionName is passed by ref, so the name the provider lookup settles on
                        // is the one LoadProperties receives.
                        _uploadActionProvider = IntegrationManager.GetActionProviderByName(_currentIntegration.UploadProviders, ref actionName, _logger);
                        _isValidUploadTarget = _uploadActionProvider != null;
                    }
                }

                var sortMethod = upload.UploadFieldSortMethod;

                SortByDefault_ToolStripMenuItem.Checked = sortMethod == UploadFieldSortMethods.Default;
                SortByTargetField_ToolStripMenuItem.Checked = sortMethod == UploadFieldSortMethods.TargetField;

                // Converts the stored 0-based file index into the 1-based number the form uses: 2
                // becomes 3, and -1 or anything lower becomes 0.
                _currentInputSource = new InputSourceParams(upload.SourceKfi.Name, upload.SourceFileType, Math.Max(-1, upload.KfiFileIndex) + 1,
                                                                upload.FieldDelimiter ?? string.Empty, upload.InputFieldCountOverride, upload.DocumentXmlMapping, upload.ReverseFile);

                // The property grid is filled before the source field names are set and before the
                // document path and fields that use them.
                LoadProperties(upload, integrationId, actionName);

                SetSourceFieldNames(_currentInputSource);

                var documentPath = upload.DocumentPathMapping;

                // Combo positions are: 0 for None, 1 for Literal, 2 to 4 for the XML sources, and
                // the CSV column index plus 2 (column 0 gives 2). The same position therefore
                // means a CSV column or an XML source depending on which rows the combo holds.
                switch (documentPath.ValueSource)
                {
                    case UploadFieldSources.None:
                        DocumentPathSource = 0;
                        break;

                    case UploadFieldSources.Literal:
                        DocumentPathSource = 1;
                        DocumentPathStaticValue = (string)documentPath.StaticValue;
                        break;

                    case UploadFieldSources.Csv:
                        DocumentPathSource = documentPath.CsvColumnIndex + 2;
                        break;

                    case UploadFieldSources.XmlProperty:
                        DocumentPathSource = 2;
                        DocumentPathStaticValue = documentPath.XmlMapping;
                        break;

                    case UploadFieldSources.XmlAttribute:
                        DocumentPathSource = 3;
                        DocumentPathStaticValue = documentPath.XmlMapping;
                        break;

                    case UploadFieldSources.XmlElement:
                        DocumentPathSource = 4;
                        DocumentPathStaticValue = documentPath.XmlMapping;
                        break;

                    // An unknown source throws, and the catch below logs it, so the field grid and
                    // index file steps are skipped for that upload.
                    default:
                        throw new NotSupportedException($"Upload document path value source {documentPath.ValueSource} is not supported");
                }

                // Field rows are loaded only when an action provider was found; otherwise the grid
                // is left as it is and a warning names the integration.
                if (_isValidUploadTarget)
                {
                    var rootField = LoadUploadFieldSet(upload, true);
                    SetUploadFields(rootField);
                }
                else
                {
                    DisplayInvalidTargetWarning(integrationId);
                }

                // Reselects the index file that SaveSettings stored, so a changed field delimiter
                // can be applied by reloading that same file.
                SelectIndexFile((string)upload.InputTextFile);
            }
            catch (Exception ex)
            {
                // Any exception is logged with its details and not rethrown, and the finally block
                // still restores the button state.
                _logger.LogError(ex, "{ex}", ex);
            }
            finally
            {
                SetButtonsStatus(!_uploadIsRunning, false);
            }
        }
    }
}
