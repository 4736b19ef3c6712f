// Written for the build: the grid columns editor's SetupForm, which its ShowGridColumnsDialog runs and the first commit
// does not ship. It fills what the rest of the form reads back: the name mappers and drop-downs, the rows of the input
// and output column property grids (the ids the Load/Save*ColumnProperties methods use), the field's grid settings
// (the reverse of SaveAllSettings) and the input and output layouts of the profile.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Collections;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms.Controls;
using GridAggregateMethods = PriraTor.Configuration.Models.GridAggregateMethods;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal partial class GridColumns_Form
{
    /// <summary>
    /// The text serves as both the category id and its shown caption. It is passed to the lookup
    /// presenter below, so that presenter's properties are grouped under this category.
    /// </summary>
    private const string LOOKUP_DATA_SOURCE_CATEGORY_ID = "Lookup Data Source";
    private const string VALIDATION_DATA_SOURCE_CATEGORY_ID = "Validation Data Source";

    /// <summary>
    /// The output and input grids share these names for their format lookups. The first entry,
    /// "Any", is the default in both grids.
    /// </summary>
    private static readonly string[] CELL_FORMAT_NAMES = ["Any", "Custom", "Integer", "Currency", "Decimal", "Date"];
    /// <summary>
    /// The second entry is STATIC_VALUE_ID itself. So the text that names the static value property
    /// on the output grid is also one of the validation types.
    /// </summary>
    private static readonly string[] VALIDATION_TYPE_NAMES = ["(none)", STATIC_VALUE_ID, "Data Source Query"];
    /// <summary>
    /// Only the output grid's alternate source lookup uses these names, and "(none)" is its
    /// default.
    /// </summary>
    private static readonly string[] ALTERNATE_SOURCE_NAMES = ["(none)", STATIC_VALUE_ID, "List Lookup", "Query Result", "Search Form", "Search KFI Integration", "Search Alternate Integration"];
    /// <summary>
    /// LoadFieldGridSettings selects from this list by casting GridFilterMode to an int and using
    /// it as the index. An entry's position must therefore equal the numeric value of the mode it
    /// shows: "No filter" at 0, "Filter by name" at 1, "Filter by tag" at 2.
    /// </summary>
    private static readonly string[] TEMPLATE_FILTER_NAMES = ["No filter", "Filter by name", "Filter by tag"];

    /// <summary>
    /// Returns true when every step succeeds. Any exception is logged and turned into false,
    /// including a throw from one of the helpers, such as an empty plugin list in
    /// AddOutputColumnProperties.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            // The title is the application's name followed by the field being edited.
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Grid Settings - " + _kfiField.Name;

            // The mappers must exist before the next steps. FillDropDowns reads
            // _dataInclusionMapper and _autoMergeRowsMapper, and AddOutputColumnProperties reads
            // the ignore-confidence and aggregate mappers.
            SetupMappers();
            FillDropDowns();
            // The property rows are added before any layout is loaded, so that the layouts have
            // rows to be read into.
            AddInputColumnProperties();
            AddOutputColumnProperties();
            // This runs after FillDropDowns because it selects items in those combo boxes.
            // TemplateFilter_ComboBox must already hold items: with none, Math.Clamp(…, 0, -1)
            // throws because its minimum exceeds its maximum.
            LoadFieldGridSettings();

            SetupInputColumnsGrid();
            SetupOutputColumnsGrid();

            // Output layouts first: each input layout names the output layout it maps to.
            LoadAllOutputDocumentSettings();
            LoadAllInputDocumentSettings();
            // An empty reference means there is no default. A reference is resolved against the
            // output layouts loaded two lines above, and it can still come back null if none
            // matches.
            _defaultOutputDocument = _kfiField.GridDefaultPromptOutput.IsEmpty ? null : GetOutputDocumentSettingsOrNullByNamedReference(_kfiField.GridDefaultPromptOutput);

            RefreshOutputDocumentList();
            RefreshOutputReferenceList();
            RefreshOutputDefaultList();
            // Picks the input layout to show: _initialInputDocument when it is set, otherwise the
            // first input layout's name, otherwise an empty string when there are no input
            // layouts.
            RefreshInputDocumentList(string.IsNullOrEmpty(_initialInputDocument) ? _inputDocuments.FirstOrDefault()?.Name ?? string.Empty : _initialInputDocument);
            // This guards the case where refreshing left the output drop-down without a selection
            // although layouts exist. The first one is then shown.
            if (_outputDocuments.Count > 0 && OutputDocument_ComboBox.SelectedIndex < 0)
            {
                OutputDocument_ComboBox.SelectedIndex = 0;
            }
            if (_defaultOutputDocument != null)
            {
                // Only runs when a default was resolved; otherwise DefaultOutputMap_ComboBox keeps
                // whatever RefreshOutputDefaultList left.
                FormUtil.SafeComboBoxTextSelect(DefaultOutputMap_ComboBox, _defaultOutputDocument.Name, 0);
            }

            // The input and output editing controls each stay disabled while their side has no
            // layouts.
            EnableInputControls(_inputDocuments.Count > 0);
            EnableOutputControls(_outputDocuments.Count > 0);

            // Opened from grid processing, the form edits the layout in use there.
            if (_shownDuringProcessing && !string.IsNullOrEmpty(_initialInputDocument))
            {
                // The tab is only switched when a starting input layout was named. Opened during
                // processing without one, the form stays on its current tab.
                Grid_TabControl.SelectedTab = InputDocuments_TabPage;
            }
            return true;
        }
        catch (Exception ex)
        {
            // The exception is passed as the template's single argument, so the log shows its full
            // text.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Pairs each enum value with the text shown for it. _dataInclusionMapper is created anew here,
    /// while the other three add their entries to mappers this method receives already existing.
    /// </summary>
    private void SetupMappers()
    {
        _dataInclusionMapper = new ValueMapper<GridDataInclusionModes, string>()
            .Add(GridDataInclusionModes.AlwaysInclude, "Always include")
            .Add(GridDataInclusionModes.ExcludeByDefault, "Exclude by default")
            .Add(GridDataInclusionModes.IncludeByDefault, "Include by default");
        _ignoreConfidenceMapper
            .Add(IgnoreConfidenceModes.None, "No")
            .Add(IgnoreConfidenceModes.IgnoreOnServer, "On the server")
            .Add(IgnoreConfidenceModes.IgnoreOnDesktop, "On the desktop")
            .Add(IgnoreConfidenceModes.WhenParentIncludesIgnored, "When the parent includes ignored rows");
        _aggregateMethodsMapper
            .Add(GridAggregateMethods.None, "(none)")
            .Add(GridAggregateMethods.Group, "Group")
            .Add(GridAggregateMethods.Sum, "Sum")
            .Add(GridAggregateMethods.Average, "Average")
            .Add(GridAggregateMethods.Min, "Minimum")
            .Add(GridAggregateMethods.Max, "Maximum")
            .Add(GridAggregateMethods.First, "First")
            .Add(GridAggregateMethods.Last, "Last")
            .Add(GridAggregateMethods.Concatenated, "Concatenate");
        _autoMergeRowsMapper
            .Add(GridAutoMergeTemplateMode.InheritFieldPreference, "Use the field's setting")
            .Add(GridAutoMergeTemplateMode.PreventAutoMerge, "Do not auto merge")
            .Add(GridAutoMergeTemplateMode.AutoMerge, "Auto merge");
    }

    private void FillDropDowns()
    {
        // Lists only the inclusion modes the mapper knows. Enum.GetValues returns them in
        // ascending numeric order, so that order, not the order of the Add calls, decides the
        // drop-down's order.
        FormUtil.FillComboBox(DataRowInclusion_ComboBox, _dataInclusionMapper.Lookup(Enum.GetValues<GridDataInclusionModes>().Where(_dataInclusionMapper.Contains)).ToArray(), true, false);
        // The auto-merge modes are listed in an explicit order, with the field-inherited setting
        // first.
        FormUtil.FillComboBox(AutoMergeRowTemplateMode_ComboBox, _autoMergeRowsMapper.Lookup(GridAutoMergeTemplateMode.InheritFieldPreference, GridAutoMergeTemplateMode.PreventAutoMerge, GridAutoMergeTemplateMode.AutoMerge).ToArray(), true, false);
        FormUtil.FillComboBox(TemplateFilter_ComboBox, TEMPLATE_FILTER_NAMES, true, false);
        // GridFileFormatToName must return one of these two names for LoadFieldGridSettings to
        // select the stored output format.
        FormUtil.FillComboBox(GridOutputFormat_ComboBox, [CSV_FILE, XML_FILE], true, false);
    }

    /// <summary>
    /// The row order here is the order the input column grid shows its properties.
    /// </summary>
    private void AddInputColumnProperties()
    {
        var grid = InputColumn_PropertyGrid;
        grid.AddTextProperty(DESCRIPTION_ID, string.Empty, "A description of the column", string.Empty, string.Empty);
        grid.AddTextProperty(DISPLAY_NAME_ID, string.Empty, "The name the column is shown under while processing", string.Empty, string.Empty);
        grid.AddTextProperty(GRID_BOTTOM_PATTERN, string.Empty, "Text in this column that marks the bottom of the grid", string.Empty, string.Empty);
        grid.AddTextProperty(IGNORE_ROW_PATTERN, string.Empty, "Rows whose text in this column matches are ignored", string.Empty, string.Empty);
        // New columns start with the first format name, "Any", for both the default and the
        // current value.
        grid.AddLookupProperty(FORMAT_TYPE_ID, string.Empty, "The format of the column's values", CELL_FORMAT_NAMES[0], CELL_FORMAT_NAMES, CELL_FORMAT_NAMES[0], true);
        grid.AddTextProperty(FORMAT_REGEX_ID, string.Empty, "The regular expression a custom value must match", string.Empty, string.Empty);
        // The decimal places start at "2", and the row only accepts numeric text.
        grid.AddTextProperty(FORMAT_DECIMALS_ID, string.Empty, "The number of decimal places", "2", "2", TextBoxValidations.Numeric);
        grid.AddLookupProperty(VALUE_VALIDATION_TYPE_ID, string.Empty, "How each value is validated", VALIDATION_TYPE_NAMES[0], VALIDATION_TYPE_NAMES, VALIDATION_TYPE_NAMES[0], true);
        // The validation calculation is edited through a custom browse button rather than typed.
        grid.AddBrowsableProperty(VALUE_VALIDATION_TEXT_ID, string.Empty, "The calculation each value is checked against", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddCheckBoxProperty(USE_REPLACE_REGEXES_ID, string.Empty, "Clean the values up with the replace regular expressions", false, false);
        grid.AddBrowsableProperty(REPLACE_REGEXES_ID, string.Empty, "The find and replace regular expression pairs", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
    }

    /// <summary>
    /// Rows appear in this order. Each call registers one property id on OutputColumn_PropertyGrid,
    /// and the later Load/Save calls read and write the rows through those ids.
    /// </summary>
    private void AddOutputColumnProperties()
    {
        var grid = OutputColumn_PropertyGrid;
        grid.AddTextProperty(DESCRIPTION_ID, string.Empty, "A description of the column", string.Empty, string.Empty);
        grid.AddCheckBoxProperty(READONLY_ID, string.Empty, "The user cannot edit the column's values", false, false);
        // Mapping is the one check box here that starts on: input columns may be mapped to an
        // output column unless it is unchecked.
        grid.AddCheckBoxProperty(ALLOW_MAPPING_ID, string.Empty, "Input columns may be mapped to this column", true, true);
        grid.AddLookupProperty(ALTERNATE_SOURCE_ID, string.Empty, "Where the column's value comes from when it is not read from the grid", ALTERNATE_SOURCE_NAMES[0], ALTERNATE_SOURCE_NAMES, ALTERNATE_SOURCE_NAMES[0], true);
        grid.AddTextProperty(STATIC_VALUE_ID, string.Empty, "The value every row takes", string.Empty, string.Empty);
        grid.AddTextProperty(DISPLAYED_CHECK_VALUE_ID, string.Empty, "The value shown as checked", string.Empty, string.Empty);
        grid.AddCheckBoxProperty(ALLOW_BLANK_REFERENCES_ID, string.Empty, "Look ups may use blank reference values", false, false);
        grid.AddTextProperty(SQL_QUERY_ID, string.Empty, "The query (or table) the value is looked up in", string.Empty, string.Empty);
        // The search settings show UNSET_CAPTION until they are set through the browse button.
        grid.AddBrowsableProperty(SEARCH_SETTINGS_ID, string.Empty, "The search form's settings", UNSET_CAPTION, UNSET_CAPTION, PropertyBrowseButtons.CustomBrowseButton, true);
        grid.AddTextProperty(DEFAULT_VALUE_ID, string.Empty, "The value used when none is found", string.Empty, string.Empty);
        grid.AddCheckBoxProperty(USE_REPLACE_REGEXES_ID, string.Empty, "Clean the values up with the replace regular expressions", false, false);
        grid.AddBrowsableProperty(REPLACE_REGEXES_ID, string.Empty, "The find and replace regular expression pairs", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddLookupProperty(FORMAT_TYPE_ID, string.Empty, "The format of the column's values", CELL_FORMAT_NAMES[0], CELL_FORMAT_NAMES, CELL_FORMAT_NAMES[0], true);
        grid.AddTextProperty(FORMAT_REGEX_ID, string.Empty, "The regular expression a custom value must match", string.Empty, string.Empty);
        grid.AddTextProperty(FORMAT_DECIMALS_ID, string.Empty, "The number of decimal places", "2", "2", TextBoxValidations.Numeric);
        grid.AddLookupProperty(TOTAL_VALIDATION_TYPE_ID, string.Empty, "How the column's total is validated", VALIDATION_TYPE_NAMES[0], VALIDATION_TYPE_NAMES, VALIDATION_TYPE_NAMES[0], true);
        grid.AddBrowsableProperty(TOTAL_VALIDATION_TEXT_ID, string.Empty, "The value the total is checked against", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddBrowsableProperty(TOTAL_VALIDATION_QUERY_ID, string.Empty, "The query the total is checked against", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddLookupProperty(VALUE_VALIDATION_TYPE_ID, string.Empty, "How each value is validated", VALIDATION_TYPE_NAMES[0], VALIDATION_TYPE_NAMES, VALIDATION_TYPE_NAMES[0], true);
        grid.AddBrowsableProperty(VALUE_VALIDATION_TEXT_ID, string.Empty, "The calculation each value is checked against", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddBrowsableProperty(VALUE_VALIDATION_QUERY_ID, string.Empty, "The query each value is checked against", string.Empty, string.Empty, PropertyBrowseButtons.CustomBrowseButton, false);
        grid.AddCheckBoxProperty(HIDE_ID, string.Empty, "The column is not shown while processing", false, false);
        grid.AddCheckBoxProperty(ALLOW_CALCULATIONS_ID, string.Empty, "Values may be typed as calculations", false, false);
        // Keeps only the modes the mapper knows, in ascending numeric order. Indexing [0] throws
        // if none remain, which makes SetupForm return false. The first name becomes the default.
        var ignore_confidence_names = _ignoreConfidenceMapper.Lookup(Enum.GetValues<IgnoreConfidenceModes>().Where(_ignoreConfidenceMapper.Contains)).ToList();
        grid.AddLookupProperty(IGNORE_CONFIDENCE_ID, string.Empty, "Whether the OCR confidence of the column's values is ignored", ignore_confidence_names[0], ignore_confidence_names, ignore_confidence_names[0], true);
        // The explicit order puts "(none)" first, so a new column's aggregate method defaults to
        // none.
        var aggregate_names = _aggregateMethodsMapper.Lookup(GridAggregateMethods.None, GridAggregateMethods.Group, GridAggregateMethods.Sum, GridAggregateMethods.Average,
            GridAggregateMethods.Min, GridAggregateMethods.Max, GridAggregateMethods.First, GridAggregateMethods.Last, GridAggregateMethods.Concatenated).ToList();
        grid.AddLookupProperty(AGGREGATE_METHOD_ID, string.Empty, "How the values of aggregated rows are combined", aggregate_names[0], aggregate_names, aggregate_names[0], true);
        // Concatenated values are joined with a comma and a space unless this text is changed.
        grid.AddTextProperty(AGGREGATE_CONCAT_TEXT_ID, string.Empty, "The text put between concatenated values", ", ", ", ");
        // plugin_names[0] needs at least one entry. An empty list throws here, and that exception
        // reaches SetupForm's catch.
        var plugin_names = GetPluginNames();
        grid.AddLookupProperty(ALTERNATE_EDRMS_ID, string.Empty, "The integration searched for the value", plugin_names[0], plugin_names, plugin_names[0], true);

        // Each category is added before the presenter that fills it. Both presenters write into
        // the same grid, each under its own category id and settings prefix, so their data source
        // properties stay apart.
        grid.AddCategory(LOOKUP_DATA_SOURCE_CATEGORY_ID, "The data source values are looked up in", LOOKUP_DATA_SOURCE_CATEGORY_ID);
        _lookupDataSourcePresenter = new DataSourceConnectionPresenter(_appContext, _appContext, _appContext.Integrations, this, grid, LOOKUP_DATA_SOURCE_CATEGORY_ID, LookupDataSourceSettingsPrefix, _logger);
        grid.AddCategory(VALIDATION_DATA_SOURCE_CATEGORY_ID, "The data source values are validated against", VALIDATION_DATA_SOURCE_CATEGORY_ID);
        _validationDataSourcePresenter = new DataSourceConnectionPresenter(_appContext, _appContext, _appContext.Integrations, this, grid, VALIDATION_DATA_SOURCE_CATEGORY_ID, ValidationDataSourceSettingsPrefix, _logger);
    }

    /// <summary>The field's grid settings into the controls (SaveAllSettings writes them back).</summary>
    private void LoadFieldGridSettings()
    {
        var field = _kfiField;
        // NumericUpDown.Value throws when set outside Minimum..Maximum, so every stored number is
        // clamped first. For example, a stored 500 with a Maximum of 100 shows as 100.
        Whitespace_UpDown.Value = Math.Clamp(field.GridBottomWhitespace, Whitespace_UpDown.Minimum, Whitespace_UpDown.Maximum);
        // Only ProcessPage checks the box; every other search area leaves it unchecked.
        SearchPage_CheckBox.Checked = field.GridSearchArea == DiscoveryAreas.ProcessPage;
        AutoMerge_CheckBox.Checked = field.AutoMergeOrphans;
        // The check box is inverted: forced validation fixes leave ignoring unchecked.
        AllowIgnore_CheckBox.Checked = !field.GridForceValidationFixes;
        MinPageCount_UpDown.Value = Math.Clamp(field.GridMinPageCount, MinPageCount_UpDown.Minimum, MinPageCount_UpDown.Maximum);
        MaxPageCount_UpDown.Value = Math.Clamp(field.GridMaxPageCount, MaxPageCount_UpDown.Minimum, MaxPageCount_UpDown.Maximum);
        AutoProcessing_CheckBox.Checked = field.GridAutoProcess;
        PerformAutoEnhancement_CheckBox.Checked = field.GridPerformAutoEnhancement;
        // The keywords are shown as one '|'-separated string, for example ["Qty", "Price"] gives
        // "Qty|Price". A null list gives an empty box.
        GridHeaderKeywords_TextBox.Text = string.Join("|", field.GridHeaderKeywords ?? []);
        ShowNewMapPrompt_CheckBox.Checked = field.GridShowNewMapPrompt;
        DefaultInputName_TextBox.Text = field.GridInputDefaultName ?? string.Empty;
        DefaultFilterTag_TextBox.Text = field.GridDefaultFilterTag ?? string.Empty;
        // The mode's numeric value is the list index, clamped to the items present. For example, a
        // value of 5 with three items selects index 2, "Filter by tag".
        TemplateFilter_ComboBox.SelectedIndex = Math.Clamp((int)field.GridFilterMode, 0, TemplateFilter_ComboBox.Items.Count - 1);
        // A mode the mapper lacks passes an empty string, leaving the choice to
        // SafeComboBoxTextSelect's fallback index of 0.
        FormUtil.SafeComboBoxTextSelect(DataRowInclusion_ComboBox, _dataInclusionMapper.Contains(field.GridDataRowsInclusionMode) ? _dataInclusionMapper[field.GridDataRowsInclusionMode] : string.Empty, 0);
        // Only the EnableSecondaryOcr bit is shown; any other bits in the flags have no control
        // here.
        SecondaryOcr_CheckBox.Checked = field.GridSecondaryOcrFlags.HasFlag(SecondaryOcrFlags.EnableSecondaryOcr);

        UseIntegerRegex_CheckBox.Checked = field.UseGridIntegerCleanUp;
        // Each type's regex pairs are shown as text through RegexPairsToString. A null list shows
        // as empty, and the same pattern repeats for decimal, currency and date.
        IntegerReplaceRegexes_TextBox.Text = (field.GridIntegerReplaceRegexes ?? []).RegexPairsToString();
        UseDecimalRegex_CheckBox.Checked = field.UseGridDecimalCleanUp;
        DecimalReplaceRegexes_TextBox.Text = (field.GridDecimalReplaceRegexes ?? []).RegexPairsToString();
        UseCurrencyRegex_CheckBox.Checked = field.UseGridCurrencyCleanUp;
        CurrencyReplaceRegexes_TextBox.Text = (field.GridCurrencyReplaceRegexes ?? []).RegexPairsToString();
        UseDateRegex_CheckBox.Checked = field.UseGridDateCleanUp;
        DateReplaceRegexes_TextBox.Text = (field.GridDateReplaceRegexes ?? []).RegexPairsToString();

        // The font scale and the column character limit are clamped to their controls' ranges,
        // like the numbers above.
        DataFont_ScaleUpDown.Value = Math.Clamp(field.GridDataFontScale, DataFont_ScaleUpDown.Minimum, DataFont_ScaleUpDown.Maximum);
        MaxColumnChars_UpDown.Value = Math.Clamp(field.GridMaxColumnCharacters, MaxColumnChars_UpDown.Minimum, MaxColumnChars_UpDown.Maximum);
        WrapLongColumnText_CheckBox.Checked = field.GridWrapLongText;
        // One flags value drives four check boxes, each showing one GridSummaryRowFlags bit.
        ShowTotals_CheckBox.Checked = field.GridVisibleSummaryRows.HasFlag(GridSummaryRowFlags.ShowTotals);
        ShowChecks_CheckBox.Checked = field.GridVisibleSummaryRows.HasFlag(GridSummaryRowFlags.ShowChecks);
        ShowDifferences_CheckBox.Checked = field.GridVisibleSummaryRows.HasFlag(GridSummaryRowFlags.ShowDifferences);
        ShowOutputTo_CheckBox.Checked = field.GridVisibleSummaryRows.HasFlag(GridSummaryRowFlags.ShowOutputDocumentName);
        HighlightHighConfOcr_CheckBox.Checked = field.GridHighlightHighConfOcr;

        GridColumnDelimiter_TextBox.Text = field.GridOutputColumnDelimiter ?? string.Empty;
        GridRowDelimiter_TextBox.Text = field.GridOutputRowDelimiter ?? string.Empty;
        GridOutputHeaders_CheckBox.Checked = field.GridOutputHeaderNames;
        GridToSeparateOutputFile_CheckBox.Checked = field.GridOutputToSeparateFile;
        // The stored format is turned into one of the two names filled by FillDropDowns, falling
        // back to index 0 when it matches neither.
        FormUtil.SafeComboBoxTextSelect(GridOutputFormat_ComboBox, GridFileFormatToName(field.GridOutputFormat), 0);
        // This is set after the check box is loaded, so the format choice is only enabled when
        // grid output goes to a separate file.
        GridOutputFormat_ComboBox.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
        // A null file name or path shows as an empty box.
        GridFileName_TextBox.Text = field.GridOutputSeparateFileName ?? string.Empty;
        GridSeparateOutputPath_TextBox.Text = field.GridOutputSeparateFilePath ?? string.Empty;
        GridRowsOnNewLine_CheckBox.Checked = field.GridOutputRowsOnNewLine;
        GridRemoveOutputRowDelimiters_CheckBox.Checked = field.GridOutputRemoveRowDelimiters;
        QuoteOutput_CheckBox.Checked = field.GridQuoteOutput;
    }
}
