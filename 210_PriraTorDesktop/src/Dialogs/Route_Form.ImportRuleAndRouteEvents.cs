/*
 * Supplies the route dialog's rule import from a delimited text file, its recognition-route
 * picker, tab lookup and selection, value clamping helpers and the remaining button and combo-box
 * handlers. Importing runs ImportRules, then ReadInputLine and ImportRule once per file line; each
 * line creates or selects a named rule, updates the keyword list boxes and rule properties, then
 * saves that rule. The handlers share the form's _isLoading flag, which suppresses re-entrant
 * reloads and auto-save while settings are pushed into controls. Route-changing buttons save the
 * current route first and only continue when that save reports success. Nearly every method
 * catches its own exceptions and logs them, so a failure never propagates out of a UI event.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Extensions;
using PriraTor.Configuration.Serialisers.ApplicationConfiguration.Text;
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Drawing;
using PriraTor.Desktop.Events;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Forms;
using PriraTor.Desktop.IO.Windows;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Processing;
using PriraTor.Desktop.Scanning.Twain;
using PriraTor.Desktop.Scanning.Wia;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Recognition.SmartZone.Actions;
using PriraTor.Routing;
using PriraTor.Routing.RedirectedRoutes;
using PriraTor.Scanning.Models;
using PriraTor.Scanning.Models.Extensions;
using PriraTor.Settings.Serialisers.Text.ApplicationConfiguration;
using PriraTor.Settings.Serialisers.Xml.ApplicationConfiguration;
using PriraTor.Utility;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        /// <summary>
        /// Refreshes the Rules tab buttons; the default rule can be neither deleted nor given match
        /// or exclusion keyword lists, and ordering only makes sense once at least two rules exist.
        /// </summary>
        private void EnableRulesTabControls()
        {
            try
            {
                var selected_mode = SelectedRouteMode;

                // The comparison with the default rule name is an exact, case-sensitive string
                // equality on the combo box text.
                DeleteRule_Button.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
                OrderRules_Button.Enabled = RuleNames_ComboBox.Items.Count > 1;
                KeywordMatchList_TableLayoutPanel.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
                KeywordExclusionList_TableLayoutPanel.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Enables Logging tab controls by routing mode: the KFI exception rule and exception
        /// output controls are live only in kfi mode, while upload exceptions, the
        /// consecutive-error limit and the disabling e-mail fields are live in kfi or demog_to_xml
        /// mode; every other mode disables them all.
        /// </summary>
        private void EnableLoggingTabControls()
        {
            try
            {
                var selected_mode = SelectedRouteMode;

                var using_kfi = selected_mode == RoutingModes.kfi;
                var using_kfi_or_demog = (selected_mode == RoutingModes.kfi) || (selected_mode == RoutingModes.demog_to_xml);

                KfiExceptionRule_Label.Enabled = using_kfi;
                KfiExceptionRules_ComboBox.Enabled = using_kfi;

                UploadExceptionRule_Label.Enabled = using_kfi || using_kfi_or_demog;
                UploadExceptionRules_ComboBox.Enabled = using_kfi || using_kfi_or_demog;

                Create_Label.Enabled = using_kfi;
                KfiExceptionOutput_ComboBox.Enabled = using_kfi;

                DisableAfterConsecutiveErrorCount_Label.Enabled = using_kfi || using_kfi_or_demog;
                DisableAfterConsecutiveErrorCount_OINumericUpDown.Enabled = using_kfi || using_kfi_or_demog;

                DisablingSendEmail_CheckBox.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailAddresses_Label.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailAddresses_TextBox.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailSubject_Label.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailSubject_TextBox.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailMessage_Label.Enabled = using_kfi || using_kfi_or_demog;
                DisablingEmailMessage_TextBox.Enabled = using_kfi || using_kfi_or_demog;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Removal is offered only while the schedule grid has at least one row.
        /// </summary>
        private void EnableScheduleTabControls()
        {
            try
            {
                RemoveSchedule_Button.Enabled = Schedule_Grid.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Splits one import line into fields, returning false and warning the user when the line
        /// is null or has no comma, since a single-field line cannot map rule name and keyword
        /// together.
        /// </summary>
        private bool ReadInputLine(string input_line, out string[] field_values)
        {
            bool process_line = false;
            field_values = null;
            try
            {
                if ((input_line == null) || (!input_line.Contains(",")))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, invalid format: " + input_line, string.Empty);
                    process_line = false;
                }
                else
                {
                    //Remove any ' or " values as CSV file will wrap each field in quotes
                    input_line = input_line.Replace("'", string.Empty);
                    input_line = input_line.Replace("\"", string.Empty);

                    field_values = input_line.Split(',');
                    for (int i = 0; i < field_values.Length; i++)
                    {
                        if (field_values[i].Length >= 2)
                        {
                            field_values[i].Remove(0);
                            field_values[i].Remove(field_values[i].Length - 1);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                process_line = false;
            }
            return process_line;
        }

        /// <summary>
        /// Asks the user for an import file and its column mapping, then imports each line on its
        /// own; a bad line is warned about and skipped without stopping the rest, and a path that
        /// does not exist is ignored.
        /// </summary>
        private void ImportRules()
        {
            try
            {
                using (var dialog = new RoutingImportRules_Form(_appContext, _logger))
                {
                    if (dialog.ShowRoutingImportRulesForm(this, out string import_filepath, out ImportRuleFieldColumns field_columns) == DialogResult.OK)
                    {
                        if (File.Exists(import_filepath))
                        {
                            _logger.LogInformation("Importing rules from file: " + import_filepath);
                            // The whole file is read into memory before any rule is touched, and
                            // ImportRule's result per line is not checked here.
                            foreach (string input_line in File.ReadAllLines(import_filepath))
                            {
                                ImportRule(input_line, field_columns);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Validates one line against the column mapping and applies it to the named rule,
        /// returning false on any rejected line or caught exception.
        /// </summary>
        private bool ImportRule(string rule_string, ImportRuleFieldColumns field_columns)
        {
            try
            {
                string[] field_values = null;
                int max_fields = 0;
                if (!ReadInputLine(rule_string, out field_values))
                {
                    return false;
                }

                // Column numbers are 1-based with 0 meaning unmapped, so the largest number is the
                // minimum field count; with rule name in column 1 and output directory in column
                // 4, a line of three fields is skipped.
                max_fields = Math.Max(max_fields, field_columns.EmailAddress);
                max_fields = Math.Max(max_fields, field_columns.EmailMessage);
                max_fields = Math.Max(max_fields, field_columns.ExclusionKeywords);
                max_fields = Math.Max(max_fields, field_columns.FileType);
                max_fields = Math.Max(max_fields, field_columns.MatchingKeywords);
                max_fields = Math.Max(max_fields, field_columns.MinimumExcludeCount);
                max_fields = Math.Max(max_fields, field_columns.MinimumMatchCount);
                max_fields = Math.Max(max_fields, field_columns.OutputDirectoryPath);
                max_fields = Math.Max(max_fields, field_columns.RuleName);
                if ((field_values == null) || (field_values.Length < max_fields))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, invalid number of fields: \n" + rule_string, string.Empty);
                    return false;
                }
                // Each mapped column is indexed as number minus one; rule name and matching
                // keyword must be non-empty when mapped.
                if ((field_columns.RuleName > 0) && (string.IsNullOrEmpty(field_values[field_columns.RuleName - 1])))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, missing rule name: \n" + rule_string, string.Empty);
                    return false;
                }
                if ((field_columns.MatchingKeywords > 0) && (string.IsNullOrEmpty(field_values[field_columns.MatchingKeywords - 1])))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, missing matching keyword: \n" + rule_string, string.Empty);
                    return false;
                }
                // The output directory must already exist when the import runs, not just be well
                // formed.
                if ((field_columns.OutputDirectoryPath > 0) && (!Directory.Exists(field_values[field_columns.OutputDirectoryPath - 1])))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, invalid output directory: \n" + rule_string, string.Empty);
                    return false;
                }
                // The only e-mail check is that the value contains an @ character.
                if ((field_columns.EmailAddress > 0) && (!field_values[field_columns.EmailAddress - 1].Contains("@")))
                {
                    LoggingNotification.LogWarningAndShowUser("Skipping line, invalid email address format: \n" + rule_string, string.Empty);
                    return false;
                }

                if (!string.IsNullOrEmpty(field_values[field_columns.RuleName - 1]))
                {
                    string rule_name = field_values[field_columns.RuleName - 1];

                    // Select or create the rule
                    if (!CurrentRoute.RoutingRules.ContainsName(rule_name))
                    {
                        _logger.LogInformation("Creating imported rule: " + rule_name);
                        CurrentRoute.RoutingRules.AddNew(rule_name, null);
                        this._isLoading = true; // hack to disable auto-save when switching rule
                        CurrentRoute.CurrentRuleName = rule_name;
                        this.LoadRulesSettings();
                        this._isLoading = false;
                    }
                    else
                    {
                        // An existing rule is picked in the rule combo box by case-insensitive
                        // name, and the rule edited below is whatever CurrentRule() returns after
                        // this.
                        FormUtil.SafeComboBoxTextSelect_Deprecated(RuleNames_ComboBox, rule_name, ApplicationConstants.DEFAULT_RULE, 0, StringComparison.CurrentCultureIgnoreCase);
                    }

                    // Now we can update the rule
                    var rule = CurrentRoute.CurrentRule();

                    if (field_columns.MatchingKeywords > 0)
                    {
                        // Keywords are upper-cased before the duplicate check, so several lines
                        // for the same rule add one keyword each, and repeating a keyword in any
                        // letter case adds it once.
                        string value = field_values[field_columns.MatchingKeywords - 1]?.ToUpper();
                        if (!KeywordMatch_ListBox.Items.Contains(value))
                        {
                            _logger.LogDebug("Setting MatchingKeywords");
                            KeywordMatch_ListBox.Items.Add(value);
                        }
                        if (field_columns.MinimumMatchCount > 0)
                        {
                            _logger.LogDebug("Setting MinimumMatchCount");
                            // The threshold is copied as raw text and only applied when the
                            // keyword column is mapped; with several lines for one rule, the last
                            // line's value wins.
                            KeywordMatchThreshold_TextBox.Text = field_values[field_columns.MinimumMatchCount - 1];
                        }
                    }
                    if (field_columns.ExclusionKeywords > 0)
                    {
                        // Exclusion keywords follow the same upper-case, no-duplicate rule as
                        // matching keywords.
                        string value = field_values[field_columns.ExclusionKeywords - 1]?.ToUpper();
                        if (!KeywordExclusion_ListBox.Items.Contains(value))
                        {
                            _logger.LogDebug("Setting ExclusionKeywords");
                            KeywordExclusion_ListBox.Items.Add(value);
                        }
                        if (field_columns.MinimumExcludeCount > 0)
                        {
                            _logger.LogDebug("Setting MinimumExcludeCount");
                            KeywordExclusionThreshold_TextBox.Text = field_values[field_columns.MinimumExcludeCount - 1];
                        }
                    }

                    // A fresh two-flag array is created for every imported line; slot 0 marks
                    // output to a directory and slot 1 output by e-mail, and a column that is not
                    // mapped leaves its flag false.
                    rule.OutputOption = new bool[2];

                    if (field_columns.OutputDirectoryPath > 0)
                    {
                        _logger.LogDebug("Setting OutputDirectoryPath");
                        rule.SetTargetPathOrEmptyIfDefault(_appContext, field_values[field_columns.OutputDirectoryPath - 1]);
                        // The flag follows the raw column value, set true whenever that value has
                        // any non-whitespace character.
                        rule.OutputOption[0] = !string.IsNullOrWhiteSpace(field_values[field_columns.OutputDirectoryPath - 1]);
                    }
                    if (field_columns.EmailAddress > 0)
                    {
                        _logger.LogDebug("Setting EmailAddress");
                        rule.EmailToAddress = field_values[field_columns.EmailAddress - 1];
                        rule.OutputOption[1] = !string.IsNullOrWhiteSpace(field_values[field_columns.EmailAddress - 1]);
                    }
                    if (field_columns.EmailMessage > 0)
                    {
                        _logger.LogDebug("Setting EmailMessage");
                        rule.SetTargetEmailMessageOrEmptyIfDefault(ApplicationInstance.ApplicationInfo.ApplicationName, field_values[field_columns.EmailMessage - 1]);
                    }
                    if (field_columns.FileType > 0)
                    {
                        string file_type = field_values[field_columns.FileType - 1];
                        // PDF and TSPDF mean a text-searchable PDF; PDF, IOPDF and TSPDF all give
                        // PDF output, so IOPDF yields a PDF without text search, while any other
                        // value such as TIF or JPG yields TIF.
                        bool use_text_searchable_pdf = RegexUtil.IsMatchNoThrow(file_type, "^(PDF|TSPDF)$", RegexOptions.IgnoreCase, _logger);
                        bool use_searchable_pdf = RegexUtil.IsMatchNoThrow(file_type, "^(PDF|IOPDF|TSPDF)$", RegexOptions.IgnoreCase, _logger);
                        string file_type_abbreviation = use_searchable_pdf ? "PDF" : "TIF";

                        if (file_type_abbreviation == "PDF")
                        {
                            rule.OutputFileType = OutputFileTypes.PDF;
                            rule.UseTextSearchablePdf = use_text_searchable_pdf;
                        }
                        else
                        {
                            // In the TIF branch UseTextSearchablePdf is left at whatever value the
                            // rule already had.
                            rule.OutputFileType = OutputFileTypes.TIF;
                        }
                    }
                    RuleOutputOptions_PropertyGrid.Clear();

                    // Now we save the rule settings changes
                    UpdateKeywordControls();
                    EnableRulesTabControls();

                    SaveRuleSettings(rule);
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick which routes feed forms recognition, then asks whether rotated
        /// documents should be checked and stores both choices on the current route.
        /// </summary>
        private void SelectRecognitionRoutes()
        {
            try
            {
                IEnumerable<string> available_routes = GetRoutesWithRecognitionKFIs();
                if (available_routes.Any())
                {
                    using (var dialog = new ChooseFromList_Form(_appContext, _logger))
                    {
                        // A route with no recognition routes yet starts with an empty preselection
                        // instead of null.
                        IEnumerable<string> selected_routes = CurrentRoute.RecognitionRoutes?.Select(r => r.Name) ?? Enumerable.Empty<string>();
                        if (selected_routes.Any())
                        {
                            // Previously chosen names that no longer match an available route
                            // (case-insensitive) are logged and dropped; ToList runs the filter
                            // once, before the dialog opens.
                            selected_routes = selected_routes.Where(selected_route =>
                            {
                                if (available_routes.Contains(selected_route, StringComparer.CurrentCultureIgnoreCase))
                                {
                                    return true;
                                }
                                _logger.LogWarning("Removing selection '" + selected_route + "' - route could not be found");
                                return false;
                            })
                            .ToList();
                        }

                        // The out argument replaces selected_routes with the user's final choice.
                        if (dialog.ShowChooseFromListForm("Select Recognition Routes", "Select Recognition Routes", available_routes, selected_routes, true, "Select Recognition Jobs", out selected_routes, this, ApplicationInstance.ApplicationInfo.ApplicationName) == DialogResult.OK)
                        {
                            // The Yes/No prompt defaults to the route's current rotate setting, so
                            // pressing Enter keeps it unchanged.
                            var defaultButton = CurrentRoute.RecognitionRotate ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
                            CurrentRoute.RecognitionRotate = (MessageBox.Show(this, "Check for rotated documents during forms recognition?", "Check for Rotated Documents?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton) == DialogResult.Yes);
                            // Each choice is stored as a name plus the route's Uid, falling back
                            // to an empty Uid when the lookup gives no route.
                            CurrentRoute.RecognitionRoutes = selected_routes.Select(name => new NamedObjectReference<RouteConfiguration>() { Name = name ?? string.Empty, Uid = _appContext.AppConfig.Routes[name]?.Meta.Uid ?? string.Empty }).ToList();
                        }
                    }
                }
                else
                {
                    // With no eligible routes, no dialog is shown and only this warning appears.
                    LoggingNotification.LogWarningAndShowUser("There are currently no Routes which are linked to recognition KFIs.\nRecognition KFIs can be created by selecting the \"Use as Form ID\" option for rego points", "No Recognition Routes Available");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Collects names of kfi-mode routes whose KFI is configured and has recognition points;
        /// routes of any other mode are never returned.
        /// </summary>
        private IEnumerable<string> GetRoutesWithRecognitionKFIs()
        {
            _logger.LogInformation("Finding Routes with Recognition KFI");
            var routes = new List<string>();

            foreach (var route in _appContext.AppConfig.Routes)
            {
                if (route.RoutingType == RoutingModes.kfi)
                {
                    // Check it uses a recognition KFI - note kfi_name could exist in Schedules but not in KFIs
                    if (_appContext.AppConfig.Kfis.ContainsName(route.Kfi.Name) && _appContext.AppConfig.Kfis[route.Kfi.Name].HasRecognitionPoints())
                    {
                        _logger.LogDebug("Detected Route with Recognition KFI - " + route.Name);
                        routes.Add(route.Name);
                    }
                }
            }

            return routes;
        }

        /// <summary>
        /// Maps the selected tab page to its RouteFormTab value, giving None when no known page is
        /// selected.
        /// </summary>
        private RouteFormTab GetSelectedTab()
        {
            if (Main_TabControl.SelectedTab == Mode_TabPage)
            {
                return RouteFormTab.Mode;
            }
            else if (Main_TabControl.SelectedTab == Import_TabPage)
            {
                return RouteFormTab.Import;
            }
            else if (Main_TabControl.SelectedTab == Enhancement_TabPage)
            {
                return RouteFormTab.Enhancement;
            }
            else if (Main_TabControl.SelectedTab == Profiling_TabPage)
            {
                return RouteFormTab.Profiling;
            }
            else if (Main_TabControl.SelectedTab == Rules_TabPage)
            {
                return RouteFormTab.Rules;
            }
            else if (Main_TabControl.SelectedTab == Logging_TabPage)
            {
                return RouteFormTab.Logging;
            }
            else if (Main_TabControl.SelectedTab == Cascading_TabPage)
            {
                return RouteFormTab.Cascading;
            }
            else if (Main_TabControl.SelectedTab == Processing_TabPage)
            {
                return RouteFormTab.Processing;
            }
            else if (Main_TabControl.SelectedTab == Ocr_TabPage)
            {
                return RouteFormTab.Ocr;
            }
            else if (Main_TabControl.SelectedTab == Schedule_TabPage)
            {
                return RouteFormTab.Schedule;
            }
            else if (Main_TabControl.SelectedTab == Identifiers_TabPage)
            {
                return RouteFormTab.Identifiers;
            }
            else
            {
                return RouteFormTab.None;
            }
        }

        /// <summary>
        /// Selects the page for the given value only when that page is visible; a hidden page or
        /// None leaves the current selection unchanged.
        /// </summary>
        private void SelectTab(RouteFormTab tab)
        {
            if (tab == RouteFormTab.Mode && Main_TabControl.TabIsVisible(Mode_TabPage))
            {
                Main_TabControl.SelectedTab = Mode_TabPage;
            }
            if (tab == RouteFormTab.Import && Main_TabControl.TabIsVisible(Import_TabPage))
            {
                Main_TabControl.SelectedTab = Import_TabPage;
            }
            if (tab == RouteFormTab.Enhancement && Main_TabControl.TabIsVisible(Enhancement_TabPage))
            {
                Main_TabControl.SelectedTab = Enhancement_TabPage;
            }
            if (tab == RouteFormTab.Profiling && Main_TabControl.TabIsVisible(Profiling_TabPage))
            {
                Main_TabControl.SelectedTab = Profiling_TabPage;
            }
            if (tab == RouteFormTab.Rules && Main_TabControl.TabIsVisible(Rules_TabPage))
            {
                Main_TabControl.SelectedTab = Rules_TabPage;
            }
            if (tab == RouteFormTab.Logging && Main_TabControl.TabIsVisible(Logging_TabPage))
            {
                Main_TabControl.SelectedTab = Logging_TabPage;
            }
            if (tab == RouteFormTab.Cascading && Main_TabControl.TabIsVisible(Cascading_TabPage))
            {
                Main_TabControl.SelectedTab = Cascading_TabPage;
            }
            if (tab == RouteFormTab.Processing && Main_TabControl.TabIsVisible(Processing_TabPage))
            {
                Main_TabControl.SelectedTab = Processing_TabPage;
            }
            if (tab == RouteFormTab.Ocr && Main_TabControl.TabIsVisible(Ocr_TabPage))
            {
                Main_TabControl.SelectedTab = Ocr_TabPage;
            }
            if (tab == RouteFormTab.Schedule && Main_TabControl.TabIsVisible(Schedule_TabPage))
            {
                Main_TabControl.SelectedTab = Schedule_TabPage;
            }
            if (tab == RouteFormTab.Identifiers && Main_TabControl.TabIsVisible(Identifiers_TabPage))
            {
                Main_TabControl.SelectedTab = Identifiers_TabPage;
            }
        }

        /// <summary>
        /// Parses an integer, using the default when parsing fails, then clamps into range; with
        /// default 5, min 1 and max 10, "abc" gives "5", "25" gives "10" and "-3" gives "1".
        /// </summary>
        private string FormatIntegerPropertyValue(string input_string, int default_value, int min_value, int max_value)
        {
            if (!int.TryParse(input_string, out int value))
            {
                value = default_value;
            }
            // The default is clamped too, so a default outside the range still comes back within
            // it.
            value = Math.Max(min_value, value);
            value = Math.Min(max_value, value);
            return value.ToString();
        }

        /// <summary>
        /// Same rule as the integer version but formatted with two decimals; with min 0 and max 5,
        /// "7.5" gives "5.00" and "2" gives "2.00".
        /// </summary>
        private string FormatDecimalPropertyValue(string input_string, decimal default_value, decimal min_value, decimal max_value)
        {
            // decimal.TryParse uses the current culture, so the decimal separator it accepts
            // follows the user's regional settings.
            if (!decimal.TryParse(input_string, out decimal value))
            {
                value = default_value;
            }
            value = Math.Max(min_value, value);
            value = Math.Min(max_value, value);
            return string.Format("{0:0.00}", value);
        }

        /// <summary>
        /// The tooltip repeats the full selected text, which helps when it is wider than the combo
        /// box.
        /// </summary>
        private void CascadedRoutes_ComboBox_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(CascadedRoutes_ComboBox, CascadedRoutes_ComboBox.Text + "\n\nSelect a route type from this list");
        }

        private void KFI_ComboBox_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(KFI_ComboBox, KFI_ComboBox.Text + "\n\nSelect the KFI to use with this route");
        }

        private void RouteName_ComboBox_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(RouteName_ComboBox, RouteName_ComboBox.Text + "\n\nSelect from the list of available routes");
        }

        private void FixedPageCount_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
           FormUtil.AllowDigitsOnly(sender, e, true);
        }

        /// <summary>
        /// Opens the barcode settings dialog for routing separators on the current route, giving it
        /// a placeholder replacer built for that route.
        /// </summary>
        private void BarcodeDetectionSettings_Button_Click(object sender, EventArgs e)
        {            
            try
            {
                using (var dialog = new BarcodeSettings_Form(_appContext, _logger))
                {
                    _logger.LogDebug("Showing BarcodeSettings_Form");
                    var placeholderReplacerFactory = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                    dialog.ShowDialog(this, BarcodeSettings_Form.ShowReasons.RoutingSeparators, null, CurrentRoute, null, 0, placeholderReplacerFactory.Create());
                    _logger.LogDebug("Closed BarcodeSettings_Form");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Rejects a cascade target that is the route itself or that would loop back to it,
        /// resetting the choice to index 0, the (None) entry.
        /// </summary>
        private void CascadedRoutes_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 0 and loading are ignored, so the reset to index 0 below raises this
                // handler again without repeating the checks.
                if (!_isLoading && CascadedRoutes_ComboBox.SelectedIndex > 0)
                {
                    string cascaded_route_name = CascadedRoutes_ComboBox.Text;
                    // string.Compare here is case-sensitive, so the self-reference check only
                    // catches a name that matches exactly.
                    if (string.Compare(cascaded_route_name, CurrentRoute.Name) != 0)
                    {
                        RouteConfiguration cascaded_route = _appContext.AppConfig.Routes[cascaded_route_name];
                        //Check for cyclic routes
                        var cascadedRouteQuery = new CircularReferenceQuery(_appContext, _logger);
                        // The query is run on the chosen target with the current route's name; a
                        // true result means cascading would form a cycle.
                        if (cascadedRouteQuery.Execute(cascaded_route, CurrentRoute.Name))
                        {
                            MessageBox.Show("Cascading the route " + CurrentRoute.Name + " to " + cascaded_route_name + " will cause a circular reference. It's Cascaded route value has now been reset to (None)", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            CascadedRoutes_ComboBox.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        MessageBox.Show("The route " + CurrentRoute.Name + " cannot point to itself", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        CascadedRoutes_ComboBox.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// _isLoading stays set while the chosen route loads, so control events raised during
        /// loading do not trigger another reload.
        /// </summary>
        private void RouteName_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                _isLoading = true;
                LoadRouteSettings();
                _isLoading = false;
            }
        }

        private void Save_Button_Click(object sender, EventArgs e)
        {
            SaveRouteSettings();
        }

        private void Close_Button_Click(object sender, EventArgs e)
        {
            // Closes without saving; only Save, New, Copy and Rename write route settings.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// New, Copy and Rename save the current route first and do nothing more if that save
        /// fails, while Delete acts without saving.
        /// </summary>
        private void NewRoute_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveRouteSettings())
                {
                    CreateRoute(null);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void CopyRoute_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveRouteSettings())
                {
                    // Copying passes the current route name so the new route is based on it,
                    // unlike New which passes null.
                    CreateRoute(RouteName_ComboBox.Text);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void DeleteRoute_Button_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteRoute(RouteName_ComboBox.Text);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void RenameRoute_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveRouteSettings())
                {
                    RenameRoute(RouteName_ComboBox.Text);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Expands placeholders in the inbound path for the current route, validates the folder and
        /// opens it in Explorer.
        /// </summary>
        private void Explorer_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var placeholderReplacerFactory = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                string expanded_inbound_path = placeholderReplacerFactory.Create().Replace(ImportPath_TextBox.Text);

                ScanImportUtil.ValidateFolderPath(expanded_inbound_path, "Inbound Directory", false, true, _logger);

                new LaunchExplorer(_logger).OpenPath(expanded_inbound_path);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void ViewErrorLog_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var placeholderReplacerFactory = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                string expanded_error_path = placeholderReplacerFactory.Create().Replace(ErrorPath_TextBox.Text);
                
                ScanImportUtil.ValidateFolderPath(expanded_error_path, "Error Folder", false, true, _logger);

                // Only today's log is looked for, under a yyyyMMdd subfolder of the expanded error
                // folder; logs from earlier days are not opened.
                string error_log = Path.Combine(expanded_error_path, DateTime.Today.ToString("yyyyMMdd"), "error.log");

                _logger.LogDebug("Error file path = " + error_log);

                if (File.Exists(error_log))
                {
                    _logger.LogDebug("Starting Notepad. Args=" + error_log);
                    // The log is opened in Notepad as a separate process, not waited for.
                    Process.Start("notepad.exe", error_log);
                }
                else
                {
                    MessageBox.Show("Error.log has not been created yet", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Same lookup as the error log but in the logging folder and for audit.log, again only for
        /// today's date.
        /// </summary>
        private void ViewAuditLog_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var placeholderReplacerFactory = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                string expanded_logging_path = placeholderReplacerFactory.Create().Replace(LoggingPath_TextBox.Text);
                
                ScanImportUtil.ValidateFolderPath(expanded_logging_path, "Logging Folder", false, true, _logger);

                string audit_log = Path.Combine(expanded_logging_path, DateTime.Today.ToString("yyyyMMdd"), "audit.log");

                _logger.LogDebug("Audit file path = " + audit_log);

                if (File.Exists(audit_log))
                {
                    _logger.LogDebug("Starting Notepad. Args=" + audit_log);
                    Process.Start("notepad.exe", audit_log);
                }
                else
                {
                    MessageBox.Show("Audit.log has not been created yet", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
    }
}
