/*
 * Lets the route dialog delete and rename routes, create and delete routing rules, keep keyword
 * thresholds in range, and load a chosen route's settings into the form's controls.
 * LoadRouteSettings is the main path: it resolves the route named in RouteName_ComboBox, validates
 * its references, fills the rule combo boxes, and then runs each Load*Settings method in turn to
 * copy route values into the controls. The route and rule edits change the configuration
 * collections first and then rebuild the lists, with _isLoading raised while they are rebuilt and
 * cleared afterwards. Most methods catch and log any exception instead of passing it on, so a
 * failed step leaves the form partly updated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Core.Settings;
using PriraTor.Primitives.Extensions;
using ListViewExtensions = PriraTor.Windows.WinForms.Extensions.ListViewExtensions;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        /// <summary>
        /// Looks up the route by name, asks for confirmation, and on OK removes it from the
        /// configuration and rebuilds the route list. A route that is the initial service route
        /// gets an extra warning, and the initial reference is cleared before the route is removed.
        /// Any exception, including one from the name lookup, is logged and the dialog carries on.
        /// </summary>
        private void DeleteRoute(string route_name)
        {
            try
            {
                RouteConfiguration route = _appContext.AppConfig.Routes[route_name];

                // Worked out once before the prompt, because the answer decides both the wording
                // of the message and whether the initial reference is cleared after confirmation.
                bool isInitialRoute = IsInitialServiceRoute(route);

                var messageText = $"Are you sure you want to delete route '{route_name}' and all associated rules?";

                if (isInitialRoute)
                {
                    messageText += $"\n\nThis route is configured as the initial route and deleting it will detach cascaded routes. Please ensure you select a new initial service route otherwise routing will default to the last selected route at startup.";
                }

                if (System.Windows.Forms.MessageBox.Show(messageText, string.Empty, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (isInitialRoute)
                    {
                        _logger.LogInformation("Clearing initial service route selection");
                        // The initial reference is reset to EmptyReference so the configuration no
                        // longer names the route that is about to be removed.
                        _appContext.AppConfig.InitialServiceRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
                    }

                    _logger.LogInformation("Deleting Route '" + route_name + "'");
                    _appContext.AppConfig.Routes.Remove(route);

                    // The index is read before PopulateComboBoxes rebuilds the list, because after
                    // the rebuild the deleted entry is gone.
                    var idx = RouteName_ComboBox.SelectedIndex;

                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;

                    //Select the previous Route in the list: 
                    idx = Math.Max(0, idx - 1);
                    // Chooses the entry above the deleted one: deleting index 3 selects 2, and
                    // deleting index 0 selects 0, which is now the route that moved up. This
                    // assignment runs after _isLoading has been cleared again.
                    RouteName_ComboBox.SelectedIndex = idx;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Prompts for a new name and checks it against the existing route names. On acceptance it
        /// renames CurrentRoute (not a route looked up by route_name), records the new name as the
        /// current routing name, updates references to the old name across the configuration, and
        /// saves the settings straight away. Then it rebuilds the route list and selects the
        /// renamed entry.
        /// </summary>
        private void RenameRoute(string route_name)
        {
            try
            {
                // Starts empty and is filled through the ref parameter when the prompt is
                // accepted.
                string newRouteName = string.Empty;

                if (SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this route", "Rename route as", "The route name '{0}' is already in use. Please try another name.", route_name, ref newRouteName, _appContext.AppConfig.Routes.Names, true))
                {
                    _appContext.AppConfig.Routes.UpdateName(CurrentRoute, newRouteName);
                    _appContext.AppConfig.CurrentRoutingName = newRouteName;
                    // Runs after UpdateName and receives both the old and the new name plus the
                    // route's Uid, so references still holding the old name can be matched and
                    // rewritten.
                    ConfigurationReferenceRenamer.RenameRouteReferences(_appContext.AppConfig, route_name, newRouteName, CurrentRoute.Meta.Uid, _logger);
                    // Settings are saved here as part of the rename itself, so the new name and
                    // the rewritten references reach storage together.
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;

                    //Select the new Route in the list: 
                    RouteName_ComboBox.SafeComboBoxTextSelect(newRouteName, 0);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Creates a rule on the current route, either blank (copy_from_name empty) or copied from
        /// the named rule. For a copy it first proposes an unused name made of the source name and
        /// a number, then keeps prompting until the user cancels or gives a unique, non-empty name.
        /// </summary>
        private void CreateRule(string copy_from_name)
        {
            try
            {
                string newName = string.Empty;

                if(!string.IsNullOrEmpty(copy_from_name))
                {
                    // Incremented before first use, so the first candidate is "<name> 2". Copying
                    // "Invoices" when "Invoices 2" already exists tries "Invoices 2", then
                    // "Invoices 3", and proposes "Invoices 3".
                    int duplicate_num = 1;

                    do
                    {
                        duplicate_num++;
                        newName = $"{copy_from_name} {duplicate_num}";

                    } while (CurrentRoute.RoutingRules.ContainsName(newName));
                }

                bool cancelled, alreadyExists;
                // Repeats the prompt while the name is taken or empty. Invalid characters are
                // removed before the duplicate check, so the name checked is the name stored. If
                // removal leaves nothing, the prompt simply reappears with no message.
                do
                {
                    _logger.LogInformation("Showing InputBox_Dialog");
                    cancelled = (InputBox_Dialog.InputBox("Enter a name for this Rule", "Save Rule As", ref newName, null) == DialogResult.Cancel);

                    alreadyExists = false;
                    if (!cancelled)
                    {
                        newName = SettingsItemNameUtil.RemoveInvalidNameCharacters(newName);

                        if (CurrentRoute.RoutingRules.ContainsName(newName))
                        {
                            System.Windows.Forms.MessageBox.Show("Rule name " + newName + " is already in use, try another name", string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            alreadyExists = true;
                        }

                    }

                } while (!cancelled && (alreadyExists || string.IsNullOrEmpty(newName)));

                // The loop ends only on cancel or on a usable name, so this test lets only the
                // accepted case go on to create the rule.
                if (!cancelled && !string.IsNullOrEmpty(newName))
                {
                    _logger.LogInformation("Creating Rule: " + newName);
                    // The source name is passed along even when empty, which is the blank-rule
                    // case.
                    CurrentRoute.RoutingRules.AddNew(newName, copy_from_name);

                    _isLoading = true;
                    // The rule list is reloaded before the new name is selected, so that the name
                    // is already in the combo box.
                    LoadRulesSettings();
                    _isLoading = false;
                    RuleNames_ComboBox.SafeComboBoxTextSelect(newName, 0);
                }
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Asks for confirmation, then removes the named rule from the current route. Before
        /// reloading, it records the rule listed just above as the current rule name so the reload
        /// selects it. When the deleted rule was first in the list (index 0), the current rule name
        /// is left unchanged.
        /// </summary>
        private void DeleteRule(string rule_name)
        {
            try
            {
                if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete routing rule '" + rule_name + "'?", string.Empty, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.OK)
                {
                    _logger.LogInformation("Deleting Rule '" + rule_name + "'");

                    var rrule = CurrentRoute.RoutingRules.ItemByName(rule_name);
                    CurrentRoute.RoutingRules.Remove(rrule);

                    if (RuleNames_ComboBox.SelectedIndex > 0)
                    {
                        // The combo box still holds the deleted rule because the list has not been
                        // reloaded yet, so SelectedIndex - 1 is the rule above it. With rules A,
                        // B, C and B selected at index 1, A becomes the current rule.
                        var new_select_name = RuleNames_ComboBox.Items[RuleNames_ComboBox.SelectedIndex - 1].ToString();

                        _logger.LogDebug("Setting LastRoutingRule = " + new_select_name);
                        CurrentRoute.CurrentRuleName = new_select_name;
                    }

                    _isLoading = true;
                    LoadRulesSettings();        //to reload list and select the new_select_name
                    _isLoading = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }


        /// <summary>
        /// Shows the item count of the keyword match list and of the exclusion list, and forces
        /// each threshold into range. With no keywords the threshold must be 0; otherwise it must
        /// be between 1 and the keyword count. A blank threshold box is set to "0" first so that
        /// int.Parse has text to read. Non-numeric text throws, and the exception is logged; if
        /// this happens at the match threshold, the exclusion controls are not updated.
        /// </summary>
        private void UpdateKeywordControls()
        {
            try
            {
                int threshold = 0;
                int keyword_count = 0;
                bool invalid_threshold = false;

                FormUtil.SetTextBoxIfBlank(KeywordMatchThreshold_TextBox, "0");

                KeywordMatchCount_TextBox.Text = KeywordMatch_ListBox.Items.Count.ToString();

                //fix inappropriate threshold
                threshold = int.Parse(KeywordMatchThreshold_TextBox.Text);
                keyword_count = KeywordMatch_ListBox.Items.Count;
                invalid_threshold = false;
                // The three corrections run in order, and each sees the previous result. Threshold
                // 0 with 2 keywords becomes 1. Threshold 4 with 0 keywords becomes 0 and then
                // passes the third test. Threshold 5 with 3 keywords becomes 3 through the third
                // test only.
                if (threshold == 0 && keyword_count > 0)
                {
                    threshold = 1;
                    invalid_threshold = true;
                }
                if (threshold > 0 && keyword_count == 0)
                {
                    threshold = 0;
                    invalid_threshold = true;
                }
                if (threshold > keyword_count)
                {
                    threshold = keyword_count;
                    invalid_threshold = true;
                }
                // The text box is written only when a correction happened, so a valid value the
                // user typed is left as it is.
                if (invalid_threshold)
                {
                    _logger.LogDebug("Setting KeywordMatchThreshold=" + threshold.ToString());
                    KeywordMatchThreshold_TextBox.Text = threshold.ToString();
                }

                // Repeats the same blank-fill, count and threshold correction for the exclusion
                // list.
                FormUtil.SetTextBoxIfBlank(KeywordExclusionThreshold_TextBox, "0");

                KeywordExclusionCount_TextBox.Text = KeywordExclusion_ListBox.Items.Count.ToString();

                //fix inappropriate threshold
                threshold = int.Parse(KeywordExclusionThreshold_TextBox.Text);
                keyword_count = KeywordExclusion_ListBox.Items.Count;
                invalid_threshold = false;
                if (threshold == 0 && keyword_count > 0)
                {
                    threshold = 1;
                    invalid_threshold = true;
                }
                if (threshold > 0 && keyword_count == 0)
                {
                    threshold = 0;
                    invalid_threshold = true;
                }
                if (threshold > keyword_count)
                {
                    threshold = keyword_count;
                    invalid_threshold = true;
                }
                if (invalid_threshold)
                {
                    _logger.LogDebug("Setting KeywordExclusionThreshold=" + threshold.ToString());
                    KeywordExclusionThreshold_TextBox.Text = threshold.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Maps a source type to its display string; any value without a case falls back to
        /// "(None)". Each case has a partner in StringToSourceType, so adding a source type needs a
        /// case in both switches to survive a save and reload.
        /// </summary>
        private string InputSourceToString(SourceType source_type)
        {
            string source_name = "(None)";
            switch (source_type)
            {
                case SourceType.None: source_name = "(None)"; break;
                case SourceType.VerifyKfi: source_name = INPUT_SOURCE_VERIFY_KFI; break;
                case SourceType.CSV: source_name = INPUT_SOURCE_CSV; break;
                case SourceType.XML: source_name = INPUT_SOURCE_XML; break;
                case SourceType.XML_Transaction: source_name = INPUT_SOURCE_XST; break;
                case SourceType.INI: source_name = INPUT_SOURCE_INI; break;
                case SourceType.HPS: source_name = INPUT_SOURCE_HPS; break;
            }

            return source_name;
        }

        /// <summary>
        /// Inverse of InputSourceToString: a display string with no matching case, including an
        /// empty one, yields SourceType.None.
        /// </summary>
        private SourceType StringToSourceType(string input_source_name)
        {
            var source_type = SourceType.None;

            switch (input_source_name)
            {
                case "(None)": source_type = SourceType.None; break;
                case INPUT_SOURCE_VERIFY_KFI: source_type = SourceType.VerifyKfi; break;
                case INPUT_SOURCE_CSV: source_type = SourceType.CSV; break;
                case INPUT_SOURCE_XML: source_type = SourceType.XML; break;
                case INPUT_SOURCE_XST: source_type = SourceType.XML_Transaction; break;
                case INPUT_SOURCE_INI: source_type = SourceType.INI; break;
                case INPUT_SOURCE_HPS: source_type = SourceType.HPS; break;
            }
            return source_type;
        }

        /// <summary>
        /// Shows the wait cursor, makes the route named in RouteName_ComboBox current, and
        /// validates that route's name references before any control is filled. Rule combo boxes
        /// are filled before the individual loaders run. Each loader catches and logs its own
        /// errors and returns a bool that is ignored here, so one failing section does not stop the
        /// others.
        /// </summary>
        private void LoadRouteSettings()
        {
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;

            try
            {
                // The lookup uses the combo box text, so the combo box must hold an existing route
                // name when this runs; otherwise the exception is logged and no controls are
                // loaded.
                _currentRoute = _appContext.AppConfig.Routes[RouteName_ComboBox.Text];
                
                _logger.LogInformation("Loading Route '" + _currentRoute.Name + "', Uid=" + _currentRoute.Meta.Uid);

                // Stores this route's name as the current routing name as soon as it is loaded.
                _appContext.AppConfig.CurrentRoutingName = _currentRoute.Name;

                ConfigurationReferenceValidator.ValidateNameReferencesOnRoute(_appContext.AppConfig, CurrentRoute, _logger);
                
                PopulateRuleComboBoxes(CurrentRoute, false);

                LoadModeSettings();
                LoadOcrSettings();
                LoadImportSettings();
                LoadProfilingSettings();
                LoadEnhancementSettings();
                LoadRulesSettings();
                LoadLoggingSettings();
                LoadCascadingSettings();
                LoadScheduleSettings();
                LoadIdentifiersSettings();
                
                EnableMainControls();

                ShowTabPages();

                // The tab saved with the route is used only when routing is not running and no tab
                // has been chosen yet. Once a tab is chosen, switching routes keeps that tab
                // instead of each route's saved one.
                if (!_routingIsRunning && _lastSelectedTab == RouteFormTab.None)
                {
                    _lastSelectedTab = (RouteFormTab) CurrentRoute.LastRouteTab;
                }

                // Re-select the last selected tab for the new route
                if (!_routingIsRunning)
                {
                    // Skipped entirely while routing is running, so the selected tab is not
                    // changed then.
                    SelectTab(_lastSelectedTab);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // Runs after the catch block, so the cursor is restored even when loading failed.
            this.UseWaitCursor = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Returns the first licensed routing mode in the fixed order OCR, Folder, BCR, KFI, Forms
        /// Recognition. If none is licensed it still returns OCR and logs a warning, so callers
        /// always receive a mode.
        /// </summary>
        private RoutingModes GetLicencedRouteTypeAlternative()
        {
            if (_appContext.License.LicensedForOcrRouting)
            {
                _logger.LogInformation("Using alternative route type OCR");
                return RoutingModes.OCR;
            }
            if (_appContext.License.LicensedForFolderRouting)
            {
                _logger.LogInformation("Using alternative route type Folder");
                return RoutingModes.Folder;
            }
            if (_appContext.License.LicensedForBcrRouting)
            {
                _logger.LogInformation("Using alternative route type BCR");
                return RoutingModes.BCR;
            }
            if (_appContext.License.LicensedForKfiRouting)
            {
                _logger.LogInformation("Using alternative route type KFI");
                return RoutingModes.KFI_With_ACR;
            }
            if (_appContext.License.LicensedForFormsRecognition)
            {
                _logger.LogInformation("Using alternative route type Forms Recognition");
                return RoutingModes.FormsRecognition;
            }

            _logger.LogWarning("Failed to find licensed route type alternative");
            return RoutingModes.OCR;
        }

        private RoutingModes SelectedRouteMode
        {
            // A null SelectedValue, meaning nothing is selected, reads as Folder; otherwise the
            // boxed value is cast back to RoutingModes.
            get { return (RoutingModes) (RoutingMode_ComboBox.SelectedValue ?? RoutingModes.Folder); }

            set { RoutingMode_ComboBox.SelectedValue = value; }
        }

        /// <summary>
        /// Replaces the route's stored mode with a licensed one when needed, but only for display:
        /// the combo box receives the replacement and CurrentRoute.RoutingType is not written here.
        /// The checks run in order on the running value. A Folder route with only BCR licensed
        /// becomes BCR at the first check and passes every later one.
        /// </summary>
        private bool LoadModeSettings()
        {
            bool success = false;

            try
            {
                var mode_type = CurrentRoute.RoutingType;
                
                if (!_appContext.License.LicensedForFolderRouting && mode_type == RoutingModes.Folder)
                {
                    _logger.LogWarning("Not licenced for Folder Conversion routing mode");
                    mode_type = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForOcrRouting && mode_type == RoutingModes.OCR)
                {
                    _logger.LogWarning("Not licenced for OCR routing mode");
                    mode_type = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForBcrRouting && mode_type == RoutingModes.BCR)
                {
                    _logger.LogWarning("Not licenced for BCR routing mode");
                    mode_type = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForKfiRouting && mode_type == RoutingModes.KFI_With_ACR)
                {
                    _logger.LogWarning("Not licenced for KFI routing mode");
                    mode_type = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForFormsRecognition && mode_type == RoutingModes.FormsRecognition)
                {
                    _logger.LogWarning("Not licenced for Forms Recognition routing mode");
                    mode_type = GetLicencedRouteTypeAlternative();
                }
                // Fax routing is swapped for a licensed mode whatever the licence; with nothing
                // licensed the result is OCR.
                if (mode_type == RoutingModes.Fax_Routing) //Fax routing is no longer supported
                {
                    _logger.LogWarning("Fax routing mode is not supported");
                    mode_type = GetLicencedRouteTypeAlternative();
                }

                Enabled_CheckBox.Checked = CurrentRoute.Enabled;
                RoutingMode_ComboBox.SelectedValue = mode_type;
                MatchedRule_ComboBox.SafeComboBoxTextSelect(CurrentRoute.FormsRecognitionMatchedRule, 0);

                KFI_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Kfi.Name,0);
                
                // Called after the KFI selection and before the upload selection.
                UpdateKfiCascadedUploadTextBox(); 
                KfiUpload_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Upload.Name,0);

                //Modes Settings Routing Page 2 of 2
                HaltOnError_CheckBox.Checked = CurrentRoute.HaltOnError;
                ForceTifOnly_CheckBox.Checked = CurrentRoute.ForceTIFOnly;
                MaintainDate_CheckBox.Checked = CurrentRoute.MaintainCreatedDate;
                OverrideKfiFieldProcessing_CheckBox.Checked = CurrentRoute.OverrideKfiFieldProcessing;
                Upload_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Upload.Name,0);

                // The grid is cleared first so reloading a route does not stack extra rows. The
                // four label and value rows are always added in this fixed order.
                PdfRoutingActions_DataGridView.Rows.Clear();
                PdfRoutingActions_DataGridView.Rows.Add(new object[]{"Use Rule When Requires OCR", CurrentRoute.PdfRouteActions.RuleWhenRequiresOcr});
                PdfRoutingActions_DataGridView.Rows.Add(new object[]{"Use Rule When Already Has Text", CurrentRoute.PdfRouteActions.RuleWhenAlreadyHasText});
                PdfRoutingActions_DataGridView.Rows.Add(new object[]{"Use Rule When Password Protected", CurrentRoute.PdfRouteActions.RuleWhenPasswordProtected});
                PdfRoutingActions_DataGridView.Rows.Add(new object[]{"Use Rule When Has Error", CurrentRoute.PdfRouteActions.RuleWhenHasError});

                EnableModeTabControls();

                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                success = false;
            }

            return success;
        }
        
        /// <summary>
        /// Copies the OCR options into the controls. The PDF text box is ticked only when the mode
        /// is exactly ExtractPdfTextModes.Original, so any other mode shows unticked.
        /// </summary>
        private bool LoadOcrSettings()
        {
            bool success = false;

            try
            {
                ExtractPdfText_CheckBox.Checked = CurrentRoute.ExtractPdfText == ExtractPdfTextModes.Original;
                
                // Clamped to 0..100 before assignment, because NumericUpDown.Value throws when
                // given a value outside its Minimum..Maximum range.
                OCRConfidenceThreshold_UpDown.Value = PriraTor.Primitives.Extensions.NumericExtensions.Clamp(CurrentRoute.OcrConfidenceThreshold, 0, 100);
                DiscardQuestionableWords_CheckBox.Checked = CurrentRoute.DiscardQuestionableWords;

                QuestionablePagePercentage_UpDown.Value = PriraTor.Primitives.Extensions.NumericExtensions.Clamp(CurrentRoute.QuestionablePagePercentage, 0, 100);
                // The percentage box is enabled from the stored flag, matching the state of the
                // checkbox below it.
                QuestionablePagePercentage_UpDown.Enabled = CurrentRoute.DiscardQuestionablePages;
                DiscardQuestionablePages_CheckBox.Checked = CurrentRoute.DiscardQuestionablePages;

                // The languages are stored as one semicolon-separated string, and a null value is
                // treated as empty. "A;B" is split into "A" and "B" before OcrLanguagesOrDefault
                // handles them. Existing checks are cleared first so checks from the previously
                // loaded route do not remain.
                var selectedLanguages = OcrLanguageNames.OcrLanguagesOrDefault((CurrentRoute.OcrLanguage ?? string.Empty).Split(';')).ToArray();
                OcrLanguages_ListView.ClearCheckedItems();
                OcrLanguages_ListView.CheckItems(selectedLanguages);
                OcrLanguages_ListView.ShowFirstCheckedItem();

                UseImageCleanupForOcr_CheckBox.Checked = CurrentRoute.UseImageCleanupForOcr;
                // The cleanup option is hidden when the legacy OCR engine is in use.
                UseImageCleanupForOcr_CheckBox.Visible = !_appContext.Startup.UseLegacyOcrEngine;

                success = true;
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                success = false;
            }

            return success;
                
        }

        /// <summary>
        /// Fills the import page controls and rebuilds the import navigation bar, which holds a
        /// large-document section and one checkbox item per import connector profile.
        /// </summary>
        private bool LoadImportSettings()
        {
            bool success = false;

            try
            {
                //General Page
                ImportPath_TextBox.Text = CurrentRoute.GetSourcePathOrDefault(_appContext);
                InputSource_ComboBox.Text = InputSourceToString(CurrentRoute.InputSource);
                IndexDelimiter_TextBox.Text = CurrentRoute.ImportFileTextDelimiter;
                
                // Depth 0 selects None and 1 selects First Level; any negative value or any value
                // above 1 selects All, so -1 and 5 both show All. Exactly one radio button ends up
                // checked.
                IncludeSubfoldersNone_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth == 0;
                IncludeSubfoldersFirstLevel_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth == 1;
                IncludeSubfoldersAll_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth < 0 || CurrentRoute.MaximumFolderImportDepth > 1;
                
                RemoveEmptySubfolders_CheckBox.Checked = CurrentRoute.RemoveSubDirs;

                PollingInterval_TextBox.Text = CurrentRoute.PollingInterval.ToString();

                // Unlike the OCR values, this value is not clamped. If it is outside the control's
                // range the assignment throws, and the rest of the import settings are skipped
                // after the error is logged.
                ImportFileCacheLimit_NumericUpDown.Value = CurrentRoute.ImportFolderFileCacheLimit;
                // Both sort combo boxes fall back to the name of FileSortModes.Default when the
                // stored name cannot be selected.
                FileSortMode_ComboBox.SafeComboBoxTextSelect(CurrentRoute.ImportFolderFileSortMode.ConvertToName(), _logger, FileSortModes.Default.ConvertToName());
                FolderSortMode_ComboBox.SafeComboBoxTextSelect(CurrentRoute.ImportFolderFolderSortMode.ConvertToName(), _logger, FileSortModes.Default.ConvertToName());
                
                // The navigation bar is cleared so that each load rebuilds its items from the
                // current route.
                ImportSettings_VerticalNavbar.Clear();

                ImportSettings_VerticalNavbar.Items.Add("MoveLargeDocuments", "Move Large Documents");

                MoveLargeFiles_CheckBox.Checked = CurrentRoute.LargeDocumentHandling.MoveLargeFiles;
                MaxFileSize_TextBox.Text = CurrentRoute.LargeDocumentHandling.MoveFilesLargerThanSizeInKB.ToString();
                MoveLargeFilesTo_TextBox.Text = (string)CurrentRoute.LargeDocumentHandling.MoveLargeFilesTo;
                
                MoveHighPageCount_CheckBox.Checked = CurrentRoute.LargeDocumentHandling.MoveBatchesWithHighPageCount;
                MaxPageCount_TextBox.Text = CurrentRoute.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan.ToString();

                // The stored target is turned into display text through
                // _largeFileTargetNamingMapper; if that text cannot be selected, the Folder
                // target's name is used instead.
                MoveLargeFilesTarget_ComboBox.SafeComboBoxTextSelect(_largeFileTargetNamingMapper[CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget], _logger, _largeFileTargetNamingMapper[MoveLargeFilesTarget.Folder]);
                MoveLargeFilesTargetRule_ComboBox.SafeComboBoxTextSelect(CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule, 0);

                RefreshLargeDocumentHandlingEnabledState();

                // The collection item is kept in _importFolderSources so
                // OnImportConnectorProfileNameChanged can later find items within it.
                _importFolderSources = ImportSettings_VerticalNavbar.Items.AddCollectionItem("ImportSources", "Import Sources");

                foreach (var importProfile in CurrentRoute.ImportFolderConnectorProfiles)
                {
                    // Each presenter gets a deep clone of its profile, so editing in the presenter
                    // changes the copy, not the route's own list. A null profile name is shown as
                    // empty text.
                    var presenter = new ImportConnectorProfilePresenter(_appContext, this, importProfile.DeepClone(), _logger);
                    presenter.NameChanged += OnImportConnectorProfileNameChanged;
                    _importFolderSources.Items.AddCheckBoxItem(string.Empty, importProfile.Name ?? string.Empty, importProfile.Enabled, presenter);
                }
                _importFolderSources.Expand();
                // After expanding, the import sources collection is made the selected item, so the
                // page opens on it.
                ImportSettings_VerticalNavbar.SelectedItem = _importFolderSources;

                ImportRedactProfiles_Button.Enabled = _appContext.License.LicensedForComplianceSearch;

                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Keeps the navigation bar label in step when a profile is renamed. The item is found by
        /// comparing its DataObject with the sending presenter by reference. A sender that is not a
        /// presenter, or one with no matching item, is ignored.
        /// </summary>
        private void OnImportConnectorProfileNameChanged(object sender, ImportConnectorProfilePresenter.NameChangedEventArgs event_args)
        {
            if (sender is ImportConnectorProfilePresenter presenter)
            {
                var item = _importFolderSources.Items.FirstOrDefault(i => i.DataObject == presenter);
                if(item != null)
                {
                    item.Text = event_args.Name;
                }
            }
        }
    }
}
