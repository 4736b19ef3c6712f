/*
 * Wires the route dialog's rule editor and its run-time display. Picking an item in the vertical
 * navbar does one of two things. It binds an output connector profile presenter to the profile
 * view, or it fills the shared property grid with the current rule's output, folder or email
 * settings. Leaving an item first validates and saves it. The rule combo box, the new, copy and
 * save buttons, and the import action all validate and save the current rule before changing which
 * rule is shown or adding rules. The shared _isLoading flag silences change handlers while
 * controls are filled by code. The IRouteEditorPresenter members let the routing side push status,
 * counts, match values, OCR text and preview images into the form, and SetupScheduleTab builds the
 * schedule grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Controls.VerticalNavbar;
using PriraTor.Desktop.Routing.UI.Wpf.RouteCascadeOrder;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        /// <summary>
        /// Shows the page for the chosen navbar item. An item whose DataObject is an
        /// OutputConnectorProfilePresenter (set in ItemAdded) is bound to the profile view. Any
        /// other item is dispatched on its Id and reads from the current rule. Exceptions are
        /// logged and swallowed, so a failed load leaves the previously selected tab in place.
        /// </summary>
        private void LoadRuleSettingsItem(NavbarItem item)
        {
            try
            {
                // The grid is shared by the output, folder and email pages, so it is emptied
                // before any branch runs; on the profile branch it simply stays empty.
                RuleOutputOptions_PropertyGrid.Clear();

                // Try to get read-only view model first
                var readOnlyOutputSettings = item.DataObject as OutputConnectorProfilePresenter;

                if (readOnlyOutputSettings != null)
                {
                    // Query-side display - bind directly to the view model
                    _outputConnectorProfileView.DataContext = null; // Clear first
                    // Going through null makes the DataContext really change even when the same
                    // presenter is selected again, so the view's bindings are evaluated afresh.
                    _outputConnectorProfileView.DataContext = readOnlyOutputSettings;
                    RuleSettings_StackPanel.SelectedTab = OutputConnectorProfile_TabPage;
                }
                else
                {
                    // The keywords case only switches tabs; the output, folder and email cases
                    // hand this rule to the loader that fills the grid.
                    var rule = CurrentRoute.CurrentRule();

                    // Command-side modify/save scenario
                    switch (item.Id)
                    {
                        case RULE_KEYWORDS_SETTINGS_ID:
                            RuleSettings_StackPanel.SelectedTab = RuleKeywords_TabPage;
                            break;
                        case RULE_OUTPUT_SETTINGS_ID:
                            _ruleOutputSettings.Load(RuleOutputOptions_PropertyGrid, string.Empty, rule);
                            RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                            break;
                        case RULE_FOLDER_SETTINGS_ID:
                            RuleOutputSettings.LoadFolderSettings(_appContext, RuleOutputOptions_PropertyGrid, rule);
                            RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                            break;
                        case RULE_EMAIL_SETTINGS_ID:
                            RuleOutputSettings.LoadEmailSettings(RuleOutputOptions_PropertyGrid, rule);
                            RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                            break;
                        // Any Id not listed shows the property grid tab with the grid left empty
                        // by the Clear above.
                        default:
                            RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString(), Array.Empty<object>());
            }
        }
        
        /// <summary>
        /// Runs before the navbar moves its selection, and setting Cancel keeps the user on the
        /// current item. Validation comes first so invalid values are never saved into the rule. A
        /// failed save also blocks the move, so the unsaved page stays in view instead of being
        /// lost.
        /// </summary>
        private void RuleSettings_VerticalNavbar_BeforeSelect(CancelEventArgs e)
        {
            if (!ValidateCurrentRuleSettingsItem())
            {
                e.Cancel = true;
                return;
            }


            if (!SaveCurrentRuleSettingsItem())
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Copies the folder and email items' check boxes into the current rule's OutputOption
        /// flags: index 0 holds folder output and index 1 holds email output. Check changes on any
        /// other item, such as an output profile, are not written to the rule here.
        /// </summary>
        private void RuleSettings_VerticalNavbar_ItemCheckChanged(ItemEventArgs e)
        {
            try
            {
                if (e.Item == _outputToFolderItem)
                {
                    CurrentRoute.CurrentRule().OutputOption[0] = e.Item.Checked;
                }
                else if (e.Item == _outputToEmailItem)
                {
                    CurrentRoute.CurrentRule().OutputOption[1] = e.Item.Checked;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Gives a newly added navbar item its own output connector profile, created enabled. The
        /// number in the name is the current child count of _outputDestinationsItem; with two
        /// children the name becomes "Output profile #2".
        /// </summary>
        private void RuleSettings_VerticalNavbar_ItemAdded(ItemEventArgs e)
        {
            var config = OutputConnectorProfileConfiguration.CreateNew();
            config.Name = $"Output profile #{_outputDestinationsItem.Items.Count}";
            config.Enabled = true;

            // The presenter receives this form along with the app context and logger. Its
            // NameChanged event is subscribed here and unsubscribed in ItemRemoved, so the form's
            // handler stops firing once the item is gone.
            var outputConnectorProfilePresenter = new OutputConnectorProfilePresenter(_appContext, this, config, _logger);
            outputConnectorProfilePresenter.NameChanged += OnOutputConnectorProfileNameChanged;

            // The item mirrors the profile's name and enabled state. Its DataObject is what
            // LoadRuleSettingsItem later tests to choose the profile view.
            e.Item.Text = config.Name;
            e.Item.ShowCheckBox = true;
            e.Item.Checked = config.Enabled;
            e.Item.DataObject = outputConnectorProfilePresenter;
        }

        private void RuleSettings_VerticalNavbar_ItemRemoved(ItemEventArgs e)
        {
            try
            {
                // The as-cast yields null for items that carry no presenter, such as the fixed
                // rule settings items, and those are skipped.
                var outputSettings = e.Item.DataObject as OutputConnectorProfilePresenter;
                if (outputSettings != null)
                {
                    outputSettings.NameChanged -= OnOutputConnectorProfileNameChanged;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Forwards a grid edit to the output settings only while the output page is selected;
        /// edits on the folder or email pages are not passed on here. Edits are ignored while
        /// _isLoading is set, for example during the rule switch in
        /// RuleNames_ComboBox_SelectedIndexChanged.
        /// </summary>
        private void RuleOutputOptions_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (_isLoading)
            {
                return;
            }
            try
            {
                if (RuleSettings_VerticalNavbar.SelectedItem.Id == RULE_OUTPUT_SETTINGS_ID)
                {
                    _ruleOutputSettings.PropertyChanged(RuleOutputOptions_PropertyGrid, property_id, CurrentRoute.CurrentRule());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Handles a browse request from the grid on the output and folder pages. A fresh
        /// placeholder replacer is built for the current route on each browse. current_value and
        /// cancel_change are passed by ref, so the output settings can write back the chosen value
        /// or cancel the edit. The default cursor is restored in finally, even when browsing
        /// throws.
        /// </summary>
        private void RuleOutputOptions_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value,
            ref bool cancel_change)
        {
            this.SetWaitCursor();
            try
            {
                var SelectedItemId = RuleSettings_VerticalNavbar.SelectedItem.Id;
                if (SelectedItemId == RULE_OUTPUT_SETTINGS_ID || SelectedItemId == RULE_FOLDER_SETTINGS_ID)
                {
                    var rpr = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                    _ruleOutputSettings.PropertyBrowsing(_appContext, this, property_id, CurrentRoute,
                        rpr.Create(), RuleOutputOptions_PropertyGrid,
                        ref current_value, ref cancel_change);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        #region Rule ComboBox Event handlers

        /// <summary>
        /// Switches the rule shown. _isLoading is raised for the whole switch so handlers fired
        /// while controls are refilled do nothing. It also stops the reselect in the else branch
        /// from re-entering this handler. SaveRuleSettings runs before CurrentRuleName is
        /// reassigned, so the screen is written into the rule being left. If validation fails, the
        /// combo box is put back on the current rule name, falling back to DEFAULT_RULE and then
        /// index 0.
        /// </summary>
        private void RuleNames_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means no item is selected, as happens while the list is empty or
            // being refilled; that case is ignored.
            if (!_isLoading && RuleNames_ComboBox.SelectedIndex > -1)
            {
                _isLoading = true;
                if (ValidateRuleSettings())
                {
                    // save the current rule
                    SaveRuleSettings(CurrentRoute.CurrentRule());
                    CurrentRoute.CurrentRuleName = RuleNames_ComboBox.Text;
                    // load the selected rule
                    LoadRuleSettings(RuleNames_ComboBox.Text);
                }
                else
                {
                    _logger.LogWarning("ValidateRuleSettings failed");
                    RuleNames_ComboBox.SafeComboBoxTextSelect_Deprecated(CurrentRoute.CurrentRuleName, ApplicationConstants.DEFAULT_RULE, 0,
                        StringComparison.CurrentCultureIgnoreCase);
                }

                _isLoading = false;
            }
        }

        #endregion

        /// <summary>
        /// Blocks keys other than digits so the threshold stays numeric; a blank box is reset to
        /// "0" by the TextChanged handler.
        /// </summary>
        private void KeywordMatchThreshold_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        /// <summary>
        /// Same digit-only filter for the exclusion threshold; blank text is reset to "0" by its
        /// TextChanged handler.
        /// </summary>
        private void KeywordExclusionThreshold_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        #region Route Button Event handlers

        /// <summary>
        /// Saves the current rule only when validation passes, leaving it untouched otherwise. The
        /// cursor reset follows the try/catch rather than a finally block; since the catch logs
        /// every exception, the reset still runs.
        /// </summary>
        private void SaveRule_Button_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                if (ValidateRuleSettings())
                {
                    _logger.LogDebug("Saving settings for Rule: " + RuleNames_ComboBox.Text, Array.Empty<object>());

                    // obtain the current rule
                    SaveRuleSettings(CurrentRoute.CurrentRule());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Saves the current rule first so its edits are kept before the new rule is created.
        /// Passing null to CreateRule, instead of the current rule name passed in
        /// CopyRule_Button_Click, is what makes this a new rule rather than a copy.
        /// </summary>
        private void NewRule_Button_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                if (ValidateRuleSettings())
                {
                    // save the current rule
                    SaveRuleSettings(CurrentRoute.CurrentRule());

                    // create a new rule
                    CreateRule(null);
                    // update the screen
                    PopulateRuleComboBoxes(CurrentRoute, true);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Saving before copying means the copy is taken from the rule as it is currently edited on
        /// screen, not from its last saved state.
        /// </summary>
        private void CopyRule_Button_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                if (ValidateRuleSettings())
                {
                    // obtain the current rule
                    SaveRuleSettings(CurrentRoute.CurrentRule());

                    //create a copy of current rule
                    CreateRule(RuleNames_ComboBox.Text);
                    // update the screen
                    PopulateRuleComboBoxes(CurrentRoute, true);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Delete does no validation and no save: the rule named in the combo box is removed
        /// whatever its on-screen state, and the rule lists are then refreshed.
        /// </summary>
        private void DeleteRule_Button_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                DeleteRule(RuleNames_ComboBox.Text);
                // update the screen
                PopulateRuleComboBoxes(CurrentRoute, true);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        #endregion Route Button Event handlers

        #region Keyword Event handlers

        /// <summary>
        /// Keys are upper-cased as typed. On Enter the box's upper-cased text is added to the
        /// include list unless already present, then selected, and the box is cleared. Because
        /// entries are stored upper-case and compared upper-cased, typing "abc" when "ABC" is
        /// listed adds nothing. An empty box on Enter adds an empty entry if the list has none yet.
        /// </summary>
        private void IncludeKeyword_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                sender.ConvertToUpperCase(e);

                var val = IncludeKeyword_TextBox.Text.ToUpper();
                // '\r' is the KeyChar of the Enter key.
                if (e.KeyChar == '\r' && !KeywordMatch_ListBox.Items.Contains(val))
                {
                    var new_index = KeywordMatch_ListBox.Items.Add(val);
                    KeywordMatch_ListBox.SelectedIndex = new_index;
                    IncludeKeyword_TextBox.Text = string.Empty;
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Same flow as IncludeKeyword_TextBox_KeyPress, applied to the exclusion box and list.
        /// </summary>
        private void ExcludeKeyword_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                sender.ConvertToUpperCase(e);

                var val = ExcludeKeyword_TextBox.Text.ToUpper();
                if (e.KeyChar == '\r' && !KeywordExclusion_ListBox.Items.Contains(val))
                {
                    var new_index = KeywordExclusion_ListBox.Items.Add(val);
                    KeywordExclusion_ListBox.SelectedIndex = new_index;
                    ExcludeKeyword_TextBox.Text = string.Empty;
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Keeps the threshold from ever being blank by writing "0". That write raises TextChanged
        /// again, but the text is no longer blank, so it stops there. Skipped during loading so
        /// values set by code are not rewritten.
        /// </summary>
        private void KeywordMatchThreshold_TextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_isLoading)
                {
                    KeywordMatchThreshold_TextBox.SetTextBoxIfBlank("0");
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Same blank-to-"0" rule for the exclusion threshold, skipped during loading.
        /// </summary>
        private void KeywordExclusionThreshold_TextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_isLoading)
                {
                    KeywordExclusionThreshold_TextBox.SetTextBoxIfBlank("0");
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Double-clicking moves the selected keyword back into the text box for editing and
        /// removes it from the list; pressing Enter re-adds it.
        /// </summary>
        private void KeywordMatch_ListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (KeywordMatch_ListBox.SelectedItem != null)
                {
                    IncludeKeyword_TextBox.Text = KeywordMatch_ListBox.Text;
                    KeywordMatch_ListBox.Items.RemoveAt(KeywordMatch_ListBox.SelectedIndex);
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Same move-back-for-editing behaviour for the exclusion list.
        /// </summary>
        private void KeywordExclusion_ListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (KeywordExclusion_ListBox.SelectedItem != null)
                {
                    ExcludeKeyword_TextBox.Text = KeywordExclusion_ListBox.Text;
                    KeywordExclusion_ListBox.Items.RemoveAt(KeywordExclusion_ListBox.SelectedIndex);
                    UpdateKeywordControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        #endregion

        #region Scan Settings

        /// <summary>
        /// Opens the rule order dialog. Only on OK are the rule names reloaded, sorted naturally
        /// and without regard to case, so "Rule 2" comes before "Rule 10". The current rule is then
        /// reselected and the other rule combo boxes refreshed.
        /// </summary>
        private void OrderRules_Button_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new RoutingRuleOrder_Form(_appContext, _logger))
                {
                    if (frm.ShowRuleOrderDialog(this, CurrentRoute) == DialogResult.OK)
                    {
                        _logger.LogDebug("Filling RuleNames_ComboBox");
                        RuleNames_ComboBox.FillComboBox(CurrentRoute.RoutingRules.Names().NaturalSort(StringComparison.CurrentCultureIgnoreCase),
                            true, false);
                        RuleNames_ComboBox.SafeComboBoxTextSelect_Deprecated(CurrentRoute.CurrentRuleName,
                            ApplicationConstants.DEFAULT_RULE, 0,
                            StringComparison.CurrentCultureIgnoreCase);
                        PopulateRuleComboBoxes(CurrentRoute, true);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// The current rule is saved before ImportRules so its on-screen edits are stored in the
        /// route before imported rules are added.
        /// </summary>
        private void ImportRulesList_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (ValidateRuleSettings())
                {
                    // obtain the current rule
                    SaveRuleSettings(CurrentRoute.CurrentRule());
                    ImportRules();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Browses for the error folder with the text box's placeholders expanded, so the dialog
        /// starts at the real folder. If the user picks the folder the stored text already resolves
        /// to, the original text with its placeholders is kept instead of the expanded path. That
        /// comparison ignores case, and cancelling the dialog leaves the text as it was.
        /// </summary>
        private void ErrorPath_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var rpr = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                var placeholderReplacer = rpr.Create();

                var old_path = ErrorPath_TextBox.Text;
                var new_path = placeholderReplacer.Replace(ErrorPath_TextBox.Text);

                // The expanded path is validated before the dialog opens, using the label "Error
                // Folder".
                ScanImportUtil.ValidateFolderPath(new_path, "Error Folder", false, true, _logger);
                // new_path doubles as the out parameter, so after a confirmed browse it holds the
                // chosen folder.
                if (PriraTor.Windows.Native.OIFileDialog.BrowseForFolder(this, "Select error logging directory", new_path, out new_path))
                {
                    if (string.Equals(new_path, placeholderReplacer.Replace(old_path), StringComparison.CurrentCultureIgnoreCase))
                    {
                        //if the folder repplaced with a placeholder hasn't change then leave the path unchanged
                        ErrorPath_TextBox.Text = old_path;
                    }
                    else
                    {
                        ErrorPath_TextBox.Text = new_path;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Same flow as ErrorPath_Button_Click, for the audit logging folder: browse from the
        /// expanded path, and keep the placeholder text if the same folder is chosen again.
        /// </summary>
        private void LoggingPath_Button_Click(object sender, EventArgs e)
        {
            try
            {
                var rpr = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger);
                var placeholderReplacer = rpr.Create();

                var old_path = LoggingPath_TextBox.Text;
                var new_path = placeholderReplacer.Replace(LoggingPath_TextBox.Text);

                ScanImportUtil.ValidateFolderPath(new_path, "Logging Folder", false, true, _logger);
                if (PriraTor.Windows.Native.OIFileDialog.BrowseForFolder(this, "Select audit logging directory", new_path, out new_path))
                {
                    if (string.Equals(new_path, placeholderReplacer.Replace(old_path), StringComparison.CurrentCultureIgnoreCase))
                    {
                        //if the folder repplaced with a placeholder hasn't change then leave the path unchanged
                        LoggingPath_TextBox.Text = old_path;
                    }
                    else
                    {
                        LoggingPath_TextBox.Text = new_path;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Blocks keys other than digits so the import document limit stays numeric.
        /// </summary>
        private void ImportDocumentLimit_Textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        /// <summary>
        /// Ignored during loading so filling the form does not trigger
        /// UpdateInitialServiceRouteCheckBox.
        /// </summary>
        private void InitialServiceRoute_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }

            UpdateInitialServiceRouteCheckBox();
        }

        /// <summary>
        /// Any dialog result other than true counts as cancelled. When it is true, Enabled and the
        /// cascade settings are copied from the route in AppConfig with the same Uid, while the
        /// other fields of _currentRoute keep their on-screen edits. If no stored route has that
        /// Uid, nothing is copied, but the checkbox and cascade settings are still reloaded from
        /// _currentRoute.
        /// </summary>
        private void SelectCascadeOrder_Button_Click(object sender, EventArgs e)
        {
            var result = RouteCascadeOrderView.ShowDialog(_logger, _appContext, this);

            if (result == true)
            {
                var cachedRoute = _appContext.AppConfig.Routes.ItemByUid(_currentRoute.Meta.Uid);
                if (cachedRoute != null)
                {
                    _currentRoute.Enabled = cachedRoute.Enabled;
                    _currentRoute.CascadedRouteImportDocLimit = cachedRoute.CascadedRouteImportDocLimit;
                    _currentRoute.CascadedRoute = cachedRoute.CascadedRoute;
                }

                Enabled_CheckBox.Checked = _currentRoute.Enabled;
                LoadCascadingSettings();
            }
        }
        #endregion

        #region IRouteEditorPresenter
        /// <summary>
        /// Stores the mode flags before showing, so the SetupForm callback handed to ShowOIDialog
        /// reads the new values; _routingIsRunning is reset on every show. Any failure is logged
        /// and reported as DialogResult.Cancel.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, bool restricted_mode, bool start_routing)
        {
            try
            {
                _restrictedMode = restricted_mode;
                _startRouting = start_routing;
                _routingIsRunning = false;

                _logger.LogInformation("Showing modeless Route_Form");
                return ShowOIDialog(owner, () => SetupForm(_restrictedMode, false));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// changes the route displayed on the route configuration dialog
        /// </summary>
        /// <param name="route_name">route to select when the form is opened</param>
        public void SetRouteName(string route_name)
        {
            _logger.LogInformation("Setting current route = " + route_name);
            // The route is chosen by selecting its name in the route combo box, with 0 passed as
            // in the other SafeComboBoxTextSelect calls.
            RouteName_ComboBox.SafeComboBoxTextSelect(route_name, 0);
        }

        /// <summary>
        /// sets the job status message
        /// </summary>
        /// <param name="status_message">status message</param>
        public void SetJobStatus(string status_message)
        {
            // Unlike CloseDialog, these setters do not marshal to the UI thread, so callers must
            // already be on it. Refresh repaints at once instead of waiting for the message loop,
            // so updates appear even while the UI thread is busy.
            JobStatus_TextBox.Text = status_message;
            Refresh();
        }

        /// <summary>
        /// sets the schedule information text
        /// </summary>
        /// <param name="info_text"></param>
        /// <param name="show_info"></param>
        public void SetScheduleInfo(string info_text, bool show_info)
        {
            ScheduleInformation_Label.Text = info_text;
            ScheduleInformation_Label.Visible = show_info;
            Refresh();
        }
        
        /// <summary>
        /// Updates the document count displayed on the form
        /// </summary>
        /// <param name="new_value"></param>
        public void UpdateDocumentCount(long new_value)
        {
            // long.ToString() gives plain digits with no grouping, so 12345 shows as "12345".
            RouteCountValue_Label.Text = new_value.ToString();
            Refresh();
        }

        /// <summary>
        /// Update the filename of the file being processed
        /// </summary>
        /// <param name="file_path"></param>
        public void SetFileName(string file_path)
        {
            FileName_TextBox.Text = file_path;
            Refresh();
        }

        /// <summary>
        /// Sets the value of the rule match on the form
        /// </summary>
        /// <param name="match_value"></param>
        public void SetMatchValue(string match_value)
        {
            RuleMatchValue_Label.Text = match_value;
            Refresh();
        }
        
        /// <summary>
        /// Sets the label indicating what type of match has been found
        /// </summary>
        /// <param name="match_label"></param>
        public void SetMatchLabel(string match_label)
        {
            RuleMatch_Label.Text = match_label;
            Refresh();
        }

        public void SetOcrText(string ocr_text)
        {
            OcrOutput_TextBox.Text = ocr_text;
            Refresh();
        }

        /// <summary>
        /// Any image already shown is closed first. The page is then loaded with a 1000 by 1000
        /// resize, the aspect ratio kept and anti-aliasing on. If the load throws, the error is
        /// logged and the viewer stays empty, because the old image was already closed.
        /// </summary>
        public void LoadPreviewImage(IFilePageReference page_reference)
        {
            try
            {
                CloseViewedImage(PicImage_ImageXView);
            
                var load_options = new LoadOptions
                {

                    Resize = new Size(1000, 1000),
                    MaintainAspectRatio = true,
                    LoadResizeAntiAlias = true
                };
                _logger.LogDebug($"Loading preview image '{page_reference.Path}', page {page_reference.PageNumber}");
                PicImage_ImageXView.Image = ImageX.FromFile(_imagXpress, page_reference.Path, page_reference.PageNumber, load_options);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        public void ClearPreviewImage()
        {
            try
            {
                _logger.LogDebug("Closing preview image");
                CloseViewedImage(PicImage_ImageXView);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString(), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Safe to call from another thread: Invoke re-runs this method on the UI thread and waits
        /// for it. The form is hidden, not closed or disposed, so it can be shown again.
        /// </summary>
        public void CloseDialog()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(CloseDialog));
                return;
            }

            _logger.LogDebug("Closing dialog");
            this.Hide();
        }
        #endregion

        #region SchedulePage

        /// <summary>
        /// Create the Scheduler DataGridViewControl
        /// </summary>
        private void SetupScheduleTab()
        {
            // Columns are built in code after Clear, so their indices start at zero: Monday is 0
            // through Sunday 6, then start time 7, finish time 8, enabled 9 and the hidden index
            // column 10. The indices are kept in fields so later lookups need not hard-code
            // positions.
            Schedule_Grid.AllowUserToAddRows = false;
            Schedule_Grid.AllowUserToOrderColumns = false;
            //do not allow the column width to be adjusted because if it is enabled and the screen is too small to display the all the columns then the contents are scrolled off the screen.
            Schedule_Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
            // EditOnEnter starts editing as soon as a cell gets focus, so a single click toggles a
            // day check box.
            Schedule_Grid.EditMode = DataGridViewEditMode.EditOnEnter;
            // The validating handler is added on every call, so this method should run once per
            // form or the handler fires more than once per cell.
            Schedule_Grid.CellValidating += Schedule_Grid_CellValidating;
            //Create columns within code; this affords greater control to the colunn paramters
            Schedule_Grid.Columns.Clear();
            _mondayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _tuesdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _wednesdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _thursdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _fridayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _saturdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _sundayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _startTimeColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
            _finishTimeColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
            _enabledColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
            _scheduleColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
            //Build headers
            Schedule_Grid.Columns[_mondayColumnIndex].Name = "Monday";
            // Header letters repeat (T for Tuesday and Thursday, S for Saturday and Sunday), so
            // columns must be found by Name or by the stored index, never by HeaderText.
            Schedule_Grid.Columns[_mondayColumnIndex].HeaderText = "M";
            Schedule_Grid.Columns[_tuesdayColumnIndex].Name = "Tuesday";
            Schedule_Grid.Columns[_tuesdayColumnIndex].HeaderText = "T";
            Schedule_Grid.Columns[_wednesdayColumnIndex].Name = "Wednesday";
            Schedule_Grid.Columns[_wednesdayColumnIndex].HeaderText = "W";
            Schedule_Grid.Columns[_thursdayColumnIndex].Name = "Thursday";
            Schedule_Grid.Columns[_thursdayColumnIndex].HeaderText = "T";
            Schedule_Grid.Columns[_fridayColumnIndex].Name = "Friday";
            Schedule_Grid.Columns[_fridayColumnIndex].HeaderText = "F";
            Schedule_Grid.Columns[_saturdayColumnIndex].Name = "Saturday";
            Schedule_Grid.Columns[_saturdayColumnIndex].HeaderText = "S";
            Schedule_Grid.Columns[_sundayColumnIndex].Name = "Sunday";
            Schedule_Grid.Columns[_sundayColumnIndex].HeaderText = "S";
            Schedule_Grid.Columns[_startTimeColumnIndex].Name = "StartTime";
            Schedule_Grid.Columns[_startTimeColumnIndex].HeaderText = "Start Time";
            Schedule_Grid.Columns[_finishTimeColumnIndex].Name = "FinishTime";
            Schedule_Grid.Columns[_finishTimeColumnIndex].HeaderText = "Finish Time";
            Schedule_Grid.Columns[_enabledColumnIndex].Name = "Enabled";
            Schedule_Grid.Columns[_enabledColumnIndex].HeaderText = "Enabled";
            // This column holds each row's schedule index for code and is hidden from the user.
            Schedule_Grid.Columns[_scheduleColumnIndex].Name = "Index";
            Schedule_Grid.Columns[_scheduleColumnIndex].Visible = false;
        }
        #endregion
    }
}
