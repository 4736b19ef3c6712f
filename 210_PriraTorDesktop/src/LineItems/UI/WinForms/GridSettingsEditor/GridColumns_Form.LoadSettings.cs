/*
 * Moves grid profile settings between stored configuration objects and editable view models, and
 * pushes the selected column's values into the property grids. The LoadAll methods rebuild the
 * _inputDocuments and _outputDocuments lists from _profileManager, filling in blank strings and
 * empty lists for nulls. Output columns that use an integration also get an integration wrapper, a
 * browse provider and their loaded settings. SaveOutputColumnSettings later reads those same view
 * model members to write changes back. Each Load*Properties and Refresh* method raises a loading
 * or refreshing flag while it writes to the controls, and drops it when done.
 */
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Data;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.OIControls;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Desktop.Common;
using System;
using System.Collections.Generic;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor
{
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        #region Grid Profile management

        /// <summary>
        /// Makes output_document.Columns match the view model's columns position by position. If
        /// the configuration has 5 columns and the view model 3, the last two are removed; if the
        /// view model has 7, two blank columns are appended. Existing column objects are reused by
        /// index, so any property not assigned below keeps its earlier value, while appended
        /// columns start at the constructor's defaults.
        /// </summary>
        private void SaveOutputColumnSettings(GridOutputDocumentConfiguration output_document, GridOutputDocumentViewModel local_document_settings)
        {
            // Trims from the end, so the columns that remain keep their positions and match view
            // model columns by index.
            while (output_document.Columns.Count > local_document_settings.Columns.Count)
            {
                output_document.Columns.RemoveAt(output_document.Columns.Count - 1);
            }

            while (output_document.Columns.Count < local_document_settings.Columns.Count)
            {
                GridOutputColumnConfiguration new_column = new GridOutputColumnConfiguration();
                output_document.Columns.Add(new_column);
            }

            // From here both lists have the same count, so index j is valid in each.
            for (int j = 0; j<local_document_settings.Columns.Count; j++)
            {
                var output_column = output_document.Columns[j];

                output_column.Name = local_document_settings.Columns[j].Name;
                output_column.Description = local_document_settings.Columns[j].Description;
                output_column.ReadOnly = local_document_settings.Columns[j].ReadOnly;
                output_column.AllowMapping = local_document_settings.Columns[j].AllowMapping;

                // The view model's Source maps onto the configuration's AlternateSource;
                // LoadAllOutputColumnSettings reads it back the same way.
                output_column.AlternateSource = local_document_settings.Columns[j].Source;
                output_column.StaticValue = local_document_settings.Columns[j].StaticValue;
                output_column.DisplayedCheckValue = local_document_settings.Columns[j].DisplayedCheckValue;

                output_column.AllowBlankReferences = local_document_settings.Columns[j].AllowBlankReferences;

                output_column.LookupDataSource = local_document_settings.Columns[j].LookupDataSource;
                output_column.SqlQuery = local_document_settings.Columns[j].SqlQuery;

                output_column.DefaultValue = local_document_settings.Columns[j].DefaultValue;

                output_column.UseReplaceRegexes = local_document_settings.Columns[j].UseReplaceRegexes;
                // The view model keeps the replace patterns as a single string, which is parsed
                // back into a list here; LoadAllOutputColumnSettings builds that string with
                // RegexUtil.RegexPairsToString.
                output_column.ReplaceRegexes = RegexUtil.RegexPairsFromString(local_document_settings.Columns[j].ReplaceRegexes).ToList();

                output_column.FormatType = local_document_settings.Columns[j].FormatType.ToICellFormat();

                output_column.TotalValidationType = local_document_settings.Columns[j].TotalValidationType;
                output_column.TotalValidationText = local_document_settings.Columns[j].TotalValidationText;
                output_column.TotalValidationQuery = local_document_settings.Columns[j].TotalValidationQuery;

                output_column.ValidationDataSource = local_document_settings.Columns[j].ValidationDataSource;

                output_column.ValueValidationType = local_document_settings.Columns[j].ValueValidationType;
                output_column.ValueValidationText = local_document_settings.Columns[j].ValueValidationText;
                output_column.ValueValidationQuery = local_document_settings.Columns[j].ValueValidationQuery;

                output_column.Hide = local_document_settings.Columns[j].Hide;

                output_column.AllowCalculations = local_document_settings.Columns[j].AllowCalculations;

                output_column.IgnoreConfidence = local_document_settings.Columns[j].IgnoreConfidence;

                output_column.AggregateMethod = local_document_settings.Columns[j].AggregateMethod;
                output_column.AggregateConcatenationText = local_document_settings.Columns[j].AggregateConcatenationText;

                // Search settings are written only for EDRMS-sourced columns or columns with at
                // least one search column; otherwise output_column.DbSearch is left as it was.
                if (local_document_settings.Columns[j].Source == CellValueSources.EDRMS || local_document_settings.Columns[j].SearchSettings.Columns.Count > 0)
                {
                    local_document_settings.Columns[j].SearchSettings.ApplyToDbSearchColumns(output_column.DbSearch);
                }

                output_column.AlternativeEdrms = local_document_settings.Columns[j].AlternateEdrmsId;
                output_column.ConnectorBrowseActionId = local_document_settings.Columns[j].ConnectorBrowseActionId;

                // Integration settings are saved for IntegrationBrowse columns, and for
                // Integration columns only when an alternate integration ID is set. Any other
                // source skips this block entirely.
                if (local_document_settings.Columns[j].Source == CellValueSources.IntegrationBrowse
                    || (local_document_settings.Columns[j].Source == CellValueSources.Integration
                    && !string.IsNullOrEmpty(local_document_settings.Columns[j].AlternateEdrmsId)))
                {
                    // The wrapper is set only when LoadAllOutputColumnSettings found the
                    // integration, so a missing or unlicensed integration ends up in the warning
                    // branch below.
                    if (local_document_settings.Columns[j].IntegrationWrapper != null)
                    {
                        // The context takes the column's plugin system properties as its ad hoc
                        // settings, matching the context built when the settings were loaded.
                        var integration_context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer) { PluginAdhocSettings = output_column.PluginSettings.SystemProperties };

                        if (local_document_settings.Columns[j].IntegrationConnectionSettings != null)
                        {
                            _logger.LogInformation("Saving integration connection settings for output column #{column_number}", j + 1);

                            var connection_settings_container = new ConnectionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            local_document_settings.Columns[j].IntegrationWrapper.SaveConnectionSettings(integration_context, connection_settings_container, local_document_settings.Columns[j].IntegrationConnectionSettings);
                        }

                        // Browse settings need both a provider and loaded settings; either one can
                        // be null when loading found no matching browse action or never loaded
                        // settings for this source.
                        if (local_document_settings.Columns[j].IntegrationBrowseProvider != null
                            && local_document_settings.Columns[j].IntegrationBrowseSettings != null)
                        {
                            _logger.LogInformation("Saving integration browse settings for output column #{column_number}", j + 1);

                            var action_settings_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            local_document_settings.Columns[j].IntegrationBrowseProvider.SaveSettings(integration_context, action_settings_container, local_document_settings.Columns[j].IntegrationBrowseSettings);
                        }
                    }
                    else
                    {
                        // The column number is logged one-based, so the first column appears as
                        // #1.
                        _logger.LogWarning("Output Column #{column_number}: Not saving integration settings", j + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _inputDocuments from the profile manager's input documents, one view model per
        /// configuration, in the manager's enumeration order. Null strings become empty strings and
        /// null position lists become new empty lists, so the editor never sees null in those
        /// fields. The data source and connection profile reference go through DeepClone instead of
        /// being assigned directly.
        /// </summary>
        private void LoadAllInputDocumentSettings()
        {
            // Clearing first means a repeated call replaces the list rather than adding
            // duplicates.
            _inputDocuments.Clear();

            foreach (GridInputDocumentConfiguration input_document in _profileManager.InputDocuments)
            {
                GridInputDocumentViewModel local_document_settings = new GridInputDocumentViewModel
                {
                    Uid = input_document.Uid,
                    Name = input_document.Name ?? string.Empty,
                    Description = input_document.Description ?? string.Empty,
                    FilterTag = input_document.FilterTag ?? string.Empty,
                    GridBottomPattern = input_document.GridBottomPattern ?? string.Empty,
                    GridBottomWhitespace = input_document.GridBottomWhitespace,
                    LastPagePattern = input_document.LastPagePattern ?? string.Empty,
                    IgnoreRowPattern = input_document.IgnoreRowPattern ?? string.Empty,
                    RememberColumns = input_document.RememberColumns,
                    ColumnLocations = input_document.ColumnLocations ?? new List<decimal>(),
                    RememberRows = input_document.RememberRows,
                    RowDistances = input_document.RowDistances ?? new List<int>(),
                    MaxRows = input_document.MaxRows,
                    GridType = input_document.GridType,
                    LookupDataSource = input_document.DataSource.DeepClone(),
                    SkipEndPages = input_document.SkipEndPages,
                    SkipStartPages = input_document.SkipStartPages,
                    SqlQuery = input_document.SqlQuery,
                    AlternativeConnectorId = input_document.AlternativeConnectorId,
                    AutoMergeTemplateMode = input_document.AutoMergeTemplateMode,
                    ConnectorActionId = input_document.ConnectorActionId,
                    ConnectionProfileReference = input_document.ConnectionProfileReference.DeepClone(),
                    XmlFilePath = input_document.XmlFilePath,
                    XmlXPath = input_document.XmlXPath,

                    FirstPageStats = input_document.FirstPageStats,
                    MiddlePageStats = input_document.MiddlePageStats,
                    LastPageStats = input_document.LastPageStats,
                    Columns = new List<GridInputColumnViewModel>(),
                };

                // An empty output document reference leaves OutputDocument at the view model's
                // default. A non-empty one is resolved by name and may still come back null if no
                // output document matches.
                if (!input_document.OutputDocument.IsEmpty)
                {
                    local_document_settings.OutputDocument = GetOutputDocumentSettingsOrNullByNamedReference(input_document.OutputDocument);
                }

                // Connector settings are copied into the view model's own collection, not
                // assigned, so the view model must already have created that collection.
                input_document.ConnectorSettings.CopyItemsTo(local_document_settings.ConnectorSettings);

                // Runs after the initializer, replacing the empty Columns list set there with the
                // loaded columns.
                LoadAllInputColumnSettings(input_document, local_document_settings);

                _inputDocuments.Add(local_document_settings);
            }
        }

        /// <summary>
        /// Projects each input column configuration into a view model in the same order, so a
        /// column's index stays its position in the configuration. A null ReplaceRegexes list
        /// counts as empty, and null entries become empty strings before the pairs are joined into
        /// the single editable string.
        /// </summary>
        private void LoadAllInputColumnSettings(GridInputDocumentConfiguration input_document, GridInputDocumentViewModel local_document_settings)
        {
            local_document_settings.Columns = input_document.Columns.Select((input_column) =>
            {
                return new GridInputColumnViewModel
                {
                    Name = input_column.Name ?? string.Empty,
                    Description = input_column.Description ?? string.Empty,
                    DisplayName = input_column.DisplayName ?? string.Empty,
                    GridBottomPattern = input_column.GridBottomPattern ?? string.Empty,
                    OutputColumnIndex = input_column.OutputColumnIndex,
                    FormatType = new GridCellFormatViewModel(input_column.FormatType),
                    ValueValidationType = input_column.ValueValidationType,
                    ValueValidationText = input_column.ValueValidationText ?? string.Empty,
                    IgnoreRowPattern = input_column.IgnoreRowPattern ?? string.Empty,
                    UseReplaceRegexes = input_column.UseReplaceRegexes,
                    ReplaceRegexes = RegexUtil.RegexPairsToString((input_column.ReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty<string>()),
                    WordLocations = input_column.WordLocations ?? new List<decimal>(),
                };
            }).ToList();
        }

        /// <summary>
        /// A _currentInputColumn of -1 means no column is selected, and the property grid is then
        /// left untouched.
        /// </summary>
        private void LoadCurrentInputColumnProperties(GridInputDocumentViewModel document)
        {
            if (_currentInputColumn > -1)
            {
                LoadInputColumnProperties(document, _currentInputColumn);
            }
        }

        /// <summary>
        /// Writes one input column's values into InputColumn_PropertyGrid. _loadingInputColumn
        /// stays true while the grid is filled and is reset in finally, even if an exception is
        /// thrown. Exceptions, including an out-of-range column_index, are logged and never reach
        /// the caller.
        /// </summary>
        private void LoadInputColumnProperties(GridInputDocumentViewModel document, int column_index)
        {
            try
            {
                _loadingInputColumn = true;

                InputColumn_PropertyGrid[DESCRIPTION_ID].Value = document.Columns[column_index].Description;
                InputColumn_PropertyGrid[DISPLAY_NAME_ID].Value = document.Columns[column_index].DisplayName;
                InputColumn_PropertyGrid[GRID_BOTTOM_PATTERN].Value = document.Columns[column_index].GridBottomPattern;

                InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value = CellFormatTypeToName(document.Columns[column_index].FormatType.CellFormatType);
                // The regex row is written only for RegexValidation columns; for other format
                // types it keeps whatever value it last held.
                if (document.Columns[column_index].FormatType.CellFormatType == CellFormatTypes.RegexValidation)
                {
                    InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = document.Columns[column_index].FormatType.ValidationRegex;
                }
                if (document.Columns[column_index].FormatType.CellFormatType == CellFormatTypes.Decimal)
                {
                    InputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Value = document.Columns[column_index].FormatType.DecimalPlaces.ToString();
                }
                // The decimal places row is shown only for Decimal columns, so a value left over
                // from an earlier column is hidden rather than cleared.
                InputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Visible = document.Columns[column_index].FormatType.CellFormatType == CellFormatTypes.Decimal;

                InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(document.Columns[column_index].ValueValidationType);
                InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value = document.Columns[column_index].ValueValidationText;

                InputColumn_PropertyGrid[IGNORE_ROW_PATTERN].Value = document.Columns[column_index].IgnoreRowPattern;

                InputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked = document.Columns[column_index].UseReplaceRegexes;
                InputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value = document.Columns[column_index].ReplaceRegexes;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _loadingInputColumn = false;
            }
        }

        /// <summary>
        /// Rebuilds _outputDocuments from the profile manager's output documents, replacing any
        /// earlier contents. Null names, descriptions and XML output format lists become empty
        /// values, and each document's columns are loaded before it is added to the list.
        /// </summary>
        private void LoadAllOutputDocumentSettings()
        {
            _outputDocuments.Clear();

            foreach (GridOutputDocumentConfiguration output_document in _profileManager.OutputDocuments)
            {
                GridOutputDocumentViewModel local_document_settings = new GridOutputDocumentViewModel
                {
                    Uid = output_document.Uid,
                    Name = output_document.Name ?? string.Empty,
                    Description = output_document.Description ?? string.Empty,
                    AggregateRows = output_document.AggregateRows,
                    XmlOutputFormat = output_document.XmlOutputFormat ?? new List<string>(),
                };

                LoadAllOutputColumnSettings(output_document, local_document_settings);

                _outputDocuments.Add(local_document_settings);
            }
        }

        /// <summary>
        /// Builds the column view models for one output document and, for columns sourced from an
        /// integration, loads that integration and its settings. A column is added to the list
        /// before any integration lookup, so a missing integration logs a warning but never drops
        /// the column. output_column_index starts at -1 and is incremented first, so the first
        /// column is logged as index 0.
        /// </summary>
        private void LoadAllOutputColumnSettings(GridOutputDocumentConfiguration output_document, GridOutputDocumentViewModel local_document_settings)
        {
            // The new list is only given an initial capacity of the configuration's column count
            // and starts empty; the loop adds the columns.
            local_document_settings.Columns = new List<GridOutputColumnViewModel>(output_document.Columns.Count);

            int output_column_index = -1;

            foreach (GridOutputColumnConfiguration output_column in output_document.Columns)
            {
                output_column_index++;

                GridOutputColumnViewModel column_settings = new GridOutputColumnViewModel
                {
                    Name = output_column.Name ?? string.Empty,
                    Description = output_column.Description ?? string.Empty,
                    ReadOnly = output_column.ReadOnly,
                    AllowMapping = output_column.AllowMapping,

                    Source = output_column.AlternateSource,
                    StaticValue = output_column.StaticValue ?? string.Empty,
                    DisplayedCheckValue = output_column.DisplayedCheckValue ?? string.Empty,

                    AllowBlankReferences = output_column.AllowBlankReferences,

                    LookupDataSource = output_column.LookupDataSource.DeepClone(),
                    SqlQuery = output_column.SqlQuery ?? string.Empty,

                    DefaultValue = output_column.DefaultValue ?? string.Empty,

                    UseReplaceRegexes = output_column.UseReplaceRegexes,
                    ReplaceRegexes = RegexUtil.RegexPairsToString((output_column.ReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty<string>()),

                    FormatType = new GridCellFormatViewModel(output_column.FormatType),

                    TotalValidationType = output_column.TotalValidationType,
                    TotalValidationText = output_column.TotalValidationText ?? string.Empty,
                    TotalValidationQuery = output_column.TotalValidationQuery ?? string.Empty,

                    ValidationDataSource = output_column.ValidationDataSource.DeepClone(),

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
                    ConnectorBrowseActionId = output_column.ConnectorBrowseActionId ?? string.Empty,
                };

                local_document_settings.Columns.Add(column_settings);

                // Returns an empty string for sources that use no integration, which skips the
                // whole block below.
                string integration_id = GetIntegrationId(column_settings);

                if (!string.IsNullOrEmpty(integration_id))
                {
                    // Only integrations that pass the Data filter are loaded; any other ID goes to
                    // the warning branch.
                    if (_appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.Data))
                    {
                        var integration_context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer) { PluginAdhocSettings = output_column.PluginSettings.SystemProperties };

                        var integration_wrapper = _appContext.Integrations.GetIntegration(_appContext, integration_id, integration_context, IntegrationFilters.Data);

                        // Copied into a local because the lookup takes it by ref; any value the
                        // lookup writes back changes only this local, not
                        // column_settings.ConnectorBrowseActionId.
                        string browse_action_id = column_settings.ConnectorBrowseActionId;
                        var integration_browse_provider = IntegrationManager.GetActionProviderByName(integration_wrapper.KfiBrowseProviders, ref browse_action_id, _logger);

                        // Connection settings apply only to Integration-sourced columns.
                        // IntegrationBrowse columns load browse settings alone.
                        if (column_settings.Source == CellValueSources.Integration)
                        {
                            _logger.LogInformation("Loading connection settings for integration '{integration_id:l}'. Output column index = {column_index}", integration_id, output_column_index);

                            var connection_settings_container = new ConnectionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                            column_settings.IntegrationConnectionSettings = integration_wrapper.LoadConnectionSettings(integration_context, connection_settings_container);
                        }

                        // A null provider means no browse action matched, so no browse settings
                        // are loaded; the null provider is still stored below.
                        if (integration_browse_provider != null)
                        {
                            if (column_settings.Source == CellValueSources.IntegrationBrowse || column_settings.Source == CellValueSources.Integration)
                            {
                                _logger.LogInformation("Loading browse settings for integration '{integration_id:l}'. Output column index = {column_index}", integration_id, output_column_index);

                                var action_settings_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);
                                column_settings.IntegrationBrowseSettings = integration_browse_provider.LoadSettings(integration_context, action_settings_container);
                            }
                        }

                        // The wrapper and provider are kept on the view model so that
                        // SaveOutputColumnSettings and LoadOutputColumnIntegrationSettings can use
                        // them later without a second lookup.
                        column_settings.IntegrationWrapper = integration_wrapper;
                        column_settings.IntegrationBrowseProvider = integration_browse_provider;
                    }
                    else
                    {
                        _logger.LogWarning("Integration '{integration_id:l}' is missing or unlicensed. Output column index = {column_index}", integration_id, output_column_index);
                    }
                }
            }
        }

        /// <summary>
        /// A _currentOutputColumn of -1 means no column is selected, so nothing is loaded.
        /// </summary>
        private void LoadCurrentOutputColumnProperties(GridOutputDocumentViewModel document)
        {
            if (_currentOutputColumn > -1)
            {
                LoadOutputColumnProperties(document, _currentOutputColumn);
            }
        }

        /// <summary>
        /// Writes one output column's values into OutputColumn_PropertyGrid and the two data source
        /// presenters, then rebuilds the integration category. _loadingOutputColumn is held true
        /// throughout and reset in finally. Exceptions are logged, so a failure partway leaves the
        /// grid partly updated.
        /// </summary>
        private void LoadOutputColumnProperties(GridOutputDocumentViewModel document, int column_index)
        {
            try
            {
                _loadingOutputColumn = true;
                var column = document.Columns[column_index];

                OutputColumn_PropertyGrid[DESCRIPTION_ID].Value = column.Description;
                OutputColumn_PropertyGrid[READONLY_ID].Checked = column.ReadOnly;
                OutputColumn_PropertyGrid[ALLOW_MAPPING_ID].Checked = column.AllowMapping;
                OutputColumn_PropertyGrid[STATIC_VALUE_ID].Value = column.StaticValue;
                OutputColumn_PropertyGrid[DISPLAYED_CHECK_VALUE_ID].Value = column.DisplayedCheckValue;
                OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value = AlternateSourceToName(column.Source);
                OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Checked = column.AllowBlankReferences;

                _lookupDataSourcePresenter.Load(column.LookupDataSource);

                OutputColumn_PropertyGrid[SQL_QUERY_ID].Value = column.SqlQuery;

                // The search settings row shows only a set or unset caption: for example, three
                // search columns show SET_CAPTION and none shows UNSET_CAPTION.
                string search_settings_caption = UNSET_CAPTION;
                if (column.SearchSettings.Columns.Count > 0)
                {
                    search_settings_caption = SET_CAPTION;
                }
                OutputColumn_PropertyGrid[SEARCH_SETTINGS_ID].Value = search_settings_caption;

                OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Value = column.DefaultValue;

                OutputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked = column.UseReplaceRegexes;
                OutputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value = column.ReplaceRegexes;

                OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value = CellFormatTypeToName(column.FormatType.CellFormatType);
                // As with input columns, the regex row is written only for RegexValidation and the
                // decimals row only for Decimal; the decimals row is then hidden for every other
                // type.
                if (column.FormatType.CellFormatType == CellFormatTypes.RegexValidation)
                {
                    OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = column.FormatType.ValidationRegex;
                }
                if (column.FormatType.CellFormatType == CellFormatTypes.Decimal)
                {
                    OutputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Value = column.FormatType.DecimalPlaces.ToString();
                }
                OutputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Visible = column.FormatType.CellFormatType == CellFormatTypes.Decimal;

                OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(column.TotalValidationType);
                OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Value = column.TotalValidationText;
                OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Value = column.TotalValidationQuery;

                OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(column.ValueValidationType);
                OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value = column.ValueValidationText;
                OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Value = column.ValueValidationQuery;

                _validationDataSourcePresenter.Load(column.ValidationDataSource);

                OutputColumn_PropertyGrid[HIDE_ID].Checked = column.Hide;

                OutputColumn_PropertyGrid[ALLOW_CALCULATIONS_ID].Checked = column.AllowCalculations;

                // The enum values are turned into display values through the mapper dictionaries,
                // so each IgnoreConfidence and AggregateMethod value must have an entry there.
                OutputColumn_PropertyGrid[IGNORE_CONFIDENCE_ID].Value = _ignoreConfidenceMapper[column.IgnoreConfidence];

                OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value = _aggregateMethodsMapper[column.AggregateMethod];
                OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Value = column.AggregateConcatenationText;

                // Shows the integration's display name rather than its stored ID.
                string edrms = _appContext.Integrations.IdToName(column.AlternateEdrmsId);
                OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Value = edrms;

                // Runs last, after every fixed row has been written, because it removes and
                // re-adds the integration category.
                LoadOutputColumnIntegrationSettings(column);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _loadingOutputColumn = false;
            }
        }

        /// <summary>
        /// Rebuilds the integration category of the output column grid for the given column. The
        /// old category is always removed first, so rows from the previously selected column never
        /// linger. A new one is added only when the column uses an integration source, has a
        /// wrapper, and has at least one connection or browse setting.
        /// </summary>
        private void LoadOutputColumnIntegrationSettings(GridOutputColumnViewModel output_column)
        {
            if (OutputColumn_PropertyGrid.ContainsCategory(EDRMS_CATEGORY_ID))
            {
                OutputColumn_PropertyGrid.DeleteCategory(EDRMS_CATEGORY_ID);
            }

            if ((output_column.Source == CellValueSources.IntegrationBrowse || output_column.Source == CellValueSources.Integration)
                    && output_column.IntegrationWrapper != null
                    && (((output_column.IntegrationConnectionSettings?.Any() ?? false) || (output_column.IntegrationBrowseSettings?.Any() ?? false))))
            {
                OutputColumn_PropertyGrid.AddCategory(EDRMS_CATEGORY_ID, output_column.IntegrationWrapper.Name, "");

                // The browse action items are built from the wrapper's browse providers, with the
                // column's current action ID passed in.
                var browse_action_types = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(output_column.IntegrationWrapper?.KfiBrowseProviders, output_column.ConnectorBrowseActionId);

                // The browse action row is read-only and includes a none item, and it is
                // pre-selected with the column's ConnectorBrowseActionId.
                OutputColumn_PropertyGrid.Properties.AddLookupProperty(
                    BROWSE_ACTION_TYPE_ID,
                    EDRMS_CATEGORY_ID,
                    "Select the type of browse action to perform",
                    browse_action_types,
                    "Name", "Value", output_column.ConnectorBrowseActionId, string.Empty,
                    readonly_: true, transient_name: BROWSE_ACTION_TYPE_ID, with_none_item: true);

                // With one item or fewer there is nothing to choose, so the row is hidden.
                OutputColumn_PropertyGrid.Properties[BROWSE_ACTION_TYPE_ID].Visible = browse_action_types.Count > 1;

                // Connection and browse settings share one category, each added under its own name
                // prefix.
                IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(OutputColumn_PropertyGrid, output_column.IntegrationConnectionSettings, _logger, CONNECTION_SETTING_PREFIX, EDRMS_CATEGORY_ID);
                IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(OutputColumn_PropertyGrid, output_column.IntegrationBrowseSettings, _logger, BROWSE_SETTING_PREFIX, EDRMS_CATEGORY_ID);
            }
        }

        /// <summary>
        /// Resolves the column's integration ID from its source, its alternate ID and the form's
        /// _kfi configuration.
        /// </summary>
        private string GetIntegrationId(GridOutputColumnViewModel output_column)
        {
            return GetIntegrationId(output_column.Source, output_column.AlternateEdrmsId, _kfi);
        }

        /// <summary>
        /// For IntegrationBrowse, returns kfi.EdrmsIntegrationType unless it is empty or equals
        /// "(none)" in any letter case; for Integration, returns alternate_edrms as given;
        /// otherwise returns an empty string. For example, IntegrationBrowse with an
        /// EdrmsIntegrationType of "(NONE)" gives an empty string, while Integration with an
        /// alternate ID of "X" gives "X".
        /// </summary>
        private string GetIntegrationId(CellValueSources source, string alternate_edrms, KfiConfiguration kfi)
        {
            if (source == CellValueSources.IntegrationBrowse)
            {
                if (!string.IsNullOrEmpty(kfi.EdrmsIntegrationType) && !string.Equals(kfi.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase))
                {
                    // The null check above makes the ?? fallback unreachable here.
                    return kfi.EdrmsIntegrationType ?? string.Empty;
                }
            }
            else if (source == CellValueSources.Integration)
            {
                // Unlike the browse case, this value is not checked for "(none)"; callers test it
                // with string.IsNullOrEmpty.
                return alternate_edrms;
            }

            return string.Empty;
        }

        #endregion

        #region Input Document management

        /// <summary>
        /// Refills InputDocument_ComboBox from _inputDocuments and selects selected_document_name.
        /// _inputDocuments is re-sorted in place, so afterwards its order matches the combo box
        /// items index for index. If the name cannot be selected but items exist, the first item is
        /// selected instead.
        /// </summary>
        private void RefreshInputDocumentList(string selected_document_name, bool renaming_document = false)
        {
            // Set while the items are cleared and refilled, so any handler that checks it can tell
            // a refresh from a user selection.
            _refreshingInputDocumentList = true;

            string current_document_name = InputDocument_ComboBox.Text;

            InputDocument_ComboBox.Items.Clear();

            _inputDocuments = _inputDocuments.OrderBy(d => d.Name, new NaturalComparer()).ToList();
            var document_names = _inputDocuments.Select(document => document.Name).ToArray();
            if (document_names.Any())
            {
                InputDocument_ComboBox.Items.AddRange(document_names);
            }

            // When a different, non-empty document is being selected and no rename is in progress,
            // the flag is cleared before the selection. The selection then looks like an ordinary
            // change to any handler that checks the flag; in every other case the flag stays set
            // through the selection.
            if (!renaming_document && current_document_name != selected_document_name && !string.IsNullOrEmpty(selected_document_name))
            {
                _refreshingInputDocumentList = false;
            }

            FormUtil.SafeComboBoxTextSelect(InputDocument_ComboBox, selected_document_name);

            _refreshingInputDocumentList = false;

            // Falls back to the first item whenever the selection above matched nothing; the flag
            // is already cleared, so this selection is not treated as part of the refresh.
            if (InputDocument_ComboBox.SelectedIndex < 0 && InputDocument_ComboBox.Items.Count > 0)
            {
                InputDocument_ComboBox.SelectedIndex = 0;
            }
        }

        #endregion

        #region Output Document management

        /// <summary>
        /// Refills OutputDocument_ComboBox from _outputDocuments, sorted the same way as the input
        /// list. updated_name, when given, is selected in place of the combo box's current text,
        /// which keeps a renamed document selected under its new name. Both dirty flags are raised
        /// so that the output reference and default map combo boxes are rebuilt when they are next
        /// refreshed.
        /// </summary>
        private void RefreshOutputDocumentList(string updated_name = null)
        {
            _outputReferenceIsDirty = true;
            _defaultOutputReferenceIsDirty = true;

            string current_document_name = updated_name ?? OutputDocument_ComboBox.Text;

            _refreshingOutputDocumentList = true;

            OutputDocument_ComboBox.Items.Clear();

            // With no output documents the combo box is left empty and no selection is attempted;
            // the fallback below then does nothing either.
            if (_outputDocuments.Count > 0)
            {
                _outputDocuments = _outputDocuments.OrderBy(d => d.Name, new NaturalComparer()).ToList();

                var document_names = _outputDocuments.Select(document => document.Name).ToArray();
                OutputDocument_ComboBox.Items.AddRange(document_names);

                FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, current_document_name);
            }

            _refreshingOutputDocumentList = false;

            // If the previous name is no longer present, the first document in sorted order is
            // selected.
            if (OutputDocument_ComboBox.SelectedIndex < 0 && OutputDocument_ComboBox.Items.Count > 0)
            {
                OutputDocument_ComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// _loadingOutputReferences is raised only while RefreshOutputComboBox runs, and the dirty
        /// flag is passed by ref so that call can read and reset it.
        /// </summary>
        private void RefreshOutputReferenceList()
        {
            _loadingOutputReferences = true;

            RefreshOutputComboBox(OutputDocumentReference_ComboBox, ref _outputReferenceIsDirty);

            _loadingOutputReferences = false;
        }

        /// <summary>
        /// Same pattern for the default output map combo box, using its own loading flag and dirty
        /// flag.
        /// </summary>
        private void RefreshOutputDefaultList()
        {
            _loadingDefaultMap = true;

            RefreshOutputComboBox(DefaultOutputMap_ComboBox, ref _defaultOutputReferenceIsDirty);

            _loadingDefaultMap = false;
        }

        #endregion
    }
}
