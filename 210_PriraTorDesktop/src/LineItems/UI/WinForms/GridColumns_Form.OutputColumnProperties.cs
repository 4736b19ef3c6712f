/*
 * Validates the grid settings before they are saved, and keeps the input and output column editors
 * in step with the column models behind them. The RowEnter handlers and the swap methods share
 * `_currentInputColumn`, `_currentOutputColumn` and the `_swappingColumns` flag. The order of
 * steps matters: the properties of the row being left are saved before the current index changes,
 * and the new row is loaded after. Property-grid change handlers switch the visibility of output
 * column properties to match the chosen source, format, validation and aggregate options. When the
 * value source or the alternate integration changes, they also rebuild the column's integration
 * wrapper, connection settings and browse settings. Reordering output columns rewrites the output
 * indices of every input column bound to that output document, so each mapping still names the
 * same output column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.RecognitionWindows;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.LineItems.UI.WinForms;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
	/// <summary>
	/// Checks run in a fixed order: input documents, then output documents, then the minimum page
	/// count. The first problem found selects the tab, document and control at fault, shows a "Save
	/// Aborted" warning and returns false. Document checks run only for tabs that are visible.
	/// </summary>
	private bool ValidateSettings()
	{
		if (Grid_TabControl.TabIsVisible(InputDocuments_TabPage))
		{
			for (var i = 0; i < _inputDocuments.Count; i++)
			{
				var columns = _inputDocuments[i].Columns;
				// A null or empty column list fails the check, because an input document must
				// define at least one column.
				if (columns is null || !columns.Any())
				{
					Grid_TabControl.SelectedTab = InputDocuments_TabPage;
					InputDocument_ComboBox.SafeComboBoxTextSelect(_inputDocuments[i].Name, 0);
					AddInputColumn_Button.Focus();
					LoggingNotification.LogWarningAndShowUser($"There are no columns defined for the '{_inputDocuments[i].Name}' input document", "Save Aborted");
					return false;
				}

				if (_inputDocuments[i].OutputDocument is not null)
				{
					// The output column count is the exclusive upper bound for mapped indices:
					// with 4 output columns, only indices 0 to 3 are accepted.
					var outputColumns = _inputDocuments[i].OutputDocument.Columns.Count();
					// Holds the output indices already claimed by earlier input columns of this
					// document, so each output column is mapped at most once. For example,
					// mappings 2, 0, 2 fail on the third column as a duplicate.
					var outputColumnsInUse = new List<int>();

					for (var j = 0; j < _inputDocuments[i].Columns.Count; j++)
					{
						var outputColumnIndex = _inputDocuments[i].Columns[j].OutputColumnIndex;
						// Negative indices mean the input column is not mapped to any output
						// column, so they are skipped.
						if (outputColumnIndex > -1)
						{
							var showError = false;
							var error = string.Empty;

							if (outputColumnIndex >= outputColumns)
							{
								// The message shows the index 1-based: stored index 4 is reported
								// as "output column 5".
								error = $"The output column {outputColumnIndex + 1} is not valid for the input column '{_inputDocuments[i].Columns[j].Name}'.";
								showError = true;
							}
							else if (outputColumnsInUse.Contains(outputColumnIndex))
							{
								error = $"The output column '{_inputDocuments[i].OutputDocument.Columns[outputColumnIndex].Name}' is not valid for the input column '{_inputDocuments[i].Columns[j].Name}' as it has already been used";
								showError = true;
							}
							else
							{
								outputColumnsInUse.Add(outputColumnIndex);
							}

							if (showError)
							{
								Grid_TabControl.SelectedTab = InputDocuments_TabPage;
								InputDocument_ComboBox.SafeComboBoxTextSelect(_inputDocuments[i].Name, 0);
								InputColumns_DataGridView.Focus();
								// Moves the grid cursor to the offending mapping cell only when
								// row j exists in the grid, which avoids an out-of-range index.
								if (InputColumns_DataGridView.Rows.Count > j)
								{
									InputColumns_DataGridView.CurrentCell = InputColumns_DataGridView[_inputColumnOutputMapColumn, j];
								}
								LoggingNotification.LogWarningAndShowUser(error, "Save Aborted");
								return false;
							}
						}
					}
				}
			}
		}

		if (Grid_TabControl.TabIsVisible(OutputDocuments_TabPage))
		{
			for (var i = 0; i < _outputDocuments.Count; i++)
			{
				var outputDocument = _outputDocuments[i];
				var columns = outputDocument.Columns;
				if (columns is null || !columns.Any())
				{
					LoggingNotification.LogWarningAndShowUser($"There are no columns defined for the '{outputDocument.Name}' output document", "Save Aborted");
					Grid_TabControl.SelectedTab = OutputDocuments_TabPage;
					OutputDocument_ComboBox.SafeComboBoxTextSelect(outputDocument.Name, -1);
					AddOutputColumn_Button.Focus();
					return false;
				}

				if (outputDocument.AggregateRows)
				{
					if (outputDocument.Columns?.Any() == true)
					{
						// When rows are aggregated, every column needs an aggregate method other
						// than None. All offending columns are collected into one message instead
						// of stopping at the first.
						var invalidColumns = outputDocument.Columns.Where(c => c.AggregateMethod == GridAggregateMethods.None);
						if (invalidColumns.Any())
						{
							var columnNames = invalidColumns.Select(c => $"'{c.Name}'");
							LoggingNotification.LogWarningAndShowUser($"All columns must have an aggregate method set when aggregating output rows for the '{outputDocument.Name}' output document. The following columns need an aggregate method to be set - {string.Join(", ", columnNames)}", "Save Aborted");
							Grid_TabControl.SelectedTab = OutputDocuments_TabPage;
							OutputDocument_ComboBox.SafeComboBoxTextSelect(outputDocument.Name, -1);
							AggregateRows_CheckBox.Focus();
							return false;
						}
					}
				}
			}
		}

		// This check runs whether or not the document tabs are visible, so a page count of 0
		// always blocks the save.
		if (MinPageCount_UpDown.Value == 0)
		{
			LoggingNotification.LogWarningAndShowUser("The minimum page count must not be 0", "Save Aborted");
			Grid_TabControl.SelectedTab = Processing_TabPage;
			MinPageCount_UpDown.Focus();
			return false;
		}

		return true;
	}

	private void GenerateOutputDocument_Button_Click(object sender, EventArgs e)
	{
		// Saves the edits still held in the input controls first, so the generated output document
		// reflects them. Generation happens only when an input document is selected.
		SaveCurrentInputDocumentSettings();
		if (InputDocument_ComboBox.SelectedIndex > -1)
		{
			GenerateOutputDocumentFromInputDocument(_currentInputDocument);
		}
	}
	
	private void InputColumns_DataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
	{
		// A swap removes and reinserts rows, which fires RowEnter. The swap methods save the
		// properties and set the index themselves, so these events must be ignored.
		if (_swappingColumns)
		{
			return;
		}

		// The save runs while `_currentInputColumn` still points at the row being left. Updating
		// the index first would write the old row's edits into the new column.
		SaveCurrentInputColumnProperties(_currentInputDocument);
		EnableMoveInputColumnButtons(e.RowIndex);
		_currentInputColumn = e.RowIndex;
		LoadCurrentInputColumnProperties(_currentInputDocument);
	}

	private void OutputColumns_DataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
	{
		// Same as for input rows: RowEnter events raised by a swap are ignored.
		if (_swappingColumns)
		{
			return;
		}

		SaveCurrentOutputColumnProperties(_currentOutputDocument);
		EnableMoveOutputColumnButtons(e.RowIndex);
		_currentOutputColumn = e.RowIndex;
		LoadCurrentOutputColumnProperties(_currentOutputDocument);
	}
	
	/// <summary>
	/// The combo item order must match `_inputDocuments`, because the selected index is used
	/// directly as the list index. Returns null when nothing is selected.
	/// </summary>
	private GridInputDocumentViewModel SelectedInputDocument => InputDocument_ComboBox.SelectedIndex > -1 ? _inputDocuments[InputDocument_ComboBox.SelectedIndex] : null;

	/// <summary>
	/// Matches the combo text to an output document name case-insensitively, using the current
	/// culture. Returns the first match, or null if no name matches.
	/// </summary>
	private GridOutputDocumentViewModel SelectedOutputDocumentReference => _outputDocuments.FirstOrDefault(document => document.Name.Equals(OutputDocumentReference_ComboBox.Text, StringComparison.CurrentCultureIgnoreCase));

	/// <summary>
	/// Null when there is no current input document or when it is not bound to an output document.
	/// </summary>
	private GridOutputDocumentViewModel CurrentOutputDocumentReference => _currentInputDocument?.OutputDocument;

	private GridOutputDocumentViewModel SelectedOutputDocument => OutputDocument_ComboBox.SelectedIndex > -1 ? _outputDocuments[OutputDocument_ComboBox.SelectedIndex] : null;

	/// <summary>
	/// IndexOf gives -1 when the default output document is not in `_outputDocuments`.
	/// </summary>
	private int SelectedDefaultOutputMapIndex => _outputDocuments.IndexOf(_defaultOutputDocument);
	
	/// <summary>
	/// Returns the display names of the integrations that support recognition, sorted, with
	/// "(none)" inserted first. When no such integration exists, the list holds only "(none)".
	/// </summary>
	private List<string> GetPluginNames()
	{
		var pluginNames = _appContext.Integrations.IntegrationNamesFiltered(IntegrationFilters.SupportsRecognition).ToList();
		if (pluginNames.Count > 0)
		{
			// We can't use integrations if they are performing the recognition
			if (!string.IsNullOrEmpty(_kfi.EdrmsIntegrationType) && !string.Equals(_kfi.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase))
			{
				// The list holds display names, so the configured integration id is converted to
				// its name before it is removed.
				var edrmsName = _appContext.Integrations.IdToName(_kfi.EdrmsIntegrationType);
				pluginNames.Remove(edrmsName);
			}

			// Sorting happens before "(none)" is inserted, which keeps "(none)" at the top no
			// matter how the names sort.
			pluginNames.Sort();
			pluginNames.Insert(0, "(none)");
			return pluginNames;
		}

		return new List<string> { "(none)" };
	}

	/// <summary>
	/// Gives the display name for a value source. AlternateSourceFromName parses these names back,
	/// so any new source must be added to both methods. StaticValue round-trips only if
	/// `STATIC_VALUE_ID` upper-cases to "STATIC VALUE".
	/// </summary>
	private string AlternateSourceToName(CellValueSources source)
	{
		switch (source)
		{
			case CellValueSources.StaticValue:
				return STATIC_VALUE_ID;
			case CellValueSources.ListLookup:
				return "List Lookup";

			case CellValueSources.QueryResult:
				return "Query Result";

			case CellValueSources.SearchForm:
				return "Search Form";

			case CellValueSources.SqlConnectorSearch:
				return "Search KFI Integration";

			case CellValueSources.PluginSearch:
				return "Search Alternate Integration";

			default:
				return "(none)";
		}
	}

	/// <summary>
	/// The lookup is case-insensitive through ToUpperInvariant. Any unknown name, including
	/// "(none)", gives None. The name must not be null, because ToUpperInvariant is called on it.
	/// </summary>
	private CellValueSources AlternateSourceFromName(string name)
	{
		switch (name.ToUpperInvariant())
		{
			case "STATIC VALUE":
				return CellValueSources.StaticValue;

			case "LIST LOOKUP":
				return CellValueSources.ListLookup;

			case "QUERY RESULT":
				return CellValueSources.QueryResult;

			case "SEARCH FORM":
				return CellValueSources.SearchForm;

			case "SEARCH KFI INTEGRATION":
				return CellValueSources.SqlConnectorSearch;

			case "SEARCH ALTERNATE INTEGRATION":
				return CellValueSources.PluginSearch;

			default:
				return CellValueSources.None;
		}
	}

	/// <summary>
	/// Before the format type moves away from Custom, the user's regex is copied from the grid into
	/// the column model, so UpdateOutputValidationRegex can restore it when Custom is chosen again.
	/// This is skipped while a column is loading, because the grid then holds loaded values rather
	/// than user edits.
	/// </summary>
	private void OutputColumn_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
	{
		if (property_id == FORMAT_TYPE_ID)
		{
			if (!_loadingOutputColumn && CellFormatTypeFromName(previous_value) == CellFormatTypes.Custom)
			{
				// The user has set their own regex for the "Custom" format type, so we need to store it before changing to the next format type
				_currentOutputDocument.Columns[_currentOutputColumn].FormatRegex = OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
			}
		}
	}

	/// <summary>
	/// Changes made while properties are being added are ignored. Otherwise the first branch
	/// updates property visibility, and the second rebuilds or reloads the column's integration
	/// data.
	/// </summary>
	private void OutputColumn_PropertyGrid_PropertyChanged(string property_id, string new_value)
	{
		if (_addingOutputProperties)
		{
			return;
		}

		if (property_id == ALTERNATE_SOURCE_ID)
		{
			SetOutputSourcePropertiesVisible();
		}
		else if (property_id == FORMAT_TYPE_ID)
		{
			UpdateOutputValidationRegex();
		}
		else if (property_id == TOTAL_VALIDATION_TYPE_ID || property_id == VALUE_VALIDATION_TYPE_ID)
		{
			SetOutputValidationPropertiesVisible();
		}
		else if (property_id == AGGREGATE_METHOD_ID)
		{
			SetOutputAggregatePropertiesVisible();
		}

		if (property_id == ALTERNATE_SOURCE_ID || property_id == ALTERNATE_EDRMS_ID)
		{
			// Only update the integration data when the user changes the Value Source/Alternate Integration options
			if (_loadingOutputColumn)
			{
				return;
			}

			// The chosen source and alternate integration name are written to the column model
			// first, so GetIntegrationId below works from the new selection.
			_currentOutputDocument.Columns[_currentOutputColumn].Source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);
			SaveOutputColumnAlternateEdrmsName(_currentOutputDocument, _currentOutputColumn);

			// The previous integration objects are cleared, so settings from the old integration
			// cannot carry over. If the new integration cannot be found, the column is left with
			// none.
			_currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper = null;
			_currentOutputDocument.Columns[_currentOutputColumn].IntegrationConnectionSettings = null;
			_currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = null;

			var integrationId = GetIntegrationId(_currentOutputDocument.Columns[_currentOutputColumn]);
			if (!string.IsNullOrEmpty(integrationId))
			{
				// Only integrations that support recognition are used. Any other id falls through
				// to the warning below.
				if (_appContext.Integrations.IntegrationExistsFiltered(integrationId, IntegrationFilters.SupportsRecognition))
				{
					var context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer);
					var wrapper = _appContext.Integrations.GetIntegration(_appContext, integrationId, context, IntegrationFilters.SupportsRecognition);
					// Looks up the browse provider by the column's stored browse action id. This
					// can give null, in which case no browse settings are loaded.
					var browseProvider = UploadWindow.GetActionProviderByName(wrapper.KfiBrowseProviders, _currentOutputDocument.Columns[_currentOutputColumn].ConnectorBrowseActionId);
					if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
					{
						// We always need the connection settings for a plugin
						_logger.LogInformation($"Loading connection settings for integration '{integrationId}'. Output column index = {_currentOutputColumn}");
						_currentOutputDocument.Columns[_currentOutputColumn].IntegrationConnectionSettings = wrapper.DefaultConnectionSettings(context);
					}

					if (browseProvider != null)
					{
						// If we have a browse action, load the settings right away
						if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.SqlConnectorSearch || _currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
						{
							_logger.LogInformation($"Loading browse settings for integration '{integrationId}'. Output column index = {_currentOutputColumn}");
							_currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = browseProvider.DefaultSettings(context);
						}
					}

					_currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper = wrapper;
					_currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseProvider = browseProvider;
				}
				else
				{
					_logger.LogWarning($"Integration '{integrationId}' is missing or unlicensed. Output column index = {_currentOutputColumn}");
				}
			}

			// Refreshes the displayed integration settings from the column. This runs even when no
			// integration was found, so the cleared state is shown.
			LoadOutputColumnIntegrationSettings(_currentOutputDocument.Columns[_currentOutputColumn]);
		}
		else if (property_id == BROWSE_ACTION_TYPE_ID)
		{
			// A browse action change matters only when the column already has an integration
			// wrapper to take providers from.
			var wrapper = _currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper;
			if (wrapper != null)
			{
				// The settings of the outgoing browse provider are saved into the column before
				// the provider is replaced.
				SaveOutputColumnIntegrationSettings(_currentOutputDocument, _currentOutputColumn);

				var browseProvider = UploadWindow.GetActionProviderByName(wrapper.KfiBrowseProviders, new_value);
				_currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseProvider = browseProvider;
				if (browseProvider is not null)
				{
					if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.SqlConnectorSearch || _currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
					{
						_logger.LogInformation($"Loading browse settings for provider '{browseProvider.Id}'. Output column index = {_currentOutputColumn}");
						var context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer);
						_currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = browseProvider.DefaultSettings(context);
					}
				}

				LoadOutputColumnIntegrationSettings(_currentOutputDocument.Columns[_currentOutputColumn]);
			}
		}
	}
	
	/// <summary>
	/// Switches property visibility by source. QueryResult, ListLookup and SearchForm show the
	/// query, blank-reference and data source editors. SearchForm also shows search settings and
	/// relabels the query property with TABLE_CAPTION. StaticValue shows only the static value. For
	/// example, PluginSearch shows the default value and alternate integration properties.
	/// </summary>
	private void SetOutputSourcePropertiesVisible()
	{
		var source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);

		var databaseInputVisible = source is CellValueSources.QueryResult or CellValueSources.ListLookup or CellValueSources.SearchForm;
		var allowBlankReferencesVisible = source is CellValueSources.QueryResult or CellValueSources.ListLookup or CellValueSources.SearchForm;
		var dataSourceEditorVisible = source is CellValueSources.QueryResult or CellValueSources.ListLookup or CellValueSources.SearchForm;
		var searchFormVisible = source == CellValueSources.SearchForm;
		var staticValueVisible = source == CellValueSources.StaticValue;
		var defaultValueVisible = source is CellValueSources.ListLookup or CellValueSources.SearchForm or CellValueSources.SqlConnectorSearch or CellValueSources.PluginSearch;
		var databaseInputColumnName = searchFormVisible ? TABLE_CAPTION : SQL_QUERY_ID;
		var alternateIntegrationVisible = source == CellValueSources.PluginSearch;

		OutputColumn_PropertyGrid[STATIC_VALUE_ID].Visible = staticValueVisible;
		OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Visible = allowBlankReferencesVisible;
		_lookupDataSourcePresenter.Visible = dataSourceEditorVisible;
		OutputColumn_PropertyGrid[SQL_QUERY_ID].Visible = databaseInputVisible;
		OutputColumn_PropertyGrid[SEARCH_SETTINGS_ID].Visible = searchFormVisible;
		OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Visible = defaultValueVisible;
		OutputColumn_PropertyGrid[SQL_QUERY_ID].DisplayName = databaseInputColumnName;
		OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Visible = alternateIntegrationVisible;
	}

	private void SetOutputAggregatePropertiesVisible()
	{
		var visible = AggregateRows_CheckBox.Checked;
		OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Visible = visible;
		// The concatenation text shows only when rows are aggregated and the selected method,
		// mapped from its display text, is Concatenate.
		OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Visible = visible && _aggregateMethodsMapper[OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value] == GridAggregateMethods.Concatenate;
	}

	/// <summary>
	/// For both the total and the row validation type: PredefinedString shows the text property and
	/// Query shows the query property. The shared data source editor shows if either type is Query.
	/// </summary>
	private void SetOutputValidationPropertiesVisible()
	{
		var totalValidationType = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value);
		var totalValidationTextVisible = totalValidationType == ColumnValidationTypes.PredefinedString;
		OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Visible = totalValidationTextVisible;

		var totalValidationQueryVisible = totalValidationType == ColumnValidationTypes.Query;
		OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Visible = totalValidationQueryVisible;

		var rowValidationType = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
		var rowValidationTextVisible = rowValidationType == ColumnValidationTypes.PredefinedString;
		OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Visible = rowValidationTextVisible;

		var rowValidationQueryVisible = rowValidationType == ColumnValidationTypes.Query;
		OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Visible = rowValidationQueryVisible;

		var queryParametersVisible = totalValidationType == ColumnValidationTypes.Query || rowValidationType == ColumnValidationTypes.Query;
		_validationDataSourcePresenter.Visible = queryParametersVisible;
	}

	private void UpdateOutputValidationRegex()
	{
		// A non-Custom format disables the regex and fills in its predefined regex, or an empty
		// string if there is none. Custom enables editing and restores the stored regex. If no
		// regex is stored, the current grid value stays.
		var formatType = CellFormatTypeFromName(OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);
		var isCustom = formatType == CellFormatTypes.Custom;
		OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Enabled = isCustom;
		if (!isCustom)
		{
			OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = GridProcessingTable.GetColumnValidationRegex(formatType, string.Empty) ?? string.Empty;
		}
		else
		{
			// Recall the regex used for the custom type if it exists
			var customRegex = _currentOutputDocument.Columns[_currentOutputColumn].FormatRegex;
			if (!string.IsNullOrEmpty(customRegex))
			{
				OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = customRegex;
			}
		}
	}

	private void XmlFormat_Button_Click(object sender, EventArgs e)
	{
		if (OutputDocument_ComboBox.SelectedIndex > -1)
		{
			// The edited XML is stored only when the dialog returns OK. Cancelling leaves
			// XmlOutputFormat unchanged.
			using (var form = new CustomXml_Dialog(_appContext, _logger))
			{
				var xml = _currentOutputDocument.XmlOutputFormat;
				xml = form.ShowXmlEditor(xml, this, true);

				if (form.DialogResult == DialogResult.OK)
				{
					_currentOutputDocument.XmlOutputFormat = xml;
				}
			}
		}
	}
	
	/// <summary>
	/// Up is disabled on the first row and down on the last. With 3 rows, row 2 allows only up. The
	/// move handlers rely on this to keep the target index in range.
	/// </summary>
	private void EnableMoveInputColumnButtons(int row_index)
	{
		MoveUpInputColumn_Button.Enabled = row_index > 0;
		MoveDownInputColumn_Button.Enabled = row_index < InputColumns_DataGridView.RowCount - 1;
	}
	
	private void MoveUpInputColumn_Button_Click(object sender, EventArgs e)
	{
		SwapInputColumns(InputColumns_DataGridView.CurrentRow.Index, InputColumns_DataGridView.CurrentRow.Index - 1);
	}

	private void MoveDownInputColumn_Button_Click(object sender, EventArgs e)
	{
		SwapInputColumns(InputColumns_DataGridView.CurrentRow.Index, InputColumns_DataGridView.CurrentRow.Index + 1);
	}
	
	/// <summary>
	/// Moves the row at target_position to selected_position. For adjacent rows this swaps them:
	/// with selected 2 and target 1, row 1 is removed, row 2 shifts to 1, and the removed row is
	/// reinserted at 2. `_swappingColumns` suppresses RowEnter during the remove and insert.
	/// </summary>
	private bool SwapInputColumns(int selected_position, int target_position)
	{
		_swappingColumns = true;
		try
		{
			if (InputColumns_DataGridView.Rows.Count > 1 && InputColumns_DataGridView.CurrentRow.Index > -1)
			{
				// The current column is saved before rows move, because afterwards its index names
				// a different column.
				SaveCurrentInputColumnProperties(_currentInputDocument);

				// Swap the columns in the grid view
				var selectedRow = InputColumns_DataGridView.Rows[target_position];
				InputColumns_DataGridView.Rows.RemoveAt(target_position);
				InputColumns_DataGridView.Rows.Insert(selected_position, selectedRow);

				// Still need to store the column properties in the list as well
				var selectedColumn = _currentInputDocument.Columns[target_position];
				_currentInputDocument.Columns.RemoveAt(target_position);
				_currentInputDocument.Columns.Insert(selected_position, selectedColumn);

				// The selected column now sits at target_position, so the current index and the
				// move buttons follow it.
				_currentInputColumn = target_position;
				_swappingColumns = false;
				EnableMoveInputColumnButtons(target_position);
				return true;
			}
		}
		catch (Exception ex)
		{
			// On an exception, or when there are too few rows, the method logs, clears the flag
			// and returns false, leaving the order as it was.
			_logger.LogError(ex, ex.ToString());
		}

		_swappingColumns = false;
		return false;
	}
	
	private void EnableMoveOutputColumnButtons(int row_index)
	{
		MoveUpOutputColumn_Button.Enabled = row_index > 0;
		MoveDownOutputColumn_Button.Enabled = row_index < OutputColumns_DataGridView.RowCount - 1;
	}

	private void MoveUpOutputColumn_Button_Click(object sender, EventArgs e)
	{
		SwapOutputColumns(OutputColumns_DataGridView.CurrentRow.Index, OutputColumns_DataGridView.CurrentRow.Index - 1);
	}

	private void MoveDownOutputColumn_Button_Click(object sender, EventArgs e)
	{
		SwapOutputColumns(OutputColumns_DataGridView.CurrentRow.Index, OutputColumns_DataGridView.CurrentRow.Index + 1);
	}
	
	/// <summary>
	/// Works like SwapInputColumns, and also rewrites the input-to-output mappings, because output
	/// columns are referenced by their position.
	/// </summary>
	private bool SwapOutputColumns(int selected_position, int target_position)
	{
		_swappingColumns = true;
		try
		{
			if (OutputColumns_DataGridView.Rows.Count > 1 && OutputColumns_DataGridView.CurrentRow.Index > -1)
			{
				SaveCurrentOutputColumnProperties(_currentOutputDocument);

				// Swap the columns in the grid view
				var selectedRow = OutputColumns_DataGridView.Rows[target_position];
				OutputColumns_DataGridView.Rows.RemoveAt(target_position);
				OutputColumns_DataGridView.Rows.Insert(selected_position, selectedRow);

				// Still need to store the column properties in the list as well
				var selectedColumn = _currentOutputDocument.Columns[target_position];
				_currentOutputDocument.Columns.RemoveAt(target_position);
				_currentOutputDocument.Columns.Insert(selected_position, selectedColumn);

				// Fix the consistency with the input columns, ensuring that they point to the correct output column
				_currentOutputColumn = target_position;
				// For every input document bound to this output document, the two swapped indices
				// are exchanged. Moving row 3 up to 2, mappings of 3 become 2 and mappings of 2
				// become 3, so each input column still points at the same output column.
				for (var i = 0; i < _inputDocuments.Count; i++)
				{
					if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
					{
						// Found an input document bound to our output document
						for (var j = 0; j < _inputDocuments[i].Columns.Count; j++)
						{
							var mapped_output_column = _inputDocuments[i].Columns[j].OutputColumnIndex;
							if (mapped_output_column == selected_position)
							{
								_inputDocuments[i].Columns[j].OutputColumnIndex = target_position;
								if (_inputDocuments[i] == _currentInputDocument)
								{
									// For the input document on screen, the mapping cell in the
									// grid is updated too, so the grid matches the model.
									InputColumns_DataGridView[_inputColumnOutputMapColumn, j].Value = target_position;
								}
							}
							else if (mapped_output_column == target_position)
							{
								_inputDocuments[i].Columns[j].OutputColumnIndex = selected_position;
								if (_inputDocuments[i] == _currentInputDocument)
								{
									InputColumns_DataGridView[_inputColumnOutputMapColumn, j].Value = selected_position;
								}
							}
						}
					}
				}

				_swappingColumns = false;
				EnableMoveOutputColumnButtons(target_position);
				return true;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, ex.ToString());
		}

		// Reached when there were too few rows or an exception was caught. The flag is cleared so
		// later RowEnter events work again.
		_swappingColumns = false;
		return false;
	}
}
