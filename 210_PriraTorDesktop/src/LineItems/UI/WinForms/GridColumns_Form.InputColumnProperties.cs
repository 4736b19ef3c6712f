/*
 * Handles the events of a grid-column editor form: property-grid browse and change events for
 * input and output columns, the source-type combo and configuration button, regex clean-up buttons
 * and the separate-output-file options. Browse handlers open a modal dialog (regex editor,
 * validation editor, database search, integration setting browser) and pass the accepted result
 * back through the ref current_value the grid displays. On cancel, most of them set cancel_change
 * instead. All handlers read and write the shared _currentInputDocument/_currentInputColumn and
 * _currentOutputDocument/_currentOutputColumn selection. Flags such as _loadingInputColumn,
 * _addingInputProperties and _loadingDefaultMap mute handlers while the form fills its controls.
 * Pairs of name converters translate the format, validation and grid-type enums to and from the
 * strings the grid and combos show.
 */
namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;
    using Drarivan.NotateXpress13.Common;
    using Common;
    using Controls;
    using Core.Connectors;
    using Core.Common;
    using Core.Integrations;
    using Core.LineItems;
    using Core.Recognition.SmartZone;
    using Dialogs;
    using PriraTor.Configuration.Models;
    using PriraTor.Core.Connectors.Common;
    using PriraTor.Core;
    using PriraTor.Core.Environment;
    using PriraTor.Core.Extensions;
    using PriraTor.Core.IO;
    using PriraTor.Desktop.Integrations.UI;
    using PriraTor.Integrations.UI;
    using Integrations;
    using Logging;
    using GridSettingsEditor;
    using PriraTor.Collections.Extensions;
    using PriraTor.Windows.Native;
    using Microsoft.Extensions.Logging;
    using PriraTor.Desktop.Dialogs.Scan;
    using PriraTor.Desktop.UI.WinForms;
    using DbQueryConfig_Form = PriraTor.Desktop.Kfis.UI.WinForms.DbQueryConfig_Form;
    using RegexEditOptions = PriraTor.Desktop.Kfis.UI.WinForms.RegexEditOptions;
    using RegexEdit_Form = PriraTor.Desktop.Kfis.UI.WinForms.RegexEdit_Form;
    using LineEndings = PriraTor.Desktop.Kfis.UI.WinForms.LineEndings;
    using RegexModes = PriraTor.Desktop.Kfis.UI.WinForms.RegexModes;

    // ReSharper disable once InconsistentNaming
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        /// <summary>
        /// Dispatches on property_id, and each branch may rewrite current_value and set
        /// cancel_change. Setting branches match by prefix and strip it, so a property id made of
        /// CONNECTION_SETTING_PREFIX followed by "Name" browses the connection setting "Name".
        /// Unmatched ids fall through and change nothing.
        /// </summary>
        private void OutputColumn_PropertyGrid_PropertyBrowsing(string property_id,
            ref string current_value, ref bool cancel_change)
        {
            if (property_id == REPLACE_REGEXES_ID)
            {
                // The regex text is tied to the USE_REPLACE_REGEXES_ID checkbox property, which
                // the dialog can also flip.
                this.EditRegex(this.OutputColumn_PropertyGrid, USE_REPLACE_REGEXES_ID, "Output Column",
                    ref current_value, ref cancel_change);
            }
            else if (property_id == SEARCH_SETTINGS_ID)
            {
                // The dialog edits a clone, and the column's settings are replaced only on OK, so
                // Cancel leaves them untouched. DataSource and TableName come from what the form
                // currently shows, not from the stored copy.
                var search_settings = this._currentOutputDocument.Columns[
                        this._currentOutputColumn].SearchSettings.Clone();
                search_settings.DataSource = this._lookupDataSourcePresenter.Save();
                search_settings.TableName = this.OutputColumn_PropertyGrid[SQL_QUERY_ID].Value;
                this._appContext.ConnectorServices.CreateConnectorActionExecutorFactory();
                using (var search_settings_form = new DBSearchConfig_Form(this._appContext, this._logger))
                {
                    var result = search_settings_form.ShowDialog(this, search_settings, this._placeholderReplacer, this._appContext);
                    if (result == DialogResult.OK)
                    {
                        this._currentOutputDocument.Columns[this._currentOutputColumn].SearchSettings = search_settings;
                        // The caption reflects the result: zero configured search columns shows
                        // UNSET_CAPTION, one or more shows SET_CAPTION.
                        current_value = search_settings.Columns.Count > 0 ? SET_CAPTION : UNSET_CAPTION;
                    }
                    else if (result.Equals(DialogResult.Retry))
                    {
                        // Retry is read as the dialog failing to load the table, so only a warning
                        // is shown. On Retry or Cancel, neither current_value nor cancel_change is
                        // touched.
                        MessageBox.Show("Unable to display the Configure Search page. \n\nPlease check the supplied table name and ODBC settings.", "Invalid Table/View", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else if (property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ||
                property_id == TOTAL_VALIDATION_TEXT_ID || property_id == TOTAL_VALIDATION_QUERY_ID)
            {
                using (var validation_form = new GridValidationEdit_Form(this._appContext, this._logger))
                {
                    var name = this._currentOutputDocument.Columns[this._currentOutputColumn].Name;
                    // Both value properties map to VALUE_VALIDATION_TYPE_ID and both total
                    // properties map to TOTAL_VALIDATION_TYPE_ID. For example,
                    // TOTAL_VALIDATION_QUERY_ID on a column named Amount gives "Total", is_calc
                    // false, type "Query" and the title "Edit Total Validation Query for
                    // 'Amount'".
                    var validation_type_id = property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ? VALUE_VALIDATION_TYPE_ID : TOTAL_VALIDATION_TYPE_ID;
                    var validation_name = property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ? "Value" : "Total";
                    var is_calc = property_id == VALUE_VALIDATION_TEXT_ID || property_id == TOTAL_VALIDATION_TEXT_ID;
                    var type_name = is_calc ? "Calculation" : "Query";
                    var title = "Edit " + validation_name + " Validation " + type_name + " for '" + name + "'";
                    // Placeholders are built from every output column name, in column order, with
                    // the "GO" prefix.
                    var placeholder_names = GridValidationEdit_Form.GetPlaceholderNames(
                        this._currentOutputDocument.Columns.Select(c => c.Name).ToList(), this._kfi, "GO");
                    if (property_id == TOTAL_VALIDATION_QUERY_ID)
                    {
                        // Only a total query gets an extra leading placeholder, keyed by the
                        // 1-based column position. The third column (_currentOutputColumn 2)
                        // yields "GT3", labelled "(Total) " plus its name.
                        placeholder_names.Insert(0, "GT" + (this._currentOutputColumn + 1).ToString(),
                            "(Total) " + name);
                    }

                    if (validation_form.ShowDialog(this._appContext, this, true, current_value,
                        placeholder_names, title, is_calc) == DialogResult.OK)
                    {
                        if (!validation_form.EnableValidation)
                        {
                            // When the user switches validation off, the matching type property is
                            // reset to the NotSet display name "(none)". The edited text is still
                            // returned on the next line.
                            this.OutputColumn_PropertyGrid[validation_type_id].Value = ColumnValidationTypeToName(ColumnValidationTypes.NotSet);
                        }

                        current_value = validation_form.ValidationText;
                    }
                    else
                    {
                        // Cancel keeps the grid's previous validation text.
                        cancel_change = true;
                    }
                }
            }
            else if (property_id.StartsWith(CONNECTION_SETTING_PREFIX))
            {
                // Pushes the grid's current values into the column's settings object before
                // browsing, so the integration sees unsaved edits. Afterwards it refreshes the
                // grid from the same object, passing the position of the browsed setting. Any
                // exception is logged and swallowed so the grid event never fails.
                try
                {
                    var setting_name = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);
                    var context = new IntegrationContext(this._appContext, new WrappedWindowReference(this), this._itemProgressFactory, this._placeholderReplacer, false);
                    var integration = this._currentOutputDocument.Columns[this._currentOutputColumn].IntegrationWrapper;
                    var settings = this._currentOutputDocument.Columns[this._currentOutputColumn].IntegrationConnectionSettings;
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.OutputColumn_PropertyGrid,
                        settings, this._logger, CONNECTION_SETTING_PREFIX);
                    this._logger.LogInformation("Browsing output column integration connection settings '" + setting_name + "'");
                    integration.ConnectionSettingBrowsing(context, settings, setting_name, ref current_value,
                        ref cancel_change);
                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(this.OutputColumn_PropertyGrid,
                        settings, this._logger, CONNECTION_SETTING_PREFIX, settings.IndexOf(setting_name));
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex, ex.ToString());
                }
            }
            else if (property_id.StartsWith(BROWSE_SETTING_PREFIX))
            {
                try
                {
                    var column = this._currentOutputDocument.Columns[this._currentOutputColumn];
                    var integration = column.IntegrationWrapper;
                    var kfi_integration = column.IntegrationBrowseProvider;
                    // Columns without a browse provider ignore the browse request entirely.
                    if (kfi_integration != null)
                    {
                        var setting_name = property_id.Substring(BROWSE_SETTING_PREFIX.Length);
                        var context = new IntegrationContext(this._appContext, new WrappedWindowReference(this), this._itemProgressFactory, this._placeholderReplacer, false);
                        // Stores the column's integration settings first, so the browse runs
                        // against the values currently entered.
                        SaveOutputColumnIntegrationSettings(this._currentOutputDocument, this._currentOutputColumn);
                        IIntegrationSettings connection_settings;
                        // A column whose source is the KFI connector uses its own connection
                        // settings, refreshed from the grid. Any other source uses the KFI-level
                        // connection settings.
                        if (column.Source == CellValueSources.KfiConnector)
                        {
                            connection_settings = column.IntegrationConnectionSettings;
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.OutputColumn_PropertyGrid,
                                connection_settings, this._logger, CONNECTION_SETTING_PREFIX);
                        }
                        else
                        {
                            connection_settings = GetKfiIntegrationConnectionSettings(context, integration);
                        }
                        var settings = column.IntegrationBrowseSettings;
                        // Browse settings are refreshed from the grid just before the provider
                        // sees them, then written back afterwards, mirroring the
                        // connection-setting branch.
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(this.OutputColumn_PropertyGrid,
                            settings, this._logger, BROWSE_SETTING_PREFIX);
                        this._logger.LogInformation("Browsing output column integration browse settings '" + setting_name + "'");
                        kfi_integration.OnSettingBrowsing(context, connection_settings, settings, null,
                            setting_name, ref current_value, ref cancel_change);
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(this.OutputColumn_PropertyGrid,
                            settings, this._logger, BROWSE_SETTING_PREFIX, settings.IndexOf(setting_name));
                    }
                }
                catch(Exception ex)
                {
                    this._logger.LogError(ex, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Prefers the settings held by an owning KFI_Field_Form. Without such an owner, it loads
        /// them for _kfi through IntegrationManager.
        /// </summary>
        private IIntegrationSettings GetKfiIntegrationConnectionSettings(IntegrationContext context, IIntegrationWrapper integration)
        {
            if (this.Owner is KFI_Field_Form kfi_field_form)
            {
                return kfi_field_form.GetIntegrationConnectionSettings();
            }

            return IntegrationManager.LoadKfiConnectionSettings(context, integration, this._kfi, this._logger, false);
        }

        /// <summary>
        /// Gives the display name used by the format-type property. Enum values not listed return
        /// null.
        /// </summary>
        private string CellFormatTypeToName(CellFormatTypes cell_type)
        {
            switch (cell_type)
            {
                case CellFormatTypes.Any:
                    return "Any";
                case CellFormatTypes.Custom:
                    return "Custom";
                case CellFormatTypes.Integer:
                    return "Integer";
                case CellFormatTypes.Currency:
                    return "Currency";
                case CellFormatTypes.Decimal:
                    return "Decimal";
                case CellFormatTypes.Date:
                    return "Date";
            }

            return null;
        }

        /// <summary>
        /// Inverse of CellFormatTypeToName, compared case-sensitively. Any unrecognised name, null
        /// included, becomes Custom, so an unknown format is treated as a user-defined regex.
        /// </summary>
        private CellFormatTypes CellFormatTypeFromName(string format_name)
        {
            switch (format_name)
            {
                case "Any":
                    return CellFormatTypes.Any;
                case "Custom":
                    return CellFormatTypes.Custom;
                case "Integer":
                    return CellFormatTypes.Integer;
                case "Currency":
                    return CellFormatTypes.Currency;
                case "Decimal":
                    return CellFormatTypes.Decimal;
                case "Date":
                    return CellFormatTypes.Date;
            }

            return CellFormatTypes.Custom;
        }

        private void InputColumn_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            // Runs only on user edits of the format type, not while a column is being loaded, so
            // loading cannot overwrite the stored custom regex.
            if (property_id == FORMAT_TYPE_ID && !this._loadingInputColumn)
            {
                var previous_type = this.CellFormatTypeFromName(previous_value);
                // Because unknown names parse as Custom, leaving an unrecognised previous format
                // also saves the regex text shown. The saved value is what
                // UpdateInputValidationRegex restores when Custom is picked again.
                if (previous_type == CellFormatTypes.Custom)
                {
                    // Save custom regex in case the user changes back to Custom
                    this._currentInputDocument.Columns[this._currentInputColumn].FormatRegex = this.InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
                }
            }
        }

        private void InputColumn_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            // Skipped while properties are being added, so that building the grid does not
            // recompute the regex or visibility.
            if (this._addingInputProperties)
            {
                return;
            }

            if (property_id == FORMAT_TYPE_ID)
            {
                this.UpdateInputValidationRegex();
            }
            else if (property_id == VALUE_VALIDATION_TYPE_ID)
            {
                this.SetInputValidationPropertiesVisible();
            }
        }

        /// <summary>
        /// A standard format locks the regex field and fills it with that format's regex, or empty
        /// when none is returned. Custom unlocks it and restores the column's saved regex, but only
        /// if one exists. For example, switching Integer to Custom with nothing saved leaves the
        /// Integer regex text in place, now editable.
        /// </summary>
        private void UpdateInputValidationRegex()
        {
            var format = this.CellFormatTypeFromName(this.InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);
            var editable = format == CellFormatTypes.Custom;
            this.InputColumn_PropertyGrid[FORMAT_REGEX_ID].Enabled = editable;
            if (format != CellFormatTypes.Custom)
            {
                // Use standard formatting regex
                this.InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = GridProcessingTable.GetColumnValidationRegex(format, string.Empty) ?? string.Empty;
            }
            else
            {
                // Retrieve custom regex that the user possibly assigned
                var custom_format_regex = this._currentInputDocument.Columns[this._currentInputColumn].FormatRegex;
                if (!string.IsNullOrEmpty(custom_format_regex))
                {
                    this.InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = custom_format_regex;
                }
            }
        }

        private void SetInputValidationPropertiesVisible()
        {
            var type = this.ColumnValidationTypeFromName(this.InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
            // The validation text row is shown only for StaticValue. Every other type, including
            // an unrecognised name, hides it.
            var visible = type == ColumnValidationTypes.StaticValue;
            this.InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Visible = visible;
        }

        /// <summary>
        /// Display names for the validation-type property. Note that UseRegularExpression is shown
        /// as "Data Source Query"; unlisted values return null.
        /// </summary>
        private string ColumnValidationTypeToName(ColumnValidationTypes cell_type)
        {
            switch (cell_type)
            {
                case ColumnValidationTypes.NotSet:
                    return "(none)";
                case ColumnValidationTypes.StaticValue:
                    return STATIC_VALUE_ID;
                case ColumnValidationTypes.UseRegularExpression:
                    return "Data Source Query";
            }

            return null;
        }

        /// <summary>
        /// "(none)", the NotSet display name, has no case of its own and reaches NotSet through the
        /// fallback, as does any unknown name.
        /// </summary>
        private ColumnValidationTypes ColumnValidationTypeFromName(string validation_type)
        {
            switch (validation_type)
            {
                case "Any":
                    return ColumnValidationTypes.NotSet;
                case STATIC_VALUE_ID:
                    return ColumnValidationTypes.StaticValue;
                case "Data Source Query":
                    return ColumnValidationTypes.UseRegularExpression;
            }

            return ColumnValidationTypes.NotSet;
        }

        /// <summary>
        /// Each type button pairs its own checkbox and textbox with the control-based EditRegex
        /// overload; the name only changes the dialog title.
        /// </summary>
        private void IntegerRegexBrowse_Button_Click(object sender, EventArgs e)
        {
            this.EditRegex(this.UseIntegerRegex_CheckBox, this.IntegerReplaceRegexes_TextBox, "Integer");
        }

        private void DecimalRegexBrowse_Button_Click(object sender, EventArgs e)
        {
            this.EditRegex(this.UseDecimalRegex_CheckBox, this.DecimalReplaceRegexes_TextBox, "Decimal");
        }

        private void CurrencyRegexBrowse_Button_Click(object sender, EventArgs e)
        {
            this.EditRegex(this.UseCurrencyRegex_CheckBox, this.CurrencyReplaceRegexes_TextBox, "Currency");
        }

        private void DateRegexBrowse_Button_Click(object sender, EventArgs e)
        {
            this.EditRegex(this.UseDateRegex_CheckBox, this.DateReplaceRegexes_TextBox, "Date");
        }

        /// <summary>
        /// Parses the textbox into regex pairs and opens the editor in InputReplace mode with CRLF
        /// line endings. The dialog fills the same options object, which is read back only on OK,
        /// so Cancel leaves both controls unchanged. For "Date" the title reads "&lt;application
        /// name&gt; - Edit Date Clean-up Regex".
        /// </summary>
        private void EditRegex(CheckBox use_regex_checkbox, TextBox regex_textbox, string regex_name)
        {
            using (var regex_edit_form = new RegexEdit_Form(this._appContext, this._logger))
            {
                var options = new RegexEditOptions(RegexModes.InputReplace, string.Empty,
                    use_regex_checkbox.Checked, regex_textbox.Text.RegexPairsFromString().ToList(), LineEndings.CRLF);

                var title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit " + regex_name + " Clean-up Regex";

                if (regex_edit_form.ShowRegexEditor(this, title, options) == DialogResult.OK)
                {
                    use_regex_checkbox.Checked = options.UseRegexChecked;
                    regex_textbox.Text = options.ReplaceRegexPairs.RegexPairsToString();
                }
            }
        }

        /// <summary>
        /// Same flow as the control overload, but the checkbox state lives in the property named by
        /// use_regex_property_id. The text travels through current_value, and Cancel sets
        /// cancel_change rather than leaving controls alone.
        /// </summary>
        private void EditRegex(PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid property_grid, string use_regex_property_id, string regex_name,
            ref string current_value, ref bool cancel_change)
        {
            using (var regex_edit_form = new RegexEdit_Form(this._appContext, this._logger))
            {
                var options = new RegexEditOptions(RegexModes.InputReplace, string.Empty,
                    property_grid[use_regex_property_id].Checked, current_value.RegexPairsFromString().ToList(), LineEndings.CRLF);

                var title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit " + regex_name + " Clean-up Regex";

                if (regex_edit_form.ShowRegexEditor(this, title, options) == DialogResult.OK)
                {
                    property_grid[use_regex_property_id].Checked = options.UseRegexChecked;
                    current_value = options.ReplaceRegexPairs.RegexPairsToString();
                }
                else
                {
                    cancel_change = true;
                }
            }
        }

        /// <summary>
        /// Input columns support only a value validation calculation (is_calc always true, "GI"
        /// placeholders, no total or query variant) and the replace regexes. Other property ids are
        /// ignored.
        /// </summary>
        private void InputColumn_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            if (property_id == VALUE_VALIDATION_TEXT_ID)
            {
                using (var validation_form = new GridValidationEdit_Form(this._appContext, this._logger))
                {
                    var name = this._currentInputDocument.Columns[this._currentInputColumn].Name;
                    var title = "Edit Value Validation Calculation for " + name;

                    if (validation_form.ShowDialog(this._appContext, this, true, current_value,
                        GridValidationEdit_Form.GetPlaceholderNames(this._currentInputDocument.Columns.Select(c => c.Name).ToList(), this._kfi, "GI"), title, true) == DialogResult.OK)
                    {
                        if (!validation_form.EnableValidation)
                        {
                            // As on the output side, disabling validation resets the type property
                            // to "(none)" while still returning the edited text.
                            this.InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value = ColumnValidationTypeToName(ColumnValidationTypes.NotSet);
                        }

                        current_value = validation_form.ValidationText;
                    }
                    else
                    {
                        // Cancel keeps the existing validation text in the grid.
                        cancel_change = true;
                    }
                }
            }
            else if (property_id == REPLACE_REGEXES_ID)
            {
                this.EditRegex(this.InputColumn_PropertyGrid, USE_REPLACE_REGEXES_ID, "Input Column",
                    ref current_value, ref cancel_change);
            }
        }

        private void InputColumns_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Only logs. Because the event is handled, the DataGridView does not show its default
            // error dialog.
            if (e.Exception != null)
            {
                this._logger.LogError(e.Exception, e.Exception.ToString());
            }
        }

        /// <summary>
        /// force the property grid to refresh otherwise the expand/collapse button for the
        /// first category in the list will not get drawn
        /// </summary>
        private void GridColumns_Form_Shown(object sender, EventArgs e)
        {
            // Passing true also invalidates child controls, so the whole grid repaints.
            this.InputColumn_PropertyGrid.Invalidate(true);
        }

        /// <summary>
        /// workaround for grid column combo styling bug
        /// </summary>
        private void InputColumns_DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Checks the grid's current EditingControl and restores the default back color on the
            // cell style only when that editor is a combo box; other editors keep their style.
            var combo_box = this.InputColumns_DataGridView.EditingControl as ComboBox;
            if (combo_box != null)
            {
                e.CellStyle.BackColor = this.InputColumns_DataGridView.DefaultCellStyle.BackColor;
            }
        }

        private void UpdateGridSourceControlsState(GridTypes grid_type)
        {
            // Only data-source grid types enable the source configuration button and show the
            // display-name property. The manual-data controls are then updated separately.
            var is_query = grid_type.IsDataSource();
            this.InputSourceConfig_Button.Enabled = is_query;
            this.InputColumn_PropertyGrid[DISPLAY_NAME_ID].Visible = is_query;
            this.UpdateManualControlsState(grid_type);
        }

        private void UpdateManualControlsState(GridTypes grid_type)
        {
            // Row limits and row remembering apply only to ManualData; ManualHere and every other
            // type disable them.
            var is_manual = grid_type == GridTypes.ManualData;
            this.MaxRows_UpDown.Enabled = is_manual;
            this.RememberRows_CheckBox.Enabled = is_manual;
        }

        private void DefaultOutputMap_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the default map combo is being filled.
            if (!this._loadingDefaultMap)
            {
                // Index 0 (the first entry) and -1 (no selection) both mean no default output
                // document.
                if (this.DefaultOutputMap_ComboBox.SelectedIndex < 1)
                {
                    this._defaultOutputDocument = null;
                }
                else
                {
                    // Matches by displayed name. If no document has that name, the default becomes
                    // null, just as for index 0.
                    this._defaultOutputDocument = this._outputDocuments.FirstOrDefault(
                        d => d.Name == this.DefaultOutputMap_ComboBox.Text);
                }
            }
        }

        /// <summary>
        /// Display names for the input source combo. Enum values not listed fall back to "OCR",
        /// unlike GridTypeFromName, which falls back to None.
        /// </summary>
        private string GridTypeToName(GridTypes grid_type)
        {
            switch (grid_type)
            {
                case GridTypes.Ocr:
                    return "OCR";
                case GridTypes.ManualData:
                    return "Manual Data";
                case GridTypes.Odbc:
                    return "ODBC";
                case GridTypes.XmlFile:
                    return XML_FILE;
                case GridTypes.KfiConnector:
                    return "KFI Connector";
                case GridTypes.AlternativeConnector:
                    return "Alternative Connector";
                case GridTypes.ManualHere:
                    return "Manual";
                case GridTypes.None:
                    return "(none)";
            }

            return "OCR";
        }

        private GridTypes GridTypeFromName(string name)
        {
            // Every check is a whole-string, current-culture, case-insensitive comparison, so
            // "odbc" gives Odbc, and "Manual" and "Manual Data" cannot shadow each other
            // regardless of order.
            if (String.Equals(name, "OCR", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.Ocr;
            }

            if (String.Equals(name, "ODBC", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.Odbc;
            }

            if (String.Equals(name, XML_FILE, StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.XmlFile;
            }

            if (String.Equals(name, "KFI Connector", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.KfiConnector;
            }

            if (String.Equals(name, "Alternative Connector", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.AlternativeConnector;
            }

            if (String.Equals(name, "Manual Data", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.ManualData;
            }

            if (String.Equals(name, "Manual", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.ManualHere;
            }

            if (String.Equals(name, "(none)", StringComparison.CurrentCultureIgnoreCase))
            {
                return GridTypes.None;
            }

            // Unrecognised names, including empty text, are logged and mapped to None, which
            // disables the source button and manual controls downstream.
            this._logger.LogWarning("Name '" + name + "' is not a valid grid type");
            return GridTypes.None;
        }

        private void InputSource_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The control state is derived from the combo's text, not its index, so it must match
            // the names produced by GridTypeToName.
            this.UpdateGridSourceControlsState(this.GridTypeFromName(this.InputSource_ComboBox.Text));
        }

        private void InputSourceConfig_Button_Click(object sender, EventArgs e)
        {
            var grid_type = this.GridTypeFromName(this.InputSource_ComboBox.Text);
            var kfi = this._kfi;
            // Only ODBC, XML file and the two connector types have a configuration dialog. OCR,
            // manual and none do nothing.
            switch (grid_type)
            {
                case GridTypes.Odbc:
                    {
                        using (var query_edit_form = new DbQueryConfig_Form(this._appContext, this._logger))
                        {
                            var data = new DbQueryConfig_Form.DbQueryConfig();
                            // The data source is deep-cloned, or kept null, so the dialog edits a
                            // copy. A null query is shown as empty text.
                            data.DataSource = this._currentInputDocument.LookupDataSource?.DeepClone();
                            data.Query = this._currentInputDocument.SqlQuery ?? String.Empty;
                            // ShowDialog returns a nullable result here, and only an explicit true
                            // commits the data source and query.
                            if (query_edit_form.ShowDialog(this, kfi, data,
                                "'" + this._kfiField.Name + "' ODBC Settings", this._placeholderReplacer) == true)
                            {
                                this._currentInputDocument.LookupDataSource = data.DataSource;
                                this._currentInputDocument.SqlQuery = data.Query ?? String.Empty;
                            }
                        }
                    }
                    break;

                case GridTypes.XmlFile:
                    {
                        using (var xml_input_form = new GridXmlInput_Form(this._appContext, this._logger))
                        {
                            var config = new GridXmlInput_Form.XmlConfig
                            {
                                FilePath = this._currentInputDocument.XmlFilePath,
                                XPath = this._currentInputDocument.XmlXPath
                            };

                            // File path and XPath are written back only on OK.
                            if (xml_input_form.ShowDialog(config, this) == DialogResult.OK)
                            {
                                this._currentInputDocument.XmlFilePath = config.FilePath;
                                this._currentInputDocument.XmlXPath = config.XPath;
                            }
                        }
                    }
                    break;

                case GridTypes.KfiConnector:
                    {
                        using (var dollar_lookup_form = new GridInputConnector_Form(this._appContext, this._logger))
                        {
                            // Requires an integration type on the KFI. When it is empty or
                            // "(none)", the user is warned, and break leaves the switch with the
                            // form disposed by its using block.
                            if (String.IsNullOrEmpty(kfi.EdrmsIntegrationType) || String.Equals(kfi.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase))
                            {
                                LoggingNotification.LogWarningAndShowUser("KFI has no Integration configured.", String.Empty);
                                break;
                            }

                            var dollar_data = new GridInputConnector_Form.ConnectorQueryConfig();
                            dollar_data.ConnectorId = kfi.EdrmsIntegrationType;
                            dollar_data.ActionId = this._currentInputDocument.ConnectorActionId;
                            // Connection data comes from the KFI, while action and query settings
                            // come from the input document.
                            dollar_data.ConnectionProfileReference = kfi.ConnectionProfileReference.DeepClone();
                            kfi.ConnectorSettings.CopyItemsTo(dollar_data.ConnectionSettings);
                            this._currentInputDocument.ConnectorSettings.CopyItemsTo(dollar_data.QuerySettings);
                            if (dollar_lookup_form.ShowDialog(this._appContext, GridInputConnector_Form.ConnectorGridTypes.KfiConnector,
                                dollar_data, this._placeholderReplacer, this._appContext.Integrations, this) == DialogResult.OK)
                            {
                                this._currentInputDocument.ConnectorActionId = dollar_data.ActionId;
                                // Only the action id and query settings are stored back. The list
                                // is cleared first so entries removed in the dialog do not linger.
                                this._currentInputDocument.ConnectorSettings.Clear();
                                dollar_data.QuerySettings.CopyItemsTo(this._currentInputDocument.ConnectorSettings, true);
                            }
                        }
                    }
                    break;

                case GridTypes.AlternativeConnector:
                    {
                        using (var integration_form = new GridInputConnector_Form(this._appContext, this._logger))
                        {
                            // For an alternative connector, the input document holds everything,
                            // and its single ConnectorSettings collection seeds both the
                            // connection and the query settings.
                            var data = new GridInputConnector_Form.ConnectorQueryConfig();
                            data.ConnectorId = this._currentInputDocument.AlternativeConnectorId;
                            data.ActionId = this._currentInputDocument.ConnectorActionId;
                            data.ConnectionProfileReference = this._currentInputDocument.ConnectionProfileReference?.DeepClone();
                            this._currentInputDocument.ConnectorSettings.CopyItemsTo(data.ConnectionSettings);
                            this._currentInputDocument.ConnectorSettings.CopyItemsTo(data.QuerySettings);
                            if (integration_form.ShowDialog(this._appContext, GridInputConnector_Form.ConnectorGridTypes.AlternativeConnector,
                                data, this._placeholderReplacer, this._appContext.Integrations, this) == DialogResult.OK)
                            {
                                this._currentInputDocument.AlternativeConnectorId = data.ConnectorId;
                                this._currentInputDocument.ConnectorActionId = data.ActionId;
                                this._currentInputDocument.ConnectionProfileReference = data.ConnectionProfileReference?.DeepClone();
                                // On OK, the collection is cleared and rebuilt from the connection
                                // settings first, then the query settings, so both end up merged
                                // in one collection.
                                this._currentInputDocument.ConnectorSettings.Clear();
                                data.ConnectionSettings.CopyItemsTo(this._currentInputDocument.ConnectorSettings, true);
                                data.QuerySettings.CopyItemsTo(this._currentInputDocument.ConnectorSettings, true);
                            }
                        }
                    }
                    break;
            }
        }

        private void GridToSeparateOutputFile_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // All five separate-output controls follow the checkbox, so none can be edited while
            // the grid is not written to its own file.
            this.GridOutputFormat_ComboBox.Enabled = this.GridToSeparateOutputFile_CheckBox.Checked;
            this.GridFileName_Label.Enabled = this.GridToSeparateOutputFile_CheckBox.Checked;
            this.GridFileName_TextBox.Enabled = this.GridToSeparateOutputFile_CheckBox.Checked;
            this.GridSeparateOutputPath_Label.Enabled = this.GridToSeparateOutputFile_CheckBox.Checked;
            this.GridSeparateOutputPath_TextBox.Enabled = this.GridToSeparateOutputFile_CheckBox.Checked;
        }

        private void GridSeparateOutputPathBrowse_Button_Click(object sender, EventArgs e)
        {
            try
            {
                string folder;
                // The text box changes only when a folder is chosen. Any exception from the dialog
                // is logged instead of reaching the user.
                if (OIFileDialog.BrowseForFolder(this, "Select grid file output directory", String.Empty, out folder))
                {
                    this.GridSeparateOutputPath_TextBox.Text = folder;
                }
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, ex.ToString());
            }
        }
    }
}
