/*
 * Copies grid-import settings back and forth between the editor's controls and the input and
 * output document view models held in _inputDocuments and _outputDocuments. When a document combo
 * box changes selection, its handler first saves the document that was shown, then loads the newly
 * selected one, so edits are written back before the controls are reused. Save methods commit
 * pending grid edits, give the document a unique name, then copy control and property-grid values
 * into the model. Load methods fill the controls from a model or with blank defaults while
 * _loadingItem is raised. Apply and OK both go through SaveAllSettings, and OK closes the form
 * only when that returns true.
 */
using Drarivan.ImagXpress;
using Drarivan.NotateXpress;
using PriraTor.Abstractions.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.DocumentProcessing.UI.WinForms;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.ViewModels;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WPF;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.LineItems.Ocr;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

namespace PriraTor.Desktop.LineItems.UI.WinForms;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
    /// <summary>
    /// Rebuilds a combo box's items from _outputDocuments, but only when dirty_flag is set. Entry 0
    /// is "(as input)", so the document at list index i sits at combo index i + 1. The flag is
    /// cleared in finally even when the rebuild throws, so a failed refresh is not retried until
    /// something sets the flag again.
    /// </summary>
    private void RefreshOutputComboBox(ComboBox combo_box, ref bool dirty_flag)
    {
        if (dirty_flag)
        {
            try
            {
                // Raised for the whole replacement of Items and lowered in finally, so an
                // exception cannot leave it set.
                _refreshingOutputDocuments = true;

                var names = _outputDocuments.Select(document => document.Name).ToArray();

                combo_box.Items.Clear();
                combo_box.Items.Add("(as input)");
                combo_box.Items.AddRange(names);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the combo box may be left partly filled.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                _refreshingOutputDocuments = false;
                dirty_flag = false;
            }
        }
    }

    /// <summary>
    /// Skipped while the input list is being rebuilt. Otherwise it saves the document that was
    /// shown, resets the column selection, and then loads the newly selected document.
    /// </summary>
    private void InputDocument_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_refreshingInputDocumentList == false)
        {
            if (_currentInputDocument != null)
            {
                SaveInputDocumentSettings(_currentInputDocument);

                // After a save the names differ only when VersionInputName renamed the document.
                // The list is then rebuilt so the combo shows the new name.
                if (_currentInputDocument.Name != InputName_TextBox.Text)
                {
                    RefreshInputDocumentList(InputDocument_ComboBox.Text, false);
                }

                // Reset so that SaveCurrentInputColumnProperties writes nothing into the next
                // document until one of its columns is selected.
                _currentInputColumn = -1;
            }

            _currentInputDocument = SelectedInputDocument;
            LoadCurrentInputDocumentSettings();

            // With 3 documents, index 0 disables Previous and enables Next, and index 2 enables
            // Previous and disables Next.
            InputPrevious_Button.Enabled = InputDocument_ComboBox.SelectedIndex > 0;
            InputNext_Button.Enabled = InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1;
        }
    }

    /// <summary>
    /// Works like the input handler, except that nothing may be selected afterwards. In that case
    /// the controls are blanked and _currentOutputDocument is cleared, so later saves have no stale
    /// document to write into.
    /// </summary>
    private void OutputDocument_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_refreshingOutputDocumentList == false)
        {
            if (_currentOutputDocument != null)
            {
                SaveOutputDocumentSettings(_currentOutputDocument);

                if (_currentOutputDocument.Name != OutputName_TextBox.Text)
                {
                    // A null argument is passed here; the input handler passes the current combo
                    // text instead.
                    RefreshOutputDocumentList(null);
                }

                _currentOutputColumn = -1;
            }

            if (OutputDocument_ComboBox.SelectedIndex > -1)
            {
                _currentOutputDocument = SelectedOutputDocument;
                LoadCurrentOutputDocumentSettings();
            }
            else
            {
                LoadBlankOutputDocumentSettings();

                _currentOutputDocument = null;
            }

            // With no output documents the index is -1, so both buttons end up disabled (-1 < -1
            // is false).
            OutputPrevious_Button.Enabled = OutputDocument_ComboBox.SelectedIndex > 0;
            OutputNext_Button.Enabled = OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1;
        }
    }

    /// <summary>
    /// Saves only when a document is selected. The possibly renamed name is then written back into
    /// the text box, so the user sees the name that was actually stored.
    /// </summary>
    private void SaveCurrentInputDocumentSettings()
    {
        if (InputDocument_ComboBox.SelectedIndex > -1)
        {
            SaveInputDocumentSettings(_currentInputDocument);

            if (_currentInputDocument.Name != InputName_TextBox.Text)
            {
                InputName_TextBox.Text = _currentInputDocument.Name;
            }
        }
    }

    /// <summary>
    /// Returns a name that no other input document uses, compared ignoring case. A blank or
    /// whitespace name becomes "Blank". On a clash, any trailing number is stripped and replaced by
    /// that number plus one; with no trailing number it starts at 2. For example, "Invoice" becomes
    /// "Invoice 2", and if that is also taken, "Invoice 3".
    /// </summary>
    private string VersionInputName(GridInputDocumentViewModel document)
    {
        var name = document.Name;

        if (string.IsNullOrWhiteSpace(name))
        {
            name = "Blank";
        }

        while (DuplicateInputNameExists(document, name))
        {
            // \d+$ captures the run of digits at the end of the name. It is empty when the name
            // has none.
            var version_string = (Regex.Match(name, @"\d+$").Value ?? string.Empty);

            name = name.Substring(0, name.Length - version_string.Length).TrimEnd();
            // The digits are replaced by their value plus one: "Doc 9" becomes "Doc 10". A digit
            // run too long for an int fails to parse, so the default 1 is used and the result ends
            // in " 2".
            name = $"{name} {ToInt32(version_string, 1) + 1}";
        }

        return name;
    }

    /// <summary>
    /// Returns default_value for empty text, non-numeric text, and numbers outside the int range.
    /// </summary>
    private int ToInt32(string value, int default_value)
    {
        if (int.TryParse(value, out var parsed_int))
        {
            return parsed_int;
        }

        return default_value;
    }

    /// <summary>
    /// Follows the same versioning rules as VersionInputName, but checks against the output
    /// document list.
    /// </summary>
    private string VersionOutputName(GridOutputDocumentViewModel document)
    {
        var name = document.Name;

        if (string.IsNullOrWhiteSpace(name))
        {
            name = "Blank";
        }

        while (DuplicateOutputNameExists(document, name))
        {
            var version_string = (Regex.Match(name, @"\d+$").Value ?? string.Empty);

            name = name.Substring(0, name.Length - version_string.Length).TrimEnd();
            name = $"{name} {ToInt32(version_string, 1) + 1}";
        }

        return name;
    }

    /// <summary>
    /// The document being named is excluded by reference. The culture-aware case-insensitive
    /// comparison makes "invoice" clash with "Invoice".
    /// </summary>
    private bool DuplicateInputNameExists(GridInputDocumentViewModel document, string name)
    {
        return _inputDocuments.Any(d => d != document &&
                                        string.Equals(name, d.Name, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Output counterpart of DuplicateInputNameExists, with the same reference exclusion and
    /// comparison.
    /// </summary>
    private bool DuplicateOutputNameExists(GridOutputDocumentViewModel document, string name)
    {
        return _outputDocuments.Any(d => d != document &&
                                        string.Equals(name, d.Name, StringComparison.CurrentCultureIgnoreCase));
    }

    private void SaveInputDocumentSettings(GridInputDocumentViewModel document)
    {
        // Commits any cell still being edited, so the row values read below include that edit.
        InputColumns_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);

        document.Name = InputName_TextBox.Text;
        // The typed name is assigned first so that VersionInputName starts from it. A changed
        // result means the name was blank or already used, and the user is warned.
        document.Name = VersionInputName(document);

        if (document.Name != InputName_TextBox.Text)
        {
            if (string.IsNullOrWhiteSpace(InputName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser(
                    $"Input document name can not be blank, renaming this document to '{document.Name}'",
                    PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(
                    $"Input document name '{InputName_TextBox.Text}' has already been used, renaming this document to '{document.Name}'",
                    PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
        }

        document.Description = InputDescription_TextBox.Text;
        document.FilterTag = FilterTag_TextBox.Text;
        document.RememberColumns = RememberColumns_CheckBox.Checked;

        // Turning the option off throws away any stored column locations by replacing them with an
        // empty list.
        if (document.RememberColumns == false)
        {
            document.ColumnLocations = new List<decimal>();
        }

        document.RememberRows = RememberRows_CheckBox.Checked;

        if (document.RememberRows == false)
        {
            // Likewise, turning off RememberRows discards any stored row distances.
            document.RowDistances = new List<int>();
        }

        // The combo text is looked up in _autoMergeRowsMapper to get the enum value. The load
        // methods do the reverse lookup.
        document.AutoMergeTemplateMode = _autoMergeRowsMapper[AutoMergeRowTemplateMode_ComboBox.Text];
        // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves going to the
        // even number.
        document.SkipStartPages = Convert.ToInt32(SkipStartPages_UpDown.Value);
        document.SkipEndPages = Convert.ToInt32(SkipEndPages_UpDown.Value);
        document.MaxRows = Convert.ToInt32(MaxRows_UpDown.Value);

        var grid_type = GridTypeFromName(InputSource_ComboBox.Text);
        // A source name that maps to no known grid type is stored as Pdf.
        if (grid_type == GridTypes.NotSet)
        {
            grid_type = GridTypes.Pdf;
        }

        document.GridType = grid_type;
        document.GridBottomPattern = GridBottomPattern_TextBox.Text;
        document.GridBottomWhitespace = InputDocumentWhitespace_UpDown.Value;
        document.IgnoreRowPattern = IgnoreRowPattern_TextBox.Text;
        document.LastPagePattern = LastPagePattern_TextBox.Text;

        // When the number of columns matches the grid's rows, only names and output mappings are
        // updated in place, which keeps every other per-column property. A null Columns list also
        // goes to the rebuild branch.
        if (document.Columns?.Count == InputColumns_DataGridView.RowCount)
        {
            for (var column_index = 0; column_index < document.Columns.Count; column_index++)
            {
                document.Columns[column_index].Name = InputColumns_DataGridView[_inputColumnNameColumn, column_index].Value as string;
                document.Columns[column_index].OutputColumnIndex = (int)InputColumns_DataGridView[_inputColumnOutputMapColumn, column_index].Value;
            }
        }
        else
        {
            // Rebuild path: new column models are made with empty word locations, so any
            // per-column properties not shown in the grid start out unset.
            document.Columns = InputColumns_DataGridView.Rows.Cast<DataGridViewRow>()
                .Select(row => new GridInputColumnViewModel
                                   {
                                       Name = (string)row.Cells[_inputColumnNameColumn].Value,
                                       OutputColumnIndex = (int)row.Cells[_inputColumnOutputMapColumn].Value,
                                       WordLocations = new List<decimal>()
                                   })
                .ToList();
        }

        // Runs after Columns is final, so _currentInputColumn indexes the list that is kept.
        SaveCurrentInputColumnProperties(document);
    }

    private void SaveCurrentInputColumnProperties(GridInputDocumentViewModel document)
    {
        if (_currentInputColumn > -1)
        {
            SaveInputColumnProperties(document, _currentInputColumn);
        }
    }

    /// <summary>
    /// Copies the property-grid entries into one column. FormatRegex is written only for the Custom
    /// format type; otherwise the column keeps its earlier regex.
    /// </summary>
    private void SaveInputColumnProperties(GridInputDocumentViewModel document, int column_index)
    {
        try
        {
            document.Columns[column_index].Description = InputColumn_PropertyGrid[DESCRIPTION_ID].Value;
            document.Columns[column_index].DisplayName = InputColumn_PropertyGrid[DISPLAY_NAME_ID].Value;
            document.Columns[column_index].GridBottomPattern = InputColumn_PropertyGrid[GRID_BOTTOM_PATTERN].Value;
            document.Columns[column_index].UseReplaceRegexes = InputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked;
            document.Columns[column_index].ReplaceRegexes = InputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value;
            document.Columns[column_index].FormatType = CellFormatTypeFromName(InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);

            if (document.Columns[column_index].FormatType == CellFormatTypes.Custom)
            {
                document.Columns[column_index].FormatRegex = InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
            }

            document.Columns[column_index].ValueValidationType =
                ColumnValidationTypeFromName(InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
            document.Columns[column_index].ValueValidationText = InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value;
            document.Columns[column_index].IgnoreRowPattern = InputColumn_PropertyGrid[IGNORE_ROW_PATTERN].Value;
        }
        catch (Exception ex)
        {
            // Any exception is logged and swallowed. Properties assigned before the failure stay
            // written and the rest are skipped.
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Output counterpart of SaveCurrentInputDocumentSettings: it saves only with a selection and
    /// shows the stored name.
    /// </summary>
    private void SaveCurrentOutputDocumentSettings()
    {
        if (OutputDocument_ComboBox.SelectedIndex > -1)
        {
            SaveOutputDocumentSettings(_currentOutputDocument);

            if (_currentOutputDocument.Name != OutputName_TextBox.Text)
            {
                OutputName_TextBox.Text = _currentOutputDocument.Name;
            }
        }
    }

    /// <summary>
    /// Follows the same name handling as the input save, but here the list is refreshed before the
    /// warning whenever the name was changed.
    /// </summary>
    private void SaveOutputDocumentSettings(GridOutputDocumentViewModel document)
    {
        OutputColumns_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);

        document.Name = OutputName_TextBox.Text;
        document.Name = VersionOutputName(document);

        if (document.Name != OutputName_TextBox.Text)
        {
            RefreshOutputDocumentList(null);

            if (string.IsNullOrWhiteSpace(OutputName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser(
                    $"Output document name can not be blank, renaming this document to '{document.Name}'",
                    PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(
                    $"Output document name '{OutputName_TextBox.Text}' has already been used, renaming this document to '{document.Name}'",
                    PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
        }

        document.Description = OutputDescription_TextBox.Text;
        document.AggregateRows = AggregateRows_CheckBox.Checked;

        // Only names are copied, from grid column 0. The Columns list is indexed by grid row and
        // is neither grown nor shrunk here.
        for (var column_index = 0; column_index < OutputColumns_DataGridView.Rows.Count; column_index++)
        {
            document.Columns[column_index].Name = (string)OutputColumns_DataGridView[0, column_index].Value;
        }

        SaveCurrentOutputColumnProperties(document);
    }

    private void SaveCurrentOutputColumnProperties(GridOutputDocumentViewModel document)
    {
        if (_currentOutputColumn > -1)
        {
            SaveOutputColumnProperties(document, _currentOutputColumn);
        }
    }

    /// <summary>
    /// Copies every output-column property from the property grid. The lookup and validation data
    /// sources come from their presenters' Save results, and the mapper dictionaries turn display
    /// text into enum values. Integration settings are copied last.
    /// </summary>
    private void SaveOutputColumnProperties(GridOutputDocumentViewModel document, int column_index)
    {
        try
        {
            document.Columns[column_index].Description = OutputColumn_PropertyGrid[DESCRIPTION_ID].Value;
            document.Columns[column_index].ReadOnly = OutputColumn_PropertyGrid[READONLY_ID].Checked;
            document.Columns[column_index].AllowMapping = OutputColumn_PropertyGrid[ALLOW_MAPPING_ID].Checked;
            document.Columns[column_index].StaticValue = OutputColumn_PropertyGrid[STATIC_VALUE_ID].Value;
            document.Columns[column_index].DisplayedCheckValue = OutputColumn_PropertyGrid[DISPLAYED_CHECK_VALUE_ID].Value;
            document.Columns[column_index].Source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);
            document.Columns[column_index].AllowBlankReferences = OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Checked;
            document.Columns[column_index].LookupDataSource = _lookupDataSourcePresenter.Save();
            document.Columns[column_index].SqlQuery = OutputColumn_PropertyGrid[SQL_QUERY_ID].Value;
            document.Columns[column_index].DefaultValue = OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Value;
            document.Columns[column_index].UseReplaceRegexes = OutputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked;
            document.Columns[column_index].ReplaceRegexes = OutputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value;
            document.Columns[column_index].FormatType = CellFormatTypeFromName(OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);

            if (document.Columns[column_index].FormatType == CellFormatTypes.Custom)
            {
                document.Columns[column_index].FormatRegex = OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
            }

            document.Columns[column_index].TotalValidationType =
                ColumnValidationTypeFromName(OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value);
            document.Columns[column_index].TotalValidationText = OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Value;
            document.Columns[column_index].TotalValidationQuery = OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Value;
            document.Columns[column_index].ValueValidationType =
                ColumnValidationTypeFromName(OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
            document.Columns[column_index].ValueValidationText = OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value;
            document.Columns[column_index].ValueValidationQuery = OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Value;
            document.Columns[column_index].ValidationDataSource = _validationDataSourcePresenter.Save();
            document.Columns[column_index].Hide = OutputColumn_PropertyGrid[HIDE_ID].Checked;
            document.Columns[column_index].AllowCalculations = OutputColumn_PropertyGrid[ALLOW_CALCULATIONS_ID].Checked;
            // The property-grid text must be a key of the mapper for the lookup to yield a value.
            document.Columns[column_index].IgnoreConfidence = _ignoreConfidenceMapper[OutputColumn_PropertyGrid[IGNORE_CONFIDENCE_ID].Value];
            document.Columns[column_index].AggregateMethod = _aggregateMethodsMapper[OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value];
            document.Columns[column_index].AggregateConcatenationText = OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Value;

            SaveOutputColumnIntegrationSettings(document, column_index);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Stores the alternate EDRMS id and the browse action. Connection and browse settings are then
    /// read out of the same property grid, told apart by CONNECTION_SETTING_PREFIX and
    /// BROWSE_SETTING_PREFIX.
    /// </summary>
    private void SaveOutputColumnIntegrationSettings(GridOutputDocumentViewModel document, int column_index)
    {
        SaveOutputColumnAlternateEdrmsName(document, column_index);

        document.Columns[column_index].ConnectorBrowseActionId = OutputColumn_PropertyGrid[BROWSE_ACTION_TYPE_ID].Value;

        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid,
                                                                           document.Columns[column_index]
                                                                               .IntegrationConnectionSettings,
                                                                           _logger, CONNECTION_SETTING_PREFIX);

        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid,
                                                                           document.Columns[column_index].IntegrationBrowseSettings,
                                                                           _logger, BROWSE_SETTING_PREFIX);
    }

    private void SaveOutputColumnAlternateEdrmsName(GridOutputDocumentViewModel document, int column_index)
    {
        var alternate_edrms_name = OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Value;
        // NameToId is called before the "(none)" check; its result is discarded when "(none)" is
        // selected.
        var alternate_edrms_id = _appContext.Integrations.NameToId(alternate_edrms_name);

        if (alternate_edrms_name != "(none)")
        {
            document.Columns[column_index].AlternateEdrmsId = alternate_edrms_id;
        }
        else
        {
            // "(none)" is stored as an empty id.
            document.Columns[column_index].AlternateEdrmsId = string.Empty;
        }
    }

    /// <summary>
    /// Loads only when a document is selected.
    /// </summary>
    private void LoadCurrentInputDocumentSettings()
    {
        if (InputDocument_ComboBox.SelectedIndex > -1)
        {
            LoadInputDocumentSettings(_currentInputDocument);
        }
    }

    /// <summary>
    /// Fills the input controls and the column grid from a document, with _loadingItem raised for
    /// the duration.
    /// </summary>
    private void LoadInputDocumentSettings(GridInputDocumentViewModel document)
    {
        _loadingItem = true;

        InputName_TextBox.Text = document.Name;
        InputDescription_TextBox.Text = document.Description;
        FilterTag_TextBox.Text = document.FilterTag;
        RememberColumns_CheckBox.Checked = document.RememberColumns;
        RememberRows_CheckBox.Checked = document.RememberRows;
        AutoMergeRowTemplateMode_ComboBox.Text = _autoMergeRowsMapper[document.AutoMergeTemplateMode];
        // The Pdf name is passed as the fallback argument to the combo selection.
        InputSource_ComboBox.SafeComboBoxTextSelect(GridTypeToName(document.GridType), _logger, GridTypeToName(GridTypes.Pdf));
        SkipStartPages_UpDown.Value = document.SkipStartPages;
        SkipEndPages_UpDown.Value = document.SkipEndPages;
        MaxRows_UpDown.Value = document.MaxRows;
        GridBottomPattern_TextBox.Text = document.GridBottomPattern;
        InputDocumentWhitespace_UpDown.Value = document.GridBottomWhitespace;
        IgnoreRowPattern_TextBox.Text = document.IgnoreRowPattern;
        LastPagePattern_TextBox.Text = document.LastPagePattern;

        // Raised around the output-reference selection. With no linked output document, the first
        // entry is selected.
        _loadingOutputReferences = true;
        if (document.OutputDocument != null)
        {
            OutputDocumentReference_ComboBox.SafeComboBoxTextSelect(document.OutputDocument.Name);
        }
        else
        {
            OutputDocumentReference_ComboBox.SelectedIndex = 0;
        }
        _loadingOutputReferences = false;

        InputColumns_DataGridView.Rows.Clear();

        // The output column count covers both the number of input columns and the highest mapped
        // index. For example, 3 columns mapped to 0, 4 and 1 give max(3, 5) = 5.
        var output_column_count = document.Columns.Count;
        // Guarded because Enumerable.Max throws on an empty sequence, so a document with no
        // columns keeps a count of 0.
        if (output_column_count > 0)
        {
            output_column_count = Math.Max(output_column_count, document.Columns.Max(c => c.OutputColumnIndex) + 1);
        }

        // The output column list is refreshed before the rows, with their OutputColumnIndex
        // values, are added.
        RefreshOutputColumnList(output_column_count, document.OutputDocument);

        foreach (var column in document.Columns)
        {
            InputColumns_DataGridView.Rows.Add(column.Name, column.OutputColumnIndex);
        }

        _loadingItem = false;
    }

    private void LoadCurrentOutputDocumentSettings()
    {
        if (OutputDocument_ComboBox.SelectedIndex > -1)
        {
            LoadOutputDocumentSettings(_currentOutputDocument);
        }
    }

    /// <summary>
    /// Fills the output controls from a document. Only column names go into the grid; the other
    /// column properties stay in the model.
    /// </summary>
    private void LoadOutputDocumentSettings(GridOutputDocumentViewModel document)
    {
        _loadingItem = true;

        OutputName_TextBox.Text = document.Name;
        OutputDescription_TextBox.Text = document.Description;
        AggregateRows_CheckBox.Checked = document.AggregateRows;

        OutputColumns_DataGridView.Rows.Clear();

        foreach (var column in document.Columns)
        {
            OutputColumns_DataGridView.Rows.Add(column.Name);
        }

        _loadingItem = false;
    }

    /// <summary>
    /// Resets the input controls to defaults: empty text, both Remember options on, no auto-merge,
    /// zero page and row limits, Pdf source, and no columns.
    /// </summary>
    private void LoadBlankInputDocumentSettings()
    {
        _loadingItem = true;

        InputName_TextBox.Text = string.Empty;
        InputDescription_TextBox.Text = string.Empty;
        FilterTag_TextBox.Text = string.Empty;
        RememberColumns_CheckBox.Checked = true;
        RememberRows_CheckBox.Checked = true;
        AutoMergeRowTemplateMode_ComboBox.Text = _autoMergeRowsMapper[GridAutoMergeTemplateMode.None];
        SkipStartPages_UpDown.Value = 0;
        SkipEndPages_UpDown.Value = 0;
        MaxRows_UpDown.Value = 0;
        InputSource_ComboBox.SafeComboBoxTextSelect(GridTypeToName(GridTypes.Pdf), _logger, GridTypeToName(GridTypes.Pdf));
        GridBottomPattern_TextBox.Text = string.Empty;
        InputDocumentWhitespace_UpDown.Value = 0;
        IgnoreRowPattern_TextBox.Text = string.Empty;
        LastPagePattern_TextBox.Text = string.Empty;
        InputColumns_DataGridView.Rows.Clear();

        _loadingItem = false;
    }

    /// <summary>
    /// Clears the output name, the description and the column grid. The AggregateRows check box is
    /// left as it was.
    /// </summary>
    private void LoadBlankOutputDocumentSettings()
    {
        _loadingItem = true;

        OutputName_TextBox.Text = string.Empty;
        OutputDescription_TextBox.Text = string.Empty;
        OutputColumns_DataGridView.Rows.Clear();

        _loadingItem = false;
    }

    /// <summary>
    /// Row remembering and MaxRows are enabled only when the chosen source is Image. Remove is
    /// enabled only while more than one column row exists. Previous and Next also depend on the
    /// current position in the list.
    /// </summary>
    private void EnableInputControls(bool enable)
    {
        InputDocument_ComboBox.Enabled = enable;
        InputName_TextBox.Enabled = enable;
        InputDescription_TextBox.Enabled = enable;
        FilterTag_TextBox.Enabled = enable;
        RememberColumns_CheckBox.Enabled = enable;
        InputSource_ComboBox.Enabled = enable;
        var is_image_source = GridTypeFromName(InputSource_ComboBox.Text) == GridTypes.Image;
        RememberRows_CheckBox.Enabled = enable && is_image_source;
        AutoMergeRowTemplateMode_ComboBox.Enabled = enable;
        SkipStartPages_UpDown.Enabled = enable;
        SkipEndPages_UpDown.Enabled = enable;
        MaxRows_UpDown.Enabled = enable && is_image_source;
        GridBottomPattern_TextBox.Enabled = enable;
        InputDocumentWhitespace_UpDown.Enabled = enable;
        IgnoreRowPattern_TextBox.Enabled = enable;
        LastPagePattern_TextBox.Enabled = enable;
        InputColumns_DataGridView.Enabled = enable;
        AddInputColumn_Button.Enabled = enable;
        RemoveInputColumn_Button.Enabled = enable && InputColumns_DataGridView.RowCount > 1;
        OutputDocumentReference_ComboBox.Enabled = enable;
        InputColumn_PropertyGrid.Enabled = enable;
        GenerateOutputDocument_Button.Enabled = enable;
        InputPrevious_Button.Enabled = enable && InputDocument_ComboBox.SelectedIndex > 0;
        InputNext_Button.Enabled = enable && InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1;
        InputDelete_Button.Enabled = enable;
    }

    /// <summary>
    /// The XML format button is enabled only when the output format combo shows XML_FILE. Remove
    /// needs more than one output column row.
    /// </summary>
    private void EnableOutputControls(bool enable)
    {
        OutputDocument_ComboBox.Enabled = enable;
        OutputName_TextBox.Enabled = enable;
        OutputDescription_TextBox.Enabled = enable;
        AggregateRows_CheckBox.Enabled = enable;
        XmlFormat_Button.Enabled = enable && GridOutputFormat_ComboBox.Text == XML_FILE;
        OutputColumns_DataGridView.Enabled = enable;
        AddOutputColumn_Button.Enabled = enable;
        RemoveOutputColumn_Button.Enabled = enable && OutputColumns_DataGridView.RowCount > 1;
        OutputColumn_PropertyGrid.Enabled = enable;
        OutputPrevious_Button.Enabled = enable && OutputDocument_ComboBox.SelectedIndex > 0;
        OutputNext_Button.Enabled = enable && OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1;
        OutputCopy_Button.Enabled = enable;
        OutputDelete_Button.Enabled = enable;
    }

    /// <summary>
    /// Saves without closing, whatever SaveAllSettings returns.
    /// </summary>
    private void Apply_Button_Click(object sender, EventArgs e)
    {
        SaveAllSettings();
    }

    /// <summary>
    /// The dialog closes with OK only when every setting saved; otherwise it stays open.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        if (SaveAllSettings())
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
