/*
 * Moves line-item grid settings between the stored profile configuration and the editable view
 * models, shows the selected column's settings on its property grid, and rebuilds the document
 * combo boxes. LoadAllInputDocumentSettings and LoadAllOutputDocumentSettings rebuild
 * _inputDocuments and _outputDocuments from _profileManager, one view model per stored document,
 * turning null strings and lists into empty ones. While loading output columns, the code resolves
 * each column's integration and keeps the wrapper, browse provider and loaded settings on the
 * column view model. SaveOutputColumnSettings later reads those stored objects to write
 * integration settings back, and LoadOutputColumnIntegrationSettings reads them to build the eDRMS
 * category. The refresh and load methods raise the form's _refreshing… and _loading… flags around
 * their combo box and property grid changes, and lower them before returning.
 */
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    /// <summary>
    /// PriraTor Line Item Grid configuration editor.
    /// </summary>
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        /// <summary>
        /// Makes the stored column list the same length as the view model's, then copies every
        /// column by position, so view model column c always overwrites stored column c. For
        /// example, with 5 stored columns and 3 local ones, the last two stored columns are removed
        /// and the first three are overwritten. Stored column objects are reused rather than
        /// recreated, so any property this method does not assign keeps the value it already had.
        /// </summary>
        private void SaveOutputColumnSettings(GridOutputDocumentConfiguration output_document, GridOutputDocumentViewModel local_document_settings)
        {
            // resize the output document's columns collection
            while (output_document.Columns.Count > local_document_settings.Columns.Count)
            {
                // Trimming from the end keeps the indices of the remaining columns unchanged, so
                // they still line up with the view model's columns.
                output_document.Columns.RemoveAt(output_document.Columns.Count - 1);
            }

            while (output_document.Columns.Count < local_document_settings.Columns.Count)
            {
                // Appended columns start as default configurations, and the copy loop below fills
                // them in.
                GridOutputColumnConfiguration new_column = new GridOutputColumnConfiguration();
                output_document.Columns.Add(new_column);
            }

            // save the document's settings, adding new columns as necessary
            for (int c = 0; c < local_document_settings.Columns.Count; c++)
            {
                GridOutputColumnConfiguration output_column = output_document.Columns[c];
                // From here on, each assignment copies one view model property onto the
                // configuration at the same index.
                output_column.Name = local_document_settings.Columns[c].Name;
                output_column.Description = local_document_settings.Columns[c].Description;
                output_column.ReadOnly = local_document_settings.Columns[c].ReadOnly;
                output_column.AllowMapping = local_document_settings.Columns[c].AllowMapping;
                output_column.AlternateSource = local_document_settings.Columns[c].Source;
                output_column.StaticValue = local_document_settings.Columns[c].StaticValue;
                output_column.DisplayedCheckValue = local_document_settings.Columns[c].DisplayedCheckValue;
                output_column.AllowBlankReferences = local_document_settings.Columns[c].AllowBlankReferences;
                output_column.LookupDataSource = local_document_settings.Columns[c].LookupDataSource;
                output_column.SqlQuery = local_document_settings.Columns[c].SqlQuery;
                output_column.DefaultValue = local_document_settings.Columns[c].DefaultValue;
                output_column.UseReplaceRegexes = local_document_settings.Columns[c].UseReplaceRegexes;
                // The view model holds the replace regexes as one string, built by
                // RegexPairsToString on load, and it is split back into a list of pairs here.
                output_column.ReplaceRegexes = local_document_settings.Columns[c].ReplaceRegexes.RegexPairsFromString().ToList();
                output_column.FormatType = local_document_settings.Columns[c].FormatType;
                output_column.FormatRegex = local_document_settings.Columns[c].FormatRegex;
                output_column.TotalValidationType = local_document_settings.Columns[c].TotalValidationType;
                output_column.TotalValidationText = local_document_settings.Columns[c].TotalValidationText;
                output_column.TotalValidationQuery = local_document_settings.Columns[c].TotalValidationQuery;
                output_column.ValidationDataSource = local_document_settings.Columns[c].ValidationDataSource;
                output_column.ValueValidationType = local_document_settings.Columns[c].ValueValidationType;
                output_column.ValueValidationText = local_document_settings.Columns[c].ValueValidationText;
                output_column.ValueValidationQuery = local_document_settings.Columns[c].ValueValidationQuery;
                output_column.Hide = local_document_settings.Columns[c].Hide;
                output_column.AllowCalculations = local_document_settings.Columns[c].AllowCalculations;
                output_column.IgnoreConfidence = local_document_settings.Columns[c].IgnoreConfidence;
                output_column.AggregateMethod = local_document_settings.Columns[c].AggregateMethod;
                output_column.AggregateConcatenationText = local_document_settings.Columns[c].AggregateConcatenationText;
                // Search settings are written to DbSearch only for ColumnLookup columns or when
                // search columns exist. In any other case, the DbSearch of a reused configuration
                // is left as it was.
                if (local_document_settings.Columns[c].Source == CellValueSources.ColumnLookup ||
                    local_document_settings.Columns[c].SearchSettings.Columns.Count > 0)
                {
                    local_document_settings.Columns[c].SearchSettings.ApplyToDbSearchColumns(output_column.DbSearch);
                }
                output_column.AlternativeEdrms = local_document_settings.Columns[c].AlternateEdrmsId;
                output_column.ConnectorBrowseActionId = local_document_settings.Columns[c].ConnectorBrowseActionId;

                // called if there is a eDRMS selected for this column
                if (local_document_settings.Columns[c].Source == CellValueSources.LocationOffsetLookup ||
                    (local_document_settings.Columns[c].Source == CellValueSources.AlternateEdrmsLookup
                     && !string.IsNullOrEmpty(local_document_settings.Columns[c].AlternateEdrmsId)))
                {
                    // try to save any generic connection and action settings
                    if (local_document_settings.Columns[c].IntegrationWrapper != null)
                    {
                        // The context's ad hoc plugin settings come from the same output column
                        // that the settings are saved into.
                        var context = new IntegrationContext(
                            _appContext,
                            new WrappedWindowReference(this),
                            _itemProgressFactory,
                            _placeholderReplacer,
                            false) { PluginAdhocSettings = output_column.PluginSettings.SystemProperties };

                        // save connection settings (can be null if there are no connection settings)
                        if (local_document_settings.Columns[c].IntegrationConnectionSettings != null)
                        {
                            _logger.LogInformation(
                                $"Saving integration connection settings for output column #{c + 1}");
                            // The container is built for this output column, so the saved
                            // connection settings go to that column's configuration.
                            ConnectionSettingsContainer connection_settings = new ConnectionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            local_document_settings.Columns[c].IntegrationWrapper.SaveConnectionSettings(context, connection_settings, local_document_settings.Columns[c].IntegrationConnectionSettings);
                        }

                        // save action settings (can be null if there are no action settings)
                        if (local_document_settings.Columns[c].IntegrationBrowseProvider != null && local_document_settings.Columns[c].IntegrationBrowseSettings != null)
                        {
                            _logger.LogInformation(
                                $"Saving integration browse settings for output column #{c + 1}");
                            ActionSettingsContainer action_settings = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            local_document_settings.Columns[c].IntegrationBrowseProvider.SaveSettings(context, action_settings, local_document_settings.Columns[c].IntegrationBrowseSettings);
                        }
                    }
                    else
                    {
                        // The wrapper is null when loading found the integration missing or
                        // unlicensed. In that case the column's stored integration settings are
                        // left unchanged.
                        _logger.LogWarning(
                            $"Output Column #{c + 1}: Not saving integration settings");
                    }
                }
            }
        }

        /// <summary>
        /// Discards the current input view models and rebuilds them, in profile order, from
        /// _profileManager.InputDocuments. Null strings become empty strings and null lists become
        /// new empty lists, so the editor never has to handle null for these values.
        /// </summary>
        private void LoadAllInputDocumentSettings()
        {
            _inputDocuments.Clear();

            foreach (GridInputDocumentConfiguration input_document in _profileManager.InputDocuments)
            {
                GridInputDocumentViewModel local_document_settings = new GridInputDocumentViewModel();

                // read in the document-level settings
                local_document_settings.Uid = input_document.Uid;
                local_document_settings.Name = input_document.Name ?? string.Empty;
                local_document_settings.Description = input_document.Description ?? string.Empty;
                local_document_settings.FilterTag = input_document.FilterTag ?? string.Empty;

                // only want to apply this if there is something set, otherwise
                // it will take it as set actually not
                if (!input_document.OutputDocument.IsEmpty)
                {
                    // The reference is resolved to one of the output document view models. Because
                    // of that, the output documents need to be loaded when this runs for the
                    // result to match.
                    local_document_settings.OutputDocument = GetOutputDocumentSettingsOrNullByNamedReference(input_document.OutputDocument);
                }
                
                local_document_settings.GridBottomPattern = input_document.GridBottomPattern ?? string.Empty;
                local_document_settings.GridBottomWhitespace = input_document.GridBottomWhitespace;
                local_document_settings.LastPagePattern = input_document.LastPagePattern ?? string.Empty;
                local_document_settings.IgnoreRowPattern = input_document.IgnoreRowPattern ?? string.Empty;
                local_document_settings.RememberColumns = input_document.RememberColumns;
                local_document_settings.ColumnLocations = input_document.ColumnLocations ?? new List<decimal>();
                local_document_settings.RememberRows = input_document.RememberRows;
                local_document_settings.RowDistances = input_document.RowDistances ?? new List<int>();
                local_document_settings.MaxRows = input_document.MaxRows;
                local_document_settings.GridType = input_document.GridType;
                // A null data source stays null through the null-conditional call.
                local_document_settings.LookupDataSource = input_document.DataSource?.DeepClone();
                local_document_settings.SkipEndPages = input_document.SkipEndPages;
                local_document_settings.SkipStartPages = input_document.SkipStartPages;

                local_document_settings.SqlQuery = input_document.SqlQuery;
                local_document_settings.AlternativeConnectorId = input_document.AlternativeConnectorId;
                local_document_settings.AutoMergeTemplateMode = input_document.AutoMergeTemplateMode;
                local_document_settings.ConnectorActionId = input_document.ConnectorActionId;
                local_document_settings.ConnectionProfileReference = input_document.ConnectionProfileReference?.DeepClone();
                // The connector settings are copied into the collection that the new view model
                // already holds, instead of replacing that collection.
                input_document.ConnectorSettings.CopyItemsTo(local_document_settings.ConnectorSettings, true);
                local_document_settings.XmlFilePath = input_document.XmlFilePath;
                local_document_settings.XmlXPath = input_document.XmlXPath;
                local_document_settings.FirstPageStats = input_document.FirstPageStats;
                local_document_settings.MiddlePageStats = input_document.MiddlePageStats;
                local_document_settings.LastPageStats = input_document.LastPageStats;

                // read in the columns
                LoadAllInputColumnSettings(input_document, local_document_settings);

                // save the document
                _inputDocuments.Add(local_document_settings);
            }
        }

        /// <summary>
        /// Replaces the view model's Columns with a new list that has one entry per stored input
        /// column, in the same order, so a column index means the same column in both. Null strings
        /// become empty strings. A null regex list becomes an empty list, and any null entries
        /// become empty strings before the list is joined into one string.
        /// </summary>
        private void LoadAllInputColumnSettings(
            GridInputDocumentConfiguration input_document,
            GridInputDocumentViewModel local_document_settings)
        {
            local_document_settings.Columns = input_document.Columns.Select<GridInputColumnConfiguration, GridInputColumnViewModel>(
                input_column => new GridInputColumnViewModel()
                {
                    Name = input_column.Name ?? string.Empty,
                    Description = input_column.Description ?? string.Empty,
                    DisplayName = input_column.DisplayName ?? string.Empty,
                    GridBottomPattern = input_column.GridBottomPattern ?? string.Empty,
                    OutputColumnIndex = input_column.OutputColumnIndex,
                    FormatType = input_column.FormatType,
                    FormatRegex = input_column.FormatRegex ?? string.Empty,
                    ValueValidationType = input_column.ValueValidationType,
                    ValueValidationText = input_column.ValueValidationText ?? string.Empty,
                    IgnoreRowPattern = input_column.IgnoreRowPattern ?? string.Empty,
                    UseReplaceRegexes = input_column.UseReplaceRegexes,
                    ReplaceRegexes =
                        (input_column.ReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty().RegexPairsToString(),
                    WordLocations = input_column.WordLocations ?? new List<decimal>()
                }).ToList();
        }

        /// <summary>
        /// A value of -1 means no input column is selected, and then nothing is loaded. Any other
        /// value is used directly as an index into document.Columns.
        /// </summary>
        private void LoadCurrentInputColumnProperties(GridInputDocumentViewModel document)
        {
            if (_currentInputColumn > -1)
                LoadInputColumnProperties(document, _currentInputColumn);
        }

        /// <summary>
        /// Fills InputColumn_PropertyGrid from one column of the given document. The format regex
        /// is written only for the Regex format type. For any other type, that cell keeps whatever
        /// it showed before.
        /// </summary>
        private void LoadInputColumnProperties(GridInputDocumentViewModel document, int column_index)
        {
            try
            {
                // The flag is raised for the whole fill and lowered in finally, so it is cleared
                // even when an assignment throws.
                _loadingInputColumn = true;

                // fill in values
                InputColumn_PropertyGrid[DESCRIPTION_ID].Value = document.Columns[column_index].Description;
                InputColumn_PropertyGrid[DISPLAY_NAME_ID].Value = document.Columns[column_index].DisplayName;
                InputColumn_PropertyGrid[GRID_BOTTOM_PATTERN].Value = document.Columns[column_index].GridBottomPattern;
                InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value = CellFormatTypeToName(document.Columns[column_index].FormatType);
                if (document.Columns[column_index].FormatType == CellFormatTypes.Regex)
                {
                    InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = document.Columns[column_index].FormatRegex;
                }
                InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(document.Columns[column_index].ValueValidationType);
                InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value = document.Columns[column_index].ValueValidationText;
                InputColumn_PropertyGrid[IGNORE_ROW_PATTERN].Value = document.Columns[column_index].IgnoreRowPattern;
                InputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked = document.Columns[column_index].UseReplaceRegexes;
                InputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value = document.Columns[column_index].ReplaceRegexes;
            }
            catch (Exception ex)
            {
                // Exceptions, such as one from a column_index outside document.Columns, are logged
                // and not rethrown. The grid may then be only partly filled.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                _loadingInputColumn = false;
            }
        }

        /// <summary>
        /// Discards the current output view models and rebuilds them from
        /// _profileManager.OutputDocuments in profile order. Only a few document-level values are
        /// copied, and the columns carry most of the settings.
        /// </summary>
        private void LoadAllOutputDocumentSettings()
        {
            _outputDocuments.Clear();

            foreach (GridOutputDocumentConfiguration output_document in _profileManager.OutputDocuments)
            {
                GridOutputDocumentViewModel local_document_settings = new GridOutputDocumentViewModel();

                // read in the document-level settings
                local_document_settings.Uid = output_document.Uid;
                local_document_settings.Name = output_document.Name ?? string.Empty;
                local_document_settings.Description = output_document.Description ?? string.Empty;
                local_document_settings.AggregateRows = output_document.AggregateRows;
                // A null XML output format becomes an empty list, so later code can always
                // enumerate it.
                local_document_settings.XmlOutputFormat = output_document.XmlOutputFormat ?? new List<string>();

                // read in the columns
                LoadAllOutputColumnSettings(output_document, local_document_settings);

                // save the document
                _outputDocuments.Add(local_document_settings);
            }
        }

        /// <summary>
        /// Builds one view model per stored output column, in stored order, so the positional copy
        /// in SaveOutputColumnSettings lines up. After each column is added, it resolves the
        /// column's integration id. When that integration exists under the Browse filter, it loads
        /// the integration's connection and browse settings and attaches the wrapper and provider
        /// to the view model. current_column is the zero-based index used only in log messages.
        /// </summary>
        private void LoadAllOutputColumnSettings(
            GridOutputDocumentConfiguration output_document,
            GridOutputDocumentViewModel local_document_settings)
        {
            // The list is created with capacity for all stored columns, so no resizing happens
            // while it is filled.
            local_document_settings.Columns = new List<GridOutputColumnViewModel>(output_document.Columns.Count);
            var current_column = -1;

            foreach (GridOutputColumnConfiguration output_column in output_document.Columns)
            {
                current_column++;

                GridOutputColumnViewModel local_column_settings = new GridOutputColumnViewModel
                {
                    Name = output_column.Name ?? string.Empty,
                    Description = output_column.Description ?? string.Empty,
                    ReadOnly = output_column.ReadOnly,
                    AllowMapping = output_column.AllowMapping,
                    Source = output_column.AlternateSource,
                    StaticValue = output_column.StaticValue ?? string.Empty,
                    DisplayedCheckValue = output_column.DisplayedCheckValue ?? string.Empty,
                    AllowBlankReferences = output_column.AllowBlankReferences,
                    LookupDataSource = output_column.LookupDataSource?.DeepClone(),
                    SqlQuery = output_column.SqlQuery ?? string.Empty,
                    DefaultValue = output_column.DefaultValue ?? string.Empty,
                    UseReplaceRegexes = output_column.UseReplaceRegexes,
                    ReplaceRegexes =
                        (output_column.ReplaceRegexes ?? new List<string>()).RegexPairsToString(),
                    FormatType = output_column.FormatType,
                    FormatRegex = output_column.FormatRegex ?? string.Empty,
                    TotalValidationType = output_column.TotalValidationType,
                    TotalValidationText = output_column.TotalValidationText ?? string.Empty,
                    TotalValidationQuery = output_column.TotalValidationQuery ?? string.Empty,
                    ValidationDataSource = output_column.ValidationDataSource?.DeepClone(),
                    ValueValidationType = output_column.ValueValidationType,
                    ValueValidationText = output_column.ValueValidationText ?? string.Empty,
                    ValueValidationQuery = output_column.ValueValidationQuery ?? string.Empty,
                    Hide = output_column.Hide,
                    AllowCalculations = output_column.AllowCalculations,
                    IgnoreConfidence = output_column.IgnoreConfidence,
                    AggregateMethod = output_column.AggregateMethod,
                    AggregateConcatenationText = output_column.AggregateConcatenationText,
                    SearchSettings = DbSearchSettings.CreateFromGridOutputColumn(output_column),
                    AlternateEdrmsId = output_column.AlternativeEdrms ?? string.Empty,
                    ConnectorBrowseActionId = output_column.ConnectorBrowseActionId ?? string.Empty

                };
                local_document_settings.Columns.Add(local_column_settings);
                // The id is empty for any source other than LocationOffsetLookup or
                // AlternateEdrmsLookup. It is also empty for LocationOffsetLookup when no eDRMS
                // type is selected, and in both cases the integration step is skipped.
                string integration_id = GetIntegrationId(local_column_settings);

                if (!string.IsNullOrEmpty(integration_id))
                {
                    // When this check fails, the column keeps a null IntegrationWrapper. Saving
                    // and the property grid both skip integration settings for such a column.
                    if (_appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.Browse))
                    {
                        // try to load the generic connection and action settings of the selected eDRMS integration
                        var context = new IntegrationContext(
                            _appContext,
                            new WrappedWindowReference(this),
                            _itemProgressFactory,
                            _placeholderReplacer,
                            false) { PluginAdhocSettings = output_column.PluginSettings.SystemProperties };

                        // The same context object is used to get the wrapper and to load its
                        // settings below.
                        IIntegrationWrapper? integration_wrapper = _appContext.Integrations.GetIntegration(_appContext, integration_id, context, IntegrationFilters.Browse);
                        var browse_type_id = local_column_settings.ConnectorBrowseActionId;
                        // browse_type_id is passed by reference, so the lookup may change this
                        // local copy. The view model's ConnectorBrowseActionId is not updated from
                        // it.
                        IIntegrationKfiBrowseProvider? kfi_integration_action = integration_wrapper.KfiBrowseProviders.GetActionProviderByName(ref browse_type_id, _logger);

                        // load connection settings (if this edrms supports connection settings in this context)
                        if (local_column_settings.Source == CellValueSources.AlternateEdrmsLookup)
                        {
                            _logger.LogInformation(
                                $"Loading connection settings for integration '{integration_id}'. Output column index = {current_column}");
                            ConnectionSettingsContainer container = new ConnectionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            local_column_settings.IntegrationConnectionSettings = integration_wrapper.LoadConnectionSettings(context, container);
                        }

                        // load action settings (if this edrms supports action settings in this context)
                        if (kfi_integration_action != null)
                        {
                            // load browse settings (if this edrms supports browse settings in this context)
                            if ((local_column_settings.Source == CellValueSources.LocationOffsetLookup || local_column_settings.Source == CellValueSources.AlternateEdrmsLookup))
                            {
                                _logger.LogInformation(
                                $"Loading browse settings for integration '{integration_id}'. Output column index = {current_column}");
                                // The container is built for this output column, which is the same
                                // one SaveOutputColumnSettings later saves into.
                                ActionSettingsContainer action_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                                local_column_settings.IntegrationBrowseSettings = kfi_integration_action.LoadSettings(context, action_container);
                            }
                        }
                        // store this integration for later
                        local_column_settings.IntegrationWrapper = integration_wrapper;
                        local_column_settings.IntegrationBrowseProvider = kfi_integration_action;
                    }
                    else
                    {
                        _logger.LogWarning(
                            $"Integration '{integration_id}' is missing or unlicensed. Output column index = {current_column}");
                    }
                }
            }
        }

        /// <summary>
        /// A value of -1 means no output column is selected, and then nothing is loaded. Any other
        /// value is used directly as an index into document.Columns.
        /// </summary>
        private void LoadCurrentOutputColumnProperties(GridOutputDocumentViewModel document)
        {
            if (_currentOutputColumn > -1)
                LoadOutputColumnProperties(document, _currentOutputColumn);
        }

        /// <summary>
        /// Fills OutputColumn_PropertyGrid and the two data source presenters from one column of
        /// the given document, then rebuilds the integration category. The format regex is written
        /// only for the Regex format type, as in the input column grid. Any exception is logged and
        /// the grid may be left partly filled.
        /// </summary>
        private void LoadOutputColumnProperties(GridOutputDocumentViewModel document, int column_index)
        {
            // inhibit property fix-ups during this procedure
            try
            {
                // The flag is lowered in finally, so it does not stay raised after a failure.
                _loadingOutputColumn = true;

                // fill in values
                GridOutputColumnViewModel output_column = document.Columns[column_index];
                OutputColumn_PropertyGrid[DESCRIPTION_ID].Value = output_column.Description;
                OutputColumn_PropertyGrid[READONLY_ID].Checked = output_column.ReadOnly;
                OutputColumn_PropertyGrid[ALLOW_MAPPING_ID].Checked = output_column.AllowMapping;
                OutputColumn_PropertyGrid[STATIC_VALUE_ID].Value = output_column.StaticValue;
                OutputColumn_PropertyGrid[DISPLAYED_CHECK_VALUE_ID].Value = output_column.DisplayedCheckValue;
                OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value = AlternateSourceToName(output_column.Source);
                OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Checked = output_column.AllowBlankReferences;
                // The lookup and validation data sources are shown through their presenters, not
                // through property grid cells.
                _lookupDataSourcePresenter.Load(output_column.LookupDataSource);

                OutputColumn_PropertyGrid[SQL_QUERY_ID].Value = output_column.SqlQuery;
                // The grid cell shows only whether search columns exist, not the search settings
                // themselves. For example, a column with two search columns shows SET_CAPTION.
                string col_type = UNSET_CAPTION;
                if (output_column.SearchSettings.Columns.Count > 0)
                {
                    col_type = SET_CAPTION;
                }

                OutputColumn_PropertyGrid[SEARCH_SETTINGS_ID].Value = col_type;
                OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Value = output_column.DefaultValue;
                OutputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked = output_column.UseReplaceRegexes;
                OutputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value = output_column.ReplaceRegexes;
                OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value = CellFormatTypeToName(output_column.FormatType);
                if (output_column.FormatType == CellFormatTypes.Regex)
                {
                    OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = output_column.FormatRegex;
                }
                OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(output_column.TotalValidationType);
                OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Value = output_column.TotalValidationText;
                OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Value = output_column.TotalValidationQuery;
                OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(output_column.ValueValidationType);
                OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value = output_column.ValueValidationText;
                OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Value = output_column.ValueValidationQuery;
                _validationDataSourcePresenter.Load(output_column.ValidationDataSource);
                OutputColumn_PropertyGrid[HIDE_ID].Checked = output_column.Hide;
                OutputColumn_PropertyGrid[ALLOW_CALCULATIONS_ID].Checked = output_column.AllowCalculations;
                // The ignore-confidence and aggregate-method values are turned into display values
                // through their mappers before they are shown.
                OutputColumn_PropertyGrid[IGNORE_CONFIDENCE_ID].Value = _ignoreConfidenceMapper[output_column.IgnoreConfidence];
                OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value = _aggregateMethodsMapper[output_column.AggregateMethod];
                OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Value = output_column.AggregateConcatenationText;
                // The stored eDRMS id is turned into a name for display.
                string edrms_name = _appContext.Integrations.IdToName(output_column.AlternateEdrmsId);
                OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Value = edrms_name;

                // load the integration-specific settings onto the property grid
                LoadOutputColumnIntegrationSettings(output_column);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                _loadingOutputColumn = false;
            }
        }

        /// <summary>
        /// Removes any existing eDRMS category first, so properties left from a previously shown
        /// column are not kept. A new category is added only for the two lookup sources when a
        /// wrapper is attached and at least one of the settings collections has an item. The
        /// category then holds the browse action type lookup, followed by the connection settings
        /// and then the browse settings, and each group is given its own prefix.
        /// </summary>
        private void LoadOutputColumnIntegrationSettings(GridOutputColumnViewModel output_column)
        {
            if(OutputColumn_PropertyGrid.ContainsCategory(EDRMS_CATEGORY_ID))
            {
                OutputColumn_PropertyGrid.DeleteCategory(EDRMS_CATEGORY_ID);
            }

            // load the connection and action settings of the selected eDRMS integration (a null eDRMS implies that we are not interested in it)
            if ((output_column.Source == CellValueSources.LocationOffsetLookup
                    || output_column.Source == CellValueSources.AlternateEdrmsLookup) 
                && output_column.IntegrationWrapper != null)
            {
                // only add the edrms section if something will be added to it
                if ((output_column.IntegrationConnectionSettings?.Any() == true)
                     || (output_column.IntegrationBrowseSettings?.Any() == true))
                { 
                    // The integration wrapper's name is used as the category caption.
                    OutputColumn_PropertyGrid.AddCategory(EDRMS_CATEGORY_ID, output_column.IntegrationWrapper.Name, "");
                    // The combo box items are built from the wrapper's browse providers, with the
                    // column's current browse action id passed along.
                    List<ValueBackedComboBoxItem<string>> kfi_action_types = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(output_column.IntegrationWrapper?.KfiBrowseProviders, output_column.ConnectorBrowseActionId);
                    OutputColumn_PropertyGrid.Properties.AddLookupProperty(
                        BROWSE_ACTION_TYPE_ID,
                        EDRMS_CATEGORY_ID,
                        "Select the type of browse action to perform",
                        kfi_action_types,
                        "Name",
                        "Value",
                        output_column.ConnectorBrowseActionId,
                        string.Empty,
                        true,
                        BROWSE_ACTION_TYPE_ID,
                        true,
                        true);
                    // With one action type or none there is nothing to choose, so the lookup is
                    // shown only when more than one exists.
                    OutputColumn_PropertyGrid.Properties[BROWSE_ACTION_TYPE_ID].Visible = kfi_action_types.Count > 1;
                    // add connection setting properties to the grid
                    IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(OutputColumn_PropertyGrid, output_column.IntegrationConnectionSettings, _logger,
                        CONNECTION_SETTING_PREFIX,
                        EDRMS_CATEGORY_ID);

                    // add action setting properties to the grid
                    IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(OutputColumn_PropertyGrid, output_column.IntegrationBrowseSettings, _logger,
                        BROWSE_SETTING_PREFIX,
                        EDRMS_CATEGORY_ID);
                }
            }
        }

        /// <summary>
        /// Uses the form's _kfi configuration as the source of the default eDRMS type.
        /// </summary>
        private string GetIntegrationId(GridOutputColumnViewModel output_column)
        {
            return GetIntegrationId(output_column.Source, output_column.AlternateEdrmsId, _kfi);
        }

        /// <summary>
        /// Has three outcomes. For LocationOffsetLookup it returns kfi.EdrmsIntegrationType, unless
        /// that is null, empty or "(none)" in any letter case; for example, "(NONE)" gives an empty
        /// string. For AlternateEdrmsLookup it returns alternate_edrms as given. For any other
        /// source it returns an empty string. kfi is read only in the first case.
        /// </summary>
        private string GetIntegrationId(CellValueSources source, string alternate_edrms, KfiConfiguration kfi)
        {
            if (source == CellValueSources.LocationOffsetLookup)
            {
                // don't want to set a var unless something has been selected
                if (!string.IsNullOrEmpty(kfi.EdrmsIntegrationType) && !string.Equals(kfi.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase))
                {
                    return kfi.EdrmsIntegrationType ?? string.Empty;
                }
            }
            else if (source == CellValueSources.AlternateEdrmsLookup)
            {
                return alternate_edrms;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sorts _inputDocuments by name, replaces the list with the sorted one, refills the combo
        /// box and selects selected_document_name. The refresh flag stays raised while the items
        /// are cleared and added. It is lowered before the selection only when a different,
        /// non-null name is chosen and no rename is in progress. In the other cases the selection
        /// is made with the flag still raised, and the flag is lowered afterwards.
        /// </summary>
        private void RefreshInputDocumentList(string selected_document_name, bool renaming_document = false)
        {
            _refreshingInputDocumentList = true;

            // get the original text of the document combobox
            string original_text = InputDocument_ComboBox.Text;

            // remove the old items.
            InputDocument_ComboBox.Items.Clear();
            // The sorted list replaces _inputDocuments, so any index saved before this call may
            // now point to a different document.
            _inputDocuments = _inputDocuments.OrderBy(d => d.Name, new NaturalComparer()).ToList();
            string[] names = _inputDocuments.Select(document => document.Name).ToArray();
            // The combo box is refilled only when there are names to add.
            if (names.Any())
                InputDocument_ComboBox.Items.AddRange(names);

            // let the selection be handled when a different document is being selected (and not renamed)
            if (!renaming_document && original_text != selected_document_name && selected_document_name != null)
            {
                _refreshingInputDocumentList = false;
            }

            FormUtil.SafeComboBoxTextSelect(InputDocument_ComboBox, selected_document_name);
            _refreshingInputDocumentList = false;

            // if we don't have something selected then just select the first item
            if (InputDocument_ComboBox.SelectedIndex < 0 && InputDocument_ComboBox.Items.Count > 0)
                InputDocument_ComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Marks the output reference and default map lists as dirty, then refills the output
        /// document combo box in name order. It reselects updated_name, or the combo box text read
        /// before the items were cleared. Unlike the input list, the selection is always made with
        /// the refresh flag raised, and choosing the first item as a fallback happens after the
        /// flag is lowered.
        /// </summary>
        private void RefreshOutputDocumentList(string updated_name = null)
        {
            // force this list to be redisplayed
            _outputReferenceIsDirty = true;
            // Both dirty flags are set because the output document names feed the reference combo
            // box and the default map combo box.
            _defaultOutputReferenceIsDirty = true;

            // get the old output document name if we aren't being supplied one
            string selected_document_name = updated_name ?? OutputDocument_ComboBox.Text;
            _refreshingOutputDocumentList = true;
            OutputDocument_ComboBox.Items.Clear();

            // With no output documents, the combo box is left empty and no selection is made.
            if (_outputDocuments.Count > 0)
            {
                // The sorted list replaces _outputDocuments, so output document indices may
                // change.
                _outputDocuments = _outputDocuments.OrderBy(d => d.Name, new NaturalComparer()).ToList();
                string[] names = _outputDocuments.Select(document => document.Name).ToArray();
                OutputDocument_ComboBox.Items.AddRange(names);
                FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, selected_document_name);
            }
            _refreshingOutputDocumentList = false;

            // if we don't have something selected then just select the first item
            if (OutputDocument_ComboBox.SelectedIndex < 0 && OutputDocument_ComboBox.Items.Count > 0)
                OutputDocument_ComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// The dirty flag is passed by reference, so RefreshOutputComboBox can read it and change
        /// it. The loading flag is raised only for the duration of that call.
        /// </summary>
        private void RefreshOutputReferenceList()
        {
            _loadingOutputReferences = true;
            RefreshOutputComboBox(OutputDocumentReference_ComboBox, ref _outputReferenceIsDirty);
            _loadingOutputReferences = false;
        }

        /// <summary>
        /// Does the same for the default map combo box, with its own loading flag and dirty flag.
        /// </summary>
        private void RefreshOutputDefaultList()
        {
            _loadingDefaultMap = true;
            RefreshOutputComboBox(DefaultOutputMap_ComboBox, ref _defaultOutputReferenceIsDirty);
            _loadingDefaultMap = false;
        }
    }
}
