/*
 * Connects the route editor's rule, keyword, path, cascade and schedule controls to the route
 * being edited. It also lets the routing engine push status, file, match, OCR text and preview
 * images into the form through the presenter interface. Most handlers follow one order: validate
 * the current rule, save it into CurrentRoute, and only then switch, create, copy or import rules.
 * This keeps unsaved edits from being lost. The shared _isLoading flag stops handlers from writing
 * back into the route while the form itself is filling controls. Schedule rows are matched back to
 * the _schedules list through a hidden index column.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Availability;
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Availability;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Routing.UI.Wpf.RouteCascadeOrder;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.UI.WinForms;
using static PriraTor.Desktop.UI.WinForms.Controls.VerticalNavbar;
using PriraTor.Documents.Abstractions;
using PriraTor.Extensions;
using PriraTor.Images.Abstractions;
using PriraTor.Images.Toolkits.Converters;
using PriraTor.Windows.Native;
using PriraTor.Routing;
using PriraTor.Routing.Rules;
using FluentResults;
using PriraTor.Core.Workflow;
using PriraTor.Core;
using PriraTor.Placeholders;
using PriraTor.Windows.Extensions;
using Microsoft.Extensions.Logging;
using RouteScheduleDaysInRange = PriraTor.Routing.ScheduleDays;

namespace PriraTor.Desktop.Routing.UI.WinForms;

/// <summary>
/// Editor/Dispatcher
/// </summary>
internal partial class Route_Form : FenveTia,
    IRouteEditorPresenter,
    IRouteFolderValidator
{
    #region Rule Settings VerticalNavbar Event Handlers

    /// <summary>
    /// Runs before the navbar changes its selection. Setting e.Cancel keeps the user on the current
    /// item, first when its settings fail validation, then when saving them fails. Validation comes
    /// first so that invalid values are never saved.
    /// </summary>
    private void RuleSettings_VerticalNavbar_BeforeSelect(
        CancelEventArgs e)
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
    /// Checking an item turns an output channel of the current rule on or off. Slot 0 of
    /// OutputOption holds the folder output and slot 1 holds the email output. Checks on any other
    /// item leave the rule unchanged.
    /// </summary>
    private void RuleSettings_VerticalNavbar_ItemCheckChanged(
        ItemEventArgs e)
    {
        try
        {
            if (e.Item == this._outputToFolderItem)
            {
                CurrentRoute.CurrentRule().OutputOption[0] = e.Item.Checked;
            }
            else if (e.Item == this._outputToEmailItem)
            {
                CurrentRoute.CurrentRule().OutputOption[1] = e.Item.Checked;
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void RuleSettings_VerticalNavbar_ItemAdded(
        ItemEventArgs e)
    {
        // Each new navbar entry gets a fresh enabled profile and a presenter that edits it. The
        // presenter is stored in DataObject so that later handlers can find it again.
        var profile = OutputConnectorProfileConfiguration.CreateNew();

        // The number comes from the navbar's item count at the time of the event. For example, if
        // Items.Count is 2 here, the name is "Output profile #2".
        profile.Name = $"Output profile #{this._outputDestinationsItem.Items.Count}";
        profile.Enabled = true;

        var presenter = new OutputConnectorProfilePresenter(
            this._appContext,
            this,
            profile,
            this._logger);

        // Name changes made in the presenter are passed back to the form so that the navbar label
        // can follow them. ItemRemoved detaches this handler again.
        presenter.NameChanged +=
            this.OnOutputConnectorProfileNameChanged;

        e.Item.Text = profile.Name;
        e.Item.ShowCheckBox = true;
        e.Item.Checked = profile.Enabled;
        e.Item.DataObject = presenter;
    }

    private void RuleSettings_VerticalNavbar_ItemRemoved(
        ItemEventArgs e)
    {
        try
        {
            // The cast yields null when DataObject holds something other than a profile presenter.
            // In that case nothing is detached.
            var presenter = e.Item.DataObject as OutputConnectorProfilePresenter;

            if (presenter is not null)
            {
                // Detaching stops a removed profile's presenter from raising NameChanged into this
                // form.
                presenter.NameChanged -=
                    this.OnOutputConnectorProfileNameChanged;
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    #endregion

    #region Rule Output Options PropertyGrid Event Handlers

    private void RuleOutputOptions_PropertyGrid_PropertyChanged(
        string property_id,
        string new_value)
    {
        // Changes made while the form fills the grid are ignored, so that loading values does not
        // write them straight back into the rule.
        if (this._isLoading)
        {
            return;
        }

        try
        {
            // Edits are passed on only while the rule output settings item is selected. The grid
            // is shared, so edits made under other items are not applied to the rule's output
            // settings here.
            if (RuleSettings_VerticalNavbar.SelectedItem?.Id ==
                RULE_OUTPUT_SETTINGS_ID)
            {
                this._ruleOutputSettings.PropertyChanged(
                    RuleOutputOptions_PropertyGrid,
                    property_id,
                    CurrentRoute.CurrentRule());
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void RuleOutputOptions_PropertyGrid_PropertyBrowsing(
        string property_id,
        ref string current_value,
        ref bool cancel_change)
    {
        FormUtil.SetWaitCursor(this);
        try
        {
            // Browsing is allowed for both the output settings item and the folder settings item,
            // which is wider than the PropertyChanged check above.
            var selected_item_id = RuleSettings_VerticalNavbar.SelectedItem?.Id;
            if (selected_item_id == RULE_OUTPUT_SETTINGS_ID ||
                selected_item_id == RULE_FOLDER_SETTINGS_ID)
            {
                this._ruleOutputSettings.PropertyBrowsing(
                    this._appContext,
                    this,
                    property_id,
                    CurrentRoute,
                    new RoutePlaceholderReplacerFactory(
                        this._appContext,
                        this._logger)
                    .Create(CurrentRoute),
                    RuleOutputOptions_PropertyGrid,
                    ref current_value,
                    ref cancel_change);
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
        finally
        {
            // The cursor is reset in finally, so it returns to normal even when browsing throws.
            FormUtil.SetDefaultCursor(this);
        }
    }

    #endregion

    #region Rule Names ComboBox Event Handlers

    private void RuleNames_ComboBox_SelectedIndexChanged(
        object? sender,
        EventArgs e)
    {
        // The _isLoading guard also blocks re-entry, because LoadRuleSettings and the reselect
        // call below can change the selection again. Index -1, which means no selection, is
        // ignored.
        if (!this._isLoading && (RuleNames_ComboBox.SelectedIndex > -1))
        {
            this._isLoading = true;

            if (ValidateRuleSettings())
            {
                // The outgoing rule's edits are saved before CurrentRuleName moves to the newly
                // selected name. Reversing these steps would save the old controls into the new
                // rule.
                SaveRuleSettings(CurrentRoute.CurrentRule());

                CurrentRoute.CurrentRuleName = RuleNames_ComboBox.Text;

                LoadRuleSettings(RuleNames_ComboBox.Text);
            }
            else
            {
                this._logger.LogWarning("ValidateRuleSettings failed");

                // When validation fails, the combo box is turned back to the rule still being
                // edited. The call receives the current rule name, the default rule name and index
                // 0.
                FormUtil.SafeComboBoxTextSelect_Deprecated(
                    RuleNames_ComboBox,
                    CurrentRoute.CurrentRuleName,
                    ApplicationConstants.DEFAULT_RULE,
                    0,
                    StringComparison.CurrentCultureIgnoreCase);
            }

            // Loading is cleared only when this handler set it. When the guard above blocked
            // entry, the handler changes nothing.
            this._isLoading = false;
        }
    }

    #endregion

    #region Rule Threhold TextBox Event Handlers

    private void KeywordMatchThreshold_TextBox_KeyPress(
        object? sender,
        KeyPressEventArgs e)
    {
        // The keypress filter limits the threshold boxes to digits, using the same settings as the
        // import limit box.
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    private void KeywordExclusionThreshold_TextBox_KeyPress(
        object? sender,
        KeyPressEventArgs e)
    {
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    #endregion

    #region Rule Button Event Handlers

    private void SaveRule_Button_Click(object? sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        try
        {
            // Save writes the controls into the current rule only after they pass validation. A
            // validation failure saves nothing.
            if (ValidateRuleSettings())
            {
                this._logger.LogDebug($"Saving settings for Rule: " +
                    $"{RuleNames_ComboBox.Text}");

                SaveRuleSettings(CurrentRoute.CurrentRule());
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    private void NewRule_Button_Click(object? sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        try
        {
            if (ValidateRuleSettings())
            {
                // The current rule is saved before CreateRule changes the current rule. Otherwise
                // its unsaved edits would be lost.
                SaveRuleSettings(CurrentRoute.CurrentRule());

                // An empty name creates a new rule, while the copy handler passes the selected
                // rule's name instead.
                CreateRule(string.Empty);

                PopulateRuleComboBoxes(CurrentRoute, true);
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    private void CopyRule_Button_Click(object? sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        try
        {
            if (ValidateRuleSettings())
            {
                SaveRuleSettings(CurrentRoute.CurrentRule());

                // The selected rule's name is handed to CreateRule as the source, after its latest
                // edits have been saved so that the copy includes them.
                CreateRule(RuleNames_ComboBox.Text);

                PopulateRuleComboBoxes(CurrentRoute, true);
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    private void DeleteRule_Button_Click(object? sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        try
        {
            // Delete runs without validation, because the rule's current edits are being thrown
            // away. The combo boxes are then rebuilt from the route.
            DeleteRule(RuleNames_ComboBox.Text);

            PopulateRuleComboBoxes(CurrentRoute, true);
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    #endregion

    #region Keyword ListBox Event Handlers

    private void IncludeKeyword_TextBox_KeyPress(
        object? sender,
        KeyPressEventArgs e)
    {
        try
        {
            // The typed character is upper-cased first. The comparison below also upper-cases the
            // text, so the list holds only upper-case keywords and duplicates are found regardless
            // of case.
            FormUtil.ConvertToUpperCase(sender, e);

            string keyword = IncludeKeyword_TextBox.Text.ToUpper();

            // KeyPress fires before the character reaches Text, so the keyword excludes the Enter
            // key itself. An Enter on a keyword already in the list does nothing, and the text
            // stays in the box.
            if ((e.KeyChar == '\r') &&
                !KeywordMatch_ListBox.Items.Contains(keyword))
            {
                int new_item_index = KeywordMatch_ListBox.Items.Add(keyword);
                // The new entry is selected and the box is cleared, so the next keyword can be
                // typed at once.
                KeywordMatch_ListBox.SelectedIndex = new_item_index;
                IncludeKeyword_TextBox.Text = string.Empty;
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void ExcludeKeyword_TextBox_KeyPress(
        object? sender,
        KeyPressEventArgs e)
    {
        try
        {
            FormUtil.ConvertToUpperCase(sender, e);

            string keyword = ExcludeKeyword_TextBox.Text.ToUpper();

            // This mirrors the include handler but uses the exclusion list. For example, typing
            // "invoice" and pressing Enter adds "INVOICE" unless "INVOICE" is already listed.
            if ((e.KeyChar == '\r') &&
                !KeywordExclusion_ListBox.Items.Contains(keyword))
            {
                int new_item_index = KeywordExclusion_ListBox.Items.Add(keyword);
                KeywordExclusion_ListBox.SelectedIndex = new_item_index;
                ExcludeKeyword_TextBox.Text = string.Empty;
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void KeywordMatchThreshold_TextBox_TextChanged(
        object? sender,
        EventArgs e)
    {
        try
        {
            if (!this._isLoading)
            {
                // A blank threshold becomes "0", so the box always holds a number once the user
                // has cleared it. This is skipped while the form is loading.
                FormUtil.SetTextBoxIfBlank(KeywordMatchThreshold_TextBox, "0");
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void KeywordExclusionThreshold_TextBox_TextChanged(
        object? sender,
        EventArgs e)
    {
        try
        {
            if (!this._isLoading)
            {
                FormUtil.SetTextBoxIfBlank(KeywordExclusionThreshold_TextBox, "0");
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void KeywordMatch_ListBox_MouseDoubleClick(
        object? sender,
        MouseEventArgs e)
    {
        try
        {
            if (KeywordMatch_ListBox.SelectedItem is not null)
            {
                // Double-clicking moves the selected keyword back into the text box for editing
                // and removes it from the list. Pressing Enter adds it again.
                IncludeKeyword_TextBox.Text = KeywordMatch_ListBox.Text;
                KeywordMatch_ListBox.Items.RemoveAt(KeywordMatch_ListBox.SelectedIndex);
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void KeywordExclusion_ListBox_MouseDoubleClick(
        object? sender,
        MouseEventArgs e)
    {
        try
        {
            if (KeywordExclusion_ListBox.SelectedItem is not null)
            {
                // This works the same way for exclusions. ListBox.Text returns the text of the
                // selected item.
                ExcludeKeyword_TextBox.Text = KeywordExclusion_ListBox.Text;
                KeywordExclusion_ListBox.Items.RemoveAt(KeywordExclusion_ListBox.SelectedIndex);
                UpdateKeywordControls();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    #endregion

    #region Import Rule Button Event Handlers

    private void OrderRules_Button_Click(object? sender, EventArgs e)
    {
        try
        {
            using var frm = new RoutingRuleOrder_Form(
                this._appContext,
                CurrentRoute,
                this._logger);

            // The ordering dialog works on CurrentRoute directly. The combo box is refilled only
            // when the user confirms with OK.
            if (frm.ShowRuleOrderDialog(this) == DialogResult.OK)
            {
                this._logger.LogDebug("Filling RuleNames_ComboBox");

                // Names are sorted naturally and ignoring case, so for example "Rule 2" comes
                // before "Rule 10".
                FormUtil.FillComboBox(
                    RuleNames_ComboBox,
                    CurrentRoute.RoutingRules
                        .Names()
                        .NaturalSort(StringComparison.CurrentCultureIgnoreCase),
                    true,
                    false);

                // The current rule is selected again after the refill. The same default name and
                // index are passed as in the selection handler.
                FormUtil.SafeComboBoxTextSelect_Deprecated(
                    RuleNames_ComboBox,
                    CurrentRoute.CurrentRuleName,
                    ApplicationConstants.DEFAULT_RULE,
                    0,
                    StringComparison.CurrentCultureIgnoreCase);

                PopulateRuleComboBoxes(CurrentRoute, true);
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    private void ImportRulesList_Button_Click(
        object? sender,
        EventArgs e)
    {
        try
        {
            if (ValidateRuleSettings())
            {
                // The current rule is saved before the import, so that its unsaved edits survive
                // the change in rule set.
                SaveRuleSettings(CurrentRoute.CurrentRule());

                ImportRules();
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    #endregion

    #region Error and Log Button Event Handlers

    private void ErrorPath_Button_Click(object? sender, EventArgs e)
    {
        try
        {
            // The error path may hold placeholders, so it is resolved against the current route
            // first. The folder browser then starts at a real folder.
            var replacer = new RoutePlaceholderReplacerFactory(
                this._appContext,
                this._logger)
                .Create(CurrentRoute);

            string original_path = ErrorPath_TextBox.Text;
            string resolved_path = replacer.Replace(ErrorPath_TextBox.Text);

            // The resolved folder must exist, or be creatable, before the browser opens. On
            // failure the user has already seen a message, and the text box is left unchanged.
            if (!ValidateAndCreateFolderPath(
                resolved_path,
                "Error Folder"))
            {
                return;
            }

            if (OIFileDialog.BrowseForFolder(
                this,
                "Select error logging directory",
                resolved_path,
                out resolved_path))
            {
                // When the user picks the folder the original text already resolves to, the
                // original text with its placeholders is kept. The comparison ignores case, so a
                // path that differs only in letter case counts as the same folder and does not
                // replace the placeholder form.
                if (string.Equals(
                    resolved_path,
                    replacer.Replace(original_path),
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    ErrorPath_TextBox.Text = original_path;
                }
                else
                {
                    ErrorPath_TextBox.Text = resolved_path;
                }
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Checks the folder through the shared validator, which is told to create a missing folder.
    /// Returns whether that succeeded. A failed result's first error is shown in a warning box
    /// titled with the application instance name.
    /// </summary>
    private bool ValidateAndCreateFolderPath(string folder_path, string path_type)
    {
        var result = this._folderValidator.IsValid(
            folder_path,
            path_type,
            CreateMissingFolderAction.Instance);

        if (result.IsFailed)
        {
            MessageBox.Show(
                $"Failed to create {path_type} " +
                $"'{folder_path}' " +
                $"- {result.Errors.First().Message}",
                ApplicationInstance
                .ApplicationInfo
                .ApplicationInstanceName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
        }
        
        return result.IsSuccess;
    }

    private void LoggingPath_Button_Click(object? sender, EventArgs e)
    {
        try
        {
            var replacer = new RoutePlaceholderReplacerFactory(
                this._appContext,
                this._logger)
                .Create(CurrentRoute);

            // This matches the error path handler step for step, for the audit logging folder.
            string original_path = LoggingPath_TextBox.Text;
            string resolved_path = replacer.Replace(LoggingPath_TextBox.Text);

            if (!ValidateAndCreateFolderPath(
                resolved_path,
                "Logging Folder"))
            {
                return;
            }

            if (OIFileDialog.BrowseForFolder(
                this,
                "Select audit logging directory",
                resolved_path,
                out resolved_path))
            {
                // As for the error path, picking the folder the original resolves to keeps the
                // placeholder text instead of storing the literal path.
                if (string.Equals(
                    resolved_path,
                    replacer.Replace(original_path),
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    LoggingPath_TextBox.Text = original_path;
                }
                else
                {
                    LoggingPath_TextBox.Text = resolved_path;
                }
            }
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    #endregion

    #region Remote InitDir Event Handlers

    private void ImportDocumentLimit_Textbox_KeyPress(
        object? sender,
        KeyPressEventArgs e)
    {
        // Only digits reach the import document limit box, using the same filter settings as the
        // thresholds.
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    #endregion

    #region InitialServiceRoute Event Handlers

    private void InitialServiceRoute_CheckBox_CheckedChanged(
        object? sender,
        EventArgs e)
    {
        // The initial service route checkbox is handled only for user changes, not while the form
        // sets values during loading.
        if (!this._isLoading)
        {
            UpdateInitialServiceRouteCheckBox();
        }
    }

    #endregion

    #region Select Cascading Route Button Event Handlers

    private void SelectCascadeOrder_Button_Click(
        object? sender,
        EventArgs e)
    {
        // The cascade order view reports confirmation as a nullable bool, so only an explicit true
        // counts. Cancel or close leaves the form unchanged.
        if (RouteCascadeOrderView.ShowDialog(this._logger, this._appContext, this) == true)
        {
            // The view saves into the application configuration, so the route is looked up there
            // by Uid. Its enabled flag, import limit and cascaded route are copied into the route
            // being edited. When no configured route matches, the edited route keeps its own
            // values.
            var route_configuration = this._appContext.AppConfig.Routes.ItemByUid(
                this._currentRoute.Meta.Uid);

            if (route_configuration is not null)
            {
                this._currentRoute.Enabled = route_configuration.Enabled;
                this._currentRoute.CascadedRouteImportDocLimit = route_configuration.CascadedRouteImportDocLimit;
                this._currentRoute.CascadedRoute = route_configuration.CascadedRoute;
            }

			// The checkbox and cascade controls are refreshed from _currentRoute, so they show
			// what was copied in.
			Enabled_CheckBox.Checked = this._currentRoute.Enabled;
            LoadCascadingSettings();
        }
    }

    #endregion

    #region Modeless Route_Form

    /// <summary>
    /// Modeless dialog
    /// </summary>
    public DialogResult ShowDialog(
        IWin32Window owner,
        bool restricted_mode,
        bool start_routing)
    {
        try
        {
            // The flags are stored before the form is shown, because the setup lambda reads
            // _restrictedMode when the dialog shows it. The second argument, false, is passed to
            // SetupForm unchanged.
            this._restrictedMode = restricted_mode;
            this._startRouting = start_routing;

            // Each showing starts with routing marked as not running.
            this._routingIsRunning = false;

            this._logger.LogInformation("Showing modeless Route_Form");

            return ShowOIDialog(
                owner,
                () => SetupForm(this._restrictedMode, false),
                null);
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
            // A failure while showing is logged and reported to the caller as Cancel.
            return DialogResult.Cancel;
        }
    }

    #endregion

    #region IRouteEditorPresenter Implementation

    /// <summary>
    /// Update form UI with current route name - Called by AbstractRouter
    /// </summary>
    public void SetRouteName(string route_name)
    {
        this._logger.LogInformation("Setting current route = " + route_name);
        // The route name is selected in the combo box, with index 0 passed as the fallback.
        FormUtil.SafeComboBoxTextSelect(RouteName_ComboBox, route_name, 0);
    }

    /// <summary>
    /// Update form UI with latest job status - Called by AbstractRouter
    /// </summary>
    public void SetJobStatus(string status_message)
    {
        JobStatus_TextBox.Text = status_message;
        // Refresh repaints at once instead of waiting for the message loop to handle the change.
        // The other presenter setters below do the same.
        Refresh();
    }

    /// <summary>
    /// Update form UI with next schedule time - Called by AbstractRouter
    /// </summary>
    public void SetScheduleInfo(string info_text, bool show_info)
    {
        ScheduleInformation_Label.Text = info_text;
        // The schedule label is shown or hidden by the flag alone. Its text is updated either way.
        ScheduleInformation_Label.Visible = show_info;
        Refresh();
    }

    /// <summary>
    /// Update documents count on form UI - Called by AbstractRouter
    /// </summary>
    public void UpdateDocumentCount(long new_value)
    {
        // The count is shown as a plain number with no grouping, using the current culture's
        // digits.
        RouteCountValue_Label.Text = new_value.ToString();
        Refresh();
    }

    /// <summary>
    /// Update filename on form UI - Called by AbstractRouter
    /// </summary>
    public void SetFileName(string file_path)
    {
        FileName_TextBox.Text = file_path;
        Refresh();
    }

    /// <summary>
    /// Update match value on form UI - Called by AbstractRouter
    /// </summary>
    public void SetMatchValue(string match_value)
    {
        RuleMatchValue_Label.Text = match_value;
        Refresh();
    }

    public void SetMatchLabel(string match_label)
    {
        // This sets the caption beside the match value, while SetMatchValue sets the value itself.
        RuleMatch_Label.Text = match_label;
        Refresh();
    }

    /// <summary>
    /// Update OcrOutput_TextBox with latest OCR - Called by AbstractRouter
    /// </summary>
    public void SetOcrText(string ocr_text)
    {
        OcrOutput_TextBox.Text = ocr_text;
        Refresh();
    }

    /// <summary>
    /// Update PreviewImage on form UI - Called by AbstractRouter
    /// </summary>
    public void LoadPreviewImage(
        IFilePageReference page_reference)
    {
        try
        {
            // The image currently shown is closed before the next page is loaded, so only one
            // preview image is held at a time.
            CloseViewedImage(PicImage_ImageXView);

            // The loader is asked to resize to a 1000 by 1000 target while keeping the aspect
            // ratio, with antialiasing on. The preview therefore never loads at full resolution.
            var load_options = new Drarivan.ImagXpressSdk.LoadOptions
            {
                Resize = new System.Drawing.Size(1000, 1000),
                MaintainAspectRatio = true,
                LoadResizeAntiAlias = true
            };

            this._logger.LogDebug(
                $"Loading preview image '{page_reference.Path}', page {page_reference.PageNumber}");

            // The page number from the reference is passed through, so multi-page files show the
            // page the engine is working on. A load failure is logged, and the preview stays
            // cleared.
            PicImage_ImageXView.Image = Drarivan.ImagXpressSdk.ImageX.FromFile(
                this._imagXpress,
                page_reference.Path,
                page_reference.PageNumber,
                load_options);
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Clear the PreviewImage on form UI - Called by AbstractRouter
    /// </summary>
    public void ClearPreviewImage()
    {
        try
        {
            this._logger.LogDebug("Closing preview image");

            CloseViewedImage(PicImage_ImageXView);
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Hide the dialog without any data validation
    /// - This is used by the AbstractRouter when stopping
    /// </summary>
    public void CloseDialog()
    {
        // Called from another thread, the method re-runs itself on the UI thread through Invoke.
        // There InvokeRequired is false, so Hide runs only on the UI thread.
        if (this.InvokeRequired)
        {
            Invoke(new MethodInvoker(CloseDialog));
            return;
        }

        this._logger.LogDebug("Closing dialog");

        // Hide only hides the form, so no validation or closing handlers run and the form can be
        // shown again.
        Hide();
    }
    #endregion
    
    #region Grid


    private void SetupScheduleTab()
    {
        // Users cannot add rows or reorder columns, because the row values are placed by column
        // position. Cells go into edit mode as soon as they are entered.
        Schedule_Grid.AllowUserToAddRows = false;
        Schedule_Grid.AllowUserToOrderColumns = false;
        Schedule_Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
        Schedule_Grid.EditMode = DataGridViewEditMode.EditOnEnter;
        // Cell edits are checked by the validating handler. Every call attaches the handler once
        // more.
        Schedule_Grid.CellValidating += this.Schedule_Grid_CellValidating;
        // The columns are cleared first so that a second setup does not add a second set of
        // columns.
        Schedule_Grid.Columns.Clear();
        // Each column index is stored in a field, so other code can address columns by field and
        // not by fixed position. The add order here is also the order of values in
        // DisplayScheduleGrid's Rows.Add.
        this._mondayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._tuesdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._wednesdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._thursdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._fridayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._saturdayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._sundayColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._startTimeColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
        this._finishTimeColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
        this._enabledColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewCheckBoxColumn());
        this._scheduleColumnIndex = Schedule_Grid.Columns.Add(new DataGridViewTextBoxColumn());
        Schedule_Grid.Columns[this._mondayColumnIndex].Name = "Monday";
        Schedule_Grid.Columns[this._mondayColumnIndex].HeaderText = "M";
        Schedule_Grid.Columns[this._tuesdayColumnIndex].Name = "Tuesday";
        Schedule_Grid.Columns[this._tuesdayColumnIndex].HeaderText = "T";
        Schedule_Grid.Columns[this._wednesdayColumnIndex].Name = "Wednesday";
        Schedule_Grid.Columns[this._wednesdayColumnIndex].HeaderText = "W";
        Schedule_Grid.Columns[this._thursdayColumnIndex].Name = "Thursday";
        Schedule_Grid.Columns[this._thursdayColumnIndex].HeaderText = "T";
        Schedule_Grid.Columns[this._fridayColumnIndex].Name = "Friday";
        Schedule_Grid.Columns[this._fridayColumnIndex].HeaderText = "F";
        Schedule_Grid.Columns[this._saturdayColumnIndex].Name = "Saturday";
        Schedule_Grid.Columns[this._saturdayColumnIndex].HeaderText = "S";
        Schedule_Grid.Columns[this._sundayColumnIndex].Name = "Sunday";
        Schedule_Grid.Columns[this._sundayColumnIndex].HeaderText = "S";
        Schedule_Grid.Columns[this._startTimeColumnIndex].Name = "StartTime";
        Schedule_Grid.Columns[this._startTimeColumnIndex].HeaderText = "Start Time";
        Schedule_Grid.Columns[this._finishTimeColumnIndex].Name = "FinishTime";
        Schedule_Grid.Columns[this._finishTimeColumnIndex].HeaderText = "Finish Time";
        Schedule_Grid.Columns[this._enabledColumnIndex].Name = "Enabled";
        Schedule_Grid.Columns[this._enabledColumnIndex].HeaderText = "Enabled";
        // The hidden "Index" column holds each row's position in _schedules, which links grid rows
        // back to schedule objects.
        Schedule_Grid.Columns[this._scheduleColumnIndex].Name = "Index";
        Schedule_Grid.Columns[this._scheduleColumnIndex].Visible = false;
    }

    private void DisplayScheduleGrid(
        RouteScheduleTimeModes schedule_mode)
    {
        // Rows are rebuilt from scratch on each call. A null _schedules list leaves the grid
        // empty.
        Schedule_Grid.Rows.Clear();

        if (this._schedules is not null)
        {
            for (int i = 0; i < this._schedules.Count; i++)
            {
                var schedule = this._schedules[i];

                // Only schedules of the requested mode are shown. The index stored is still i, the
                // position in the full list. For example, if schedules 0 and 2 have this mode and
                // 1 does not, the rows carry indices 0 and 2.
                if (schedule.Mode == schedule_mode)
                {
                    // Each day column is checked when its flag is set in DaysInRange. For example,
                    // Monday combined with Friday checks only the M and F columns. The values must
                    // follow the column order set up in SetupScheduleTab.
                    Schedule_Grid.Rows.Add(
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Monday) ==
                            RouteScheduleDaysInRange.Monday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Tuesday) ==
                            RouteScheduleDaysInRange.Tuesday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Wednesday) ==
                            RouteScheduleDaysInRange.Wednesday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Thursday) ==
                            RouteScheduleDaysInRange.Thursday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Friday) ==
                            RouteScheduleDaysInRange.Friday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Saturday) ==
                            RouteScheduleDaysInRange.Saturday,
                        (schedule.DaysInRange & RouteScheduleDaysInRange.Sunday) ==
                            RouteScheduleDaysInRange.Sunday,
                        schedule.StartTime,
                        schedule.FinishTime,
                        schedule.Enabled,
                        i);
                }
            }
        }

        // The schedule tab controls are updated after every rebuild, including when the grid ends
        // up empty.
        EnableScheduleTabControls();
    }

    #endregion
}
