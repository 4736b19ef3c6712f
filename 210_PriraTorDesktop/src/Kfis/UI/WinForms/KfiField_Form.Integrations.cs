/*
 * Fills the field settings form's automation, exception, integration and previous-field tabs from
 * CurrentField and writes the integration choices back to it. LoadEDRMSSettings creates the
 * authentication presenter and the alternative-integration list, then hands the chosen id to
 * LoadIntegrationSettings. LoadIntegrationSettings resets both property grids and loads either the
 * alternative integration (connection and browse settings) or the primary one (browse settings
 * only). The loaded integration, browse provider and connection setting lists are kept in fields
 * that the Save methods later read. Load methods log exceptions and carry on, while Save methods
 * log and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer.Entities;
using PriraTor.Core.AuthorityServer.Model;
using PriraTor.Core.Common;
using PriraTor.Core.Data.Enums;
using PriraTor.Core.Data.TextProcessing;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Configuration;
using PriraTor.Core.Kfis.Configuration.Models;
using PriraTor.Core.Kfis.Configuration.Models.Search;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Windows.Modules;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Shared.Kfis;
using PriraTor.Desktop.Shared.Kfis.Log;
using PriraTor.Desktop.Shared.Kfis.UI;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Service.Contracts;
using PriraTor.Kfis.Log;
using PriraTor.Kfis.UI.WinForms;
using PriraTor.Kfis.UI.WinForms.Extensions;
using PriraTor.Primitives;
using PriraTor.Primitives.Strings;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers;
using PriraTor.Settings.Serialisers.Mapping;
using PriraTor.Windows.WinForms;
using Microsoft.Extensions.Logging;

using PriraTor.Core.Kfis.Configuration.Enums;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form : FenveTia
    {
        /// <summary>
        /// Copies CurrentField's automation, spell-check, action and display options into the
        /// controls, then refreshes which controls are enabled.
        /// </summary>
        private void LoadAutomationSettings()
        {
            try
            {
                HideField_CheckBox.Checked = CurrentField.HideFieldFromOperator;
                ActivateAddZonePen_CheckBox.Checked = CurrentField.ActivateAddZonePen;
                AutoCompleteDate_CheckBox.Checked = CurrentField.AutoCompleteDate;
                // A null template path shows as an empty label rather than leaving the previous
                // text.
                TemplateName_Label.Text = _kfi.GetTemplatePath(_appContext) ?? string.Empty;
                AutoMoveToNextField_CheckBox.Checked = CurrentField.AutoMoveToNextField;
               
                // The mapper turns the stored enum into the display string the combo box lists, so
                // the selection is made by matching text.
                AutoSubmitWhen_ComboBox.Text = _autoSubmitWhenMapper[CurrentField.AutoSubmitDocumentWhen]; // enum mapping
                AutoBrowseIntegration_ComboBox.SelectedValue = CurrentField.AutoBrowseIntegration;
                ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Checked = CurrentField.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange;
                AllowFieldValidationOverride_CheckBox.Checked = CurrentField.AllowFieldValidationOverride;
                FieldAppearsOnBatchHeader_CheckBox.Checked = CurrentField.ProcessZoneOnBatchHeaderPageOnly;

                FormUtil.FillComboBox(SpellCheckDictionary_ComboBox, OcrLanguageNames.OCR_DICTIONARY_NAMES, true, false);
                FormUtil.SafeComboBoxTextSelect(SpellCheckDictionary_ComboBox, CurrentField.DictionaryName, 0);
                IgnoreErrors_TextBox.Text = CurrentField.ErrorSubstitutionText ?? string.Empty;
                IgnoreIfPageIsMissing_CheckBox.Checked = CurrentField.IgnoreFieldIfPageIsMissing;
                HideField_CheckBox.Checked = CurrentField.HideFieldFromOperator;

                // Process and Skip actions share one grid and Hide actions get another. The query
                // is lazy, so each SetRows or Any call re-filters ProcessActions.
                var process_or_skip_actions =
                    CurrentField.ProcessActions.Where(action => action.ActionType == FieldActionTypes.Process ||
                                                                action.ActionType == FieldActionTypes.Skip);

                // The field's 1-based number is passed, so the first field (Index 0) is passed as
                // 1.
                ProcessOrSkipActions_GridView.SetRows(_kfi, process_or_skip_actions, CurrentField.Index + 1);
                // Index 1 is chosen when at least one Process action exists, otherwise index 0.
                // For example, a field with only Skip actions shows index 0.
                FieldProcessAction_ComboBox.SelectedIndex = process_or_skip_actions.Any(item => item.ActionType == FieldActionTypes.Process) ? 1 : 0;

                var hide_actions =
                    CurrentField.ProcessActions.Where(action => action.ActionType == FieldActionTypes.Hide);

                HideAndSkipActions_GridView.SetRows(_kfi, hide_actions, CurrentField.Index + 1);

                EnableConditionalProcessing_CheckBox.Checked = CurrentField.EnableConditionalProcessing;

                DisplayAllowWrapping_CheckBox.Checked = CurrentField.DisplayAllowWrapping;
                DisplayTextRowCount_TextBox.Text = CurrentField.DisplayTextRowCount.ToString();
                DisplayIndentCount_TextBox.Text = CurrentField.DisplayIndentCount.ToString();
                DisplayLength_TextBox.Text = CurrentField.DisplayLength.ToString();

                // These run after every control is filled, so any control state they depend on is
                // already loaded.
                EnableDisableOdbcAutomationOptions();
                EnableDisableActionTabControls();
                EnableDisableAdvancedRecognitionOptions();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so any control after the failing line
                // keeps its previous value.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Loads the send-to-exceptions options and rebuilds the output-files list before setting
        /// its selection.
        /// </summary>
        private void LoadExceptionSettings()
        {
            try
            {
                SendToExceptions_CheckBox.Checked = CurrentField.SendToExceptions;
                ExceptionFolder_TextBox.Text = CurrentField.ExceptionFolder!;
                ExceptionOutputFiles_ComboBox.Items.Clear();
                ExceptionOutputFiles_ComboBox.Items.AddRange(new string[] { NEGATE_NONE, "Default Index File", "Default Index and Zone Exception Files" });
                // The stored enum is used directly as the list position, so the three items above
                // must stay in the enum's numeric order.
                ExceptionOutputFiles_ComboBox.SelectedIndex = (int)CurrentField.ExceptionOutputFiles;

                EnableDisableExceptionOptions();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The browse category exists only after LoadIntegrationBrowseSettings has added it, so the
        /// check avoids indexing a missing category.
        /// </summary>
        private void EnablePluginBrowseSettings(bool enable_browse_settings)
        {
            if (Plugin_PropertyGrid.Contains(BROWSE_CATEGORY_ID))
            {
                Plugin_PropertyGrid[BROWSE_CATEGORY_ID].Enabled = enable_browse_settings;
            }
        }

        /// <summary>
        /// Returns false when no integration added the browse checkbox, so a field with no
        /// integration never reports browsing via the plugin.
        /// </summary>
        private bool GetBrowseViaPlugin()
        {
            return Plugin_PropertyGrid.Contains(ENABLE_BROWSE) && Plugin_PropertyGrid[ENABLE_BROWSE].Checked;
        }

        /// <summary>
        /// Removes the plugin tab page, the one LoadIntegrationBrowseSettings inserts, and does
        /// nothing if it is already gone.
        /// </summary>
        private void RemoveEDRMSTab()
        {
            // Hide the Plugin_TabPage
           if (Main_TabControl.TabPages.Contains(Plugin_TabPage))
            {
                Main_TabControl.TabPages.Remove(Plugin_TabPage);
            }
        }

        /// <summary>
        /// Builds the alternative-integration combo box and then loads the settings for the
        /// integration it selects.
        /// </summary>
        private void LoadEDRMSSettings()
        {
            try
            {
                // The presenter must exist before LoadIntegrationSettings runs, because that
                // method calls Clear on it at once.
                _authenticationPresenter = new IntegrationAuthenticationDialogPresenter(_appContext.ConnectorServices, _kfi.Meta.Uid, _logger);

                string integration_id = CurrentField.AlternativeEdrms ?? string.Empty;

                // A stored "(none)", in any letter case, counts as no alternative, which makes
                // LoadIntegrationSettings fall back to the primary integration.
                if (string.Equals(integration_id, "(none)", StringComparison.CurrentCultureIgnoreCase))
                {
                    integration_id = string.Empty;
                }

                var none_item = new ValueBackedComboBoxItem<string>("(none)", string.Empty);
                var integrations = _appContext.Integrations.GetIntegrationsComboBoxItems(IntegrationFilters.KfiBrowse, integration_id, true, none_item);

                AlternativeEDRMS_ComboBox.DisplayMember = "Name";
                AlternativeEDRMS_ComboBox.ValueMember = "Value";
                AlternativeEDRMS_ComboBox.DataSource = integrations;
                // Matches the stored id case-insensitively and falls back to the none item when no
                // listed integration has that id.
                AlternativeEDRMS_ComboBox.SelectedItem = integrations.FirstOrDefault(item => string.Equals(item.Value, integration_id, StringComparison.CurrentCultureIgnoreCase))
                                                         ?? none_item;

                LoadIntegrationSettings(integration_id);
            }
            catch (Exception ex)
            {
               _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Resets the connection grid, plugin grid, presenter and loaded integration. It then loads
        /// the alternative integration if an id is given, otherwise the primary one. The plugin tab
        /// is removed when neither can be loaded.
        /// </summary>
        private void LoadIntegrationSettings(string integration_id)
        {
            try
            {
                ConnectionSettings_GroupBox.Text = "(None)";
                ConnectionSettings_PropertyGrid.Clear();

                // Clearing the presenter first means a switch of integration never keeps the
                // authentication state of the one shown before.
                _authenticationPresenter.Clear();

                Plugin_TabPage.Text = "Plugin";
                Plugin_GroupBox.Text = string.Empty;
                Plugin_PropertyGrid.Clear();

                _currentIntegration = null;
                _browseProvider = null;

                if (string.IsNullOrEmpty(integration_id))
                {
                    // Using the integrations default settings

                    integration_id = _primaryIntegration;

                    // The primary integration is skipped when it is empty or "(None)", leaving
                    // _currentIntegration null so the plugin tab is removed below.
                    if (string.IsNullOrEmpty(integration_id) == false && string.Equals(integration_id, "(None)", StringComparison.CurrentCultureIgnoreCase) == false)
                    {
                        _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, CreateIntegrationContext(), IntegrationFilters.KfiBrowse);

                        if (_currentIntegration != null)
                        {
                            _logger.LogDebug("Loading integration browse settings");

                            // The primary integration contributes only browse settings, so the
                            // connection group keeps the "(None)" caption set above.
                            LoadIntegrationBrowseSettings(CurrentField.BrowseViaPlugin, CurrentField.ConnectorBrowseActionId);
                        }
                        else
                        {
                            _logger.LogWarning("Load integration '" + integration_id + "' failed");
                        }
                    }
                }
                else
                {
                    // Using the associated alternative integration

                    _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, CreateIntegrationContext(), IntegrationFilters.KfiBrowse);

                    if (_currentIntegration != null)
                    {
                        _logger.LogDebug("Loading alternative integration connection settings");

                        // Connection settings load before browse settings so the connection grid
                        // and presenter are ready for the same integration.
                        LoadAlternativeIntegrationConnectionSettings();

                        _logger.LogDebug("Loading alternative integration browse settings");

                        LoadIntegrationBrowseSettings(CurrentField.BrowseViaPlugin, CurrentField.ConnectorBrowseActionId);
                    }
                    else
                    {
                        _logger.LogWarning("Load alternative integration '" + integration_id + "' failed");
                    }
                }

                // If there is currently no integration available then remove the associated tab
                if (_currentIntegration == null)
                {
                    RemoveEDRMSTab();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Builds the connection-profile lookup and the dynamic profile-name text property for the
        /// loaded integration, then loads the matching connection settings.
        /// </summary>
        private void LoadAlternativeIntegrationConnectionSettings()
        {
            try
            {
                ConnectionSettings_GroupBox.Text = "(None)";
                _alternativeConnectionSettings = null;

                if (_currentIntegration != null)
                {
                    ConnectionSettings_GroupBox.Text = _currentIntegration.Name;

                    var profiles_and_selection = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_currentIntegration.Id, CurrentField.AlternativeIntegrationConnectionProfileReference);

                    // Keyed case-insensitively by Uid so SaveIntegrationConnectionSettings can
                    // find the selected profile from the grid value. Two Uids that differ only in
                    // case make ToDictionary throw, and the catch below logs it.
                    _connectionProfileItems = profiles_and_selection.Profiles.ToDictionary(p => p.Uid, p => p, StringComparer.InvariantCultureIgnoreCase);

                    // The stored reference's name is shown only for a dynamic selection. For any
                    // other selection the text property starts empty.
                    string dynamic_index_key = profiles_and_selection.Selection.IsDynamic ? CurrentField.AlternativeIntegrationConnectionProfileReference.Name : string.Empty;

                    ConnectionSettings_PropertyGrid.AddCategory(CONNECTION_CATEGORY_ID, $"{_currentIntegration.Name} connection details", "");

                    ConnectionSettings_PropertyGrid.Properties.AddLookupProperty(CONNECTION_PROFILE_PROPERTY_ID,
                        CONNECTION_CATEGORY_ID,
                        "Use connection settings from a global connection profile",
                        profiles_and_selection.Profiles, "DisplayName", "Uid",
                        profiles_and_selection.Selection.Uid,
                        ConnectionProfileItem.None.Uid,
                        true,
                        CONNECTION_PROFILE_PROPERTY_ID,
                        true, true);

                    ConnectionSettings_PropertyGrid.Properties.AddTextProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID,
                      CONNECTION_CATEGORY_ID,
                      "Dynamically resolve the connection profile by name during processing",
                      dynamic_index_key, string.Empty,
                      TextBoxValidations.None,
                      "Dynamic Profile Name",
                      profiles_and_selection.Selection.IsDynamic,
                      true);

                    // Runs inside this method's try, so an exception from loading the properties
                    // is logged here.
                    LoadAlternativeIntegrationConnectionProperties(profiles_and_selection.Selection);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Picks which settings the connection grid shows for the given profile choice. Inline
        /// settings stay editable only when no profile is chosen. Dynamic, resolved and unresolved
        /// profiles all show disabled settings.
        /// </summary>
        private void LoadAlternativeIntegrationConnectionProperties(ConnectionProfileItem connection_profile_item)
        {
            // The dynamic profile-name property is visible only while a dynamic profile is
            // selected.
            ConnectionSettings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible = connection_profile_item.IsDynamic;

            var integration_context = CreateIntegrationContext();

            var container = new ConnectionSettingsContainerBuilder().ForKfiField(CurrentField);

            // The field's own inline settings are always loaded, because
            // SaveIntegrationConnectionSettings writes back into this list.
            _alternativeConnectionSettings = _currentIntegration.LoadConnectionSettings(integration_context, container, true);

            if (connection_profile_item.IsNone)
            {
                // Current connection settings = Inline settings
                _currentConnectionSettings = _alternativeConnectionSettings;
            }
            else if (connection_profile_item.IsDynamic)
            {
                // For a dynamic profile the real profile is only known during processing, so the
                // inline settings are shown but locked.
                _alternativeConnectionSettings?.ToList().ForEach(setting =>
                {
                    setting.Enabled = false;
                });

                _currentConnectionSettings = _alternativeConnectionSettings;
            }
            else
            {
                // Find the referenced connection profile and resolve any nested alias connection profiles
                var con_prof = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles).FindAndResolveAlias(connection_profile_item.Uid);

                if (con_prof != null)
                {
                    var con_prof_container = new ConnectionSettingsContainerBuilder().ForConnectionProfile(con_prof);

                    // The resolved profile's settings are loaded into a separate list, so the
                    // inline list stays untouched.
                    _connectionProfileSettings = _currentIntegration.LoadConnectionSettings(integration_context, con_prof_container, true);

                    _connectionProfileSettings?.ToList().ForEach(setting =>
                    {
                        setting.Enabled = false;
                    });
                        
                    _currentConnectionSettings = _connectionProfileSettings;
                }
                else
                {
                    // An unresolved profile falls back to showing the inline settings, locked like
                    // the dynamic case.
                    _alternativeConnectionSettings?.ToList().ForEach(setting =>
                    {
                        setting.Enabled = false;
                    });

                    _currentConnectionSettings = _alternativeConnectionSettings;
                }
            }

            // Only the list chosen above reaches the grid, and each setting is added under the
            // connection prefix and category.
            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(ConnectionSettings_PropertyGrid,
                _currentConnectionSettings,
                _logger,
                CONNECTION_SETTING_PREFIX,
                CONNECTION_CATEGORY_ID);

            // Runs last because its check compares _currentConnectionSettings, which was just
            // assigned.
            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Rebuilds the OAuth token button. The button appears only when the grid holds the inline
        /// settings, that is for no profile, a dynamic profile or an unresolved profile.
        /// </summary>
        private void RefreshAuthenticationOptions()
        {
            // Deleting first keeps a second call from adding a duplicate button.
            ConnectionSettings_PropertyGrid.Properties.DeleteProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID);

            // This is a reference comparison. A resolved profile puts _connectionProfileSettings
            // in the grid, so this test fails and the presenter is cleared.
            if (_currentIntegration != null && _currentConnectionSettings == _alternativeConnectionSettings)
            {
                // Load runs before the button is added, so IsSupported is read from the newly
                // loaded presenter.
                _authenticationPresenter.Load(_currentIntegration, CreateIntegrationContext(), _alternativeConnectionSettings);

                ConnectionSettings_PropertyGrid.Properties.AddButtonProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID,
                   CONNECTION_CATEGORY_ID,
                   string.Empty, // description
                   "Manage", // button text
                   "OAuth Token", // display name
                   _authenticationPresenter.IsSupported,
                   true);
            }
            else
            {
                _authenticationPresenter.Clear();
            }
        }

        /// <summary>
        /// Adds the enable-browse checkbox, the action-type lookup and the provider's settings to
        /// the plugin grid, then inserts the plugin tab. The grid is not cleared here, so
        /// LoadIntegrationSettings clears it before calling this.
        /// </summary>
        private void LoadIntegrationBrowseSettings(bool enable_browse, string connector_action_id)
        {
            try
            {
                // The tab that was current on entry is remembered and selected again after the
                // plugin tab is inserted.
                var current_index = _currentTab;

                _browseSettings = null;
                _browseProvider = null;

                if (_currentIntegration != null)
                {
                    Plugin_GroupBox.Text = _currentIntegration.Name;
                    Plugin_TabPage.Text = _currentIntegration.Name;

                    // connector_action_id is passed by ref, and the value left afterward is what
                    // the action-type list and lookup below use.
                    _browseProvider = IntegrationManager.GetActionProviderByName(_currentIntegration.KfiBrowseProviders, ref connector_action_id, _logger);
                    var provider_action_types_combo_box_item_source = _currentIntegration.KfiBrowseProviders.GetActionTypesComboBoxItems(connector_action_id);

                    Plugin_PropertyGrid.AddCheckBoxProperty(propertyId: ENABLE_BROWSE,
                        categoryId: string.Empty,
                        description: $"Enable {_currentIntegration.Name} browse button when processing this field.",
                        value: enable_browse,
                        readOnly: false,
                        trueValue: "Yes",
                        falseValue: "No",
                        displayName: $"Enable {_currentIntegration.Name} Browse Button");

                    // The lookup is enabled only when more than one action type exists. With a
                    // single type the user cannot change it.
                    Plugin_PropertyGrid.Properties.AddLookupProperty(BROWSE_ACTION_TYPE, // id
                          string.Empty, // category
                          $"Select the browse action to perform",
                          provider_action_types_combo_box_item_source, "Name", "Value",
                          connector_action_id,
                          string.Empty, // no default value
                          true, // lookup strings
                          "Action Type", // display name
                          enabled: provider_action_types_combo_box_item_source.Count > 1,
                          true);

                    Plugin_PropertyGrid.AddCategory(BROWSE_CATEGORY_ID, $"{_currentIntegration.Name} browse button options", "");

                    // Without a provider, the browse category is added but receives no settings.
                    if (_browseProvider != null)
                    {
                        var browse_container = new ActionSettingsContainerBuilder().ForKfiBrowse(CurrentField);

                        _browseSettings = _browseProvider.LoadSettings(CreateIntegrationContext(),
                            browse_container, null, true);

                        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX, BROWSE_CATEGORY_ID);
                    }

                    // The browse category's enabled state follows the stored enable-browse flag.
                    EnablePluginBrowseSettings(enable_browse);

                    // Places the plugin tab right after the alternative-integration tab. If that
                    // tab is not in the control, IndexOf gives -1 and the index becomes 0.
                    int index = Main_TabControl.TabPages.IndexOf(AlternativeEDRMS_TabPage) + 1;

                    InsertOrRemoveTabPage(Plugin_TabPage, true, index);
                }

                SelectTab(current_index);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Writes the chosen alternative integration, its connection profile reference and its
        /// inline connection settings to CurrentField. Returns false only if an exception is
        /// caught.
        /// </summary>
        private bool SaveIntegrationConnectionSettings()
        {
            try
            {
                string integration_name = AlternativeEDRMS_ComboBox.Text;
                // The combo box text is mapped back to an id, so an unknown name gives an empty id
                // and clears the setting.
                string id = _appContext.Integrations.NameToId(integration_name);

                if (string.IsNullOrEmpty(id) || string.Equals(integration_name,"(None)", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Clearing the id makes LoadIntegrationSettings use the primary integration
                    // the next time the form loads.
                    CurrentField.AlternativeEdrms = string.Empty;
                }
                else if (_currentIntegration != null)
                {
                    CurrentField.AlternativeEdrms = id;

                    // Connection profile
                    string connection_profile_uid = ConnectionSettings_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
                    string connection_profile_index_key = ConnectionSettings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;
                    // The Uid comes from the lookup filled in
                    // LoadAlternativeIntegrationConnectionSettings. If it is not in the
                    // dictionary, the lookup throws and the method returns false.
                    var connection_profile = _connectionProfileItems[connection_profile_uid];

                    CurrentField.AlternativeIntegrationConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(connection_profile, connection_profile_index_key);

                    var container = new ConnectionSettingsContainerBuilder().ForKfiField(CurrentField);

                    // Grid values are copied into the inline list before it is saved to the
                    // field's container.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);
                    _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), container, _alternativeConnectionSettings);
                }

                // Also returns true when an id was found but no integration is loaded, in which
                // case nothing is written.
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Saves the browse provider's settings, the enable flag and the action id. Without a
        /// loaded provider, only the enable flag is cleared.
        /// </summary>
        private bool SaveIntegrationBrowseSettings()
        {
            try
            {
                if (_currentIntegration != null && _browseProvider != null)
                {
                    var browse_container = new ActionSettingsContainerBuilder().ForKfiBrowse(CurrentField);

                    // Grid values must be copied into _browseSettings before the provider saves
                    // them.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX);
                    _browseProvider.SaveSettings(CreateIntegrationContext(), browse_container, _browseSettings, null);
                    CurrentField.BrowseViaPlugin = GetBrowseViaPlugin();
                    CurrentField.ConnectorBrowseActionId = Plugin_PropertyGrid[BROWSE_ACTION_TYPE].Value;
                }
                else
                {
                    // ConnectorBrowseActionId is left as it was in this branch.
                    CurrentField.BrowseViaPlugin = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the list with exactly two fixed items, with NEGATE_NONE first at index 0.
        /// </summary>
        private void FillUseOutputFieldFormFilterComboBox()
        {
            UseOutputFieldFormFilter_ComboBox.Items.Clear();

            UseOutputFieldFormFilter_ComboBox.Items.Add(NEGATE_NONE);
            UseOutputFieldFormFilter_ComboBox.Items.Add("99 99999999");
        }

        private void FillIncrementFromFieldComboBox()
        {
            // The NONE_ARRAY entries come first and the previous field names are appended after
            // them.
            FormUtil.FillComboBox(IncrementFromField_ComboBox, NONE_ARRAY, true, false);
            FormUtil.FillComboBox(IncrementFromField_ComboBox, _previousNumberedFieldNames, false, false);
            // The stored number is used directly as a list position, so its meaning depends on the
            // NONE_ARRAY entries that come before the field names.
            IncrementFromField_ComboBox.SelectedIndex = CurrentField.FieldToAddToReusePreviousValue;
        }

        /// <summary>
        /// Binds "(none)" as value 0 and each earlier field as its 1-based number. The selection
        /// then goes by value, not by list position.
        /// </summary>
        private void FillPositionRelativeToZoneComboBox()
        {
            // Initialize the binding source
            var dataSource = new List<ValueBackedComboBoxItem<int>> { new ValueBackedComboBoxItem<int>("(none)", 0) };

            // Add previous field value options
            int i = 1;

            foreach (string field_name in _previousNumberedFieldNames)
            {
                // Numbering starts at 1. For example, on the third field (Index 2), the two
                // earlier fields get values 1 and 2.
                dataSource.Add(new ValueBackedComboBoxItem<int>(field_name, i++));
            }

            // Add this incase actual field number exceeds the max limit, and it is also unable to save, thus not cause
            // any unintended updates and preserve original settings
            if (CurrentField.PositionRelativeToZone > CurrentField.Index)
            {
                _logger.LogWarning($"Field '{CurrentField.Index + 1}. {CurrentField.Name}' references field {CurrentField.PositionRelativeToZone} which does not exist");
                dataSource.Add(new ValueBackedComboBoxItem<int>($"{CurrentField.PositionRelativeToZone}. ** Invalid Field Selection **", CurrentField.PositionRelativeToZone));
            }

            PositionRelativeToZone_ComboBox.DisplayMember = "Name";
            PositionRelativeToZone_ComboBox.ValueMember = "Value";
            PositionRelativeToZone_ComboBox.DataSource = dataSource;
            PositionRelativeToZone_ComboBox.SelectedValue = CurrentField.PositionRelativeToZone;
        }

        /// <summary>
        /// Fills the previous-value picker with special-value entries, then the earlier fields by
        /// number, then selects the stored value. Afterwards it fills the image-filename list.
        /// </summary>
        private void FillPreviousZoneComboBoxes()
        {
            // Initialize the binding source
            var dataSource = new List<ValueBackedComboBoxItem<int>>
        {
           
            new ValueBackedComboBoxItem<int>("(Pages In Batch)", (int)SpecialHardEncodedValueFieldIndexes.PagesInBatch),
            new ValueBackedComboBoxItem<int>("(Incrementing Document Identifier For Day)", (int)SpecialHardEncodedValueFieldIndexes.IncrementingDocumentIdentifierForDay),
            new ValueBackedComboBoxItem<int>("(Pages In Document)", (int)SpecialHardEncodedValueFieldIndexes.PagesInDocument),
            new ValueBackedComboBoxItem<int>("(Base Filename + Next Number)", (int)SpecialHardEncodedValueFieldIndexes.BaseFilenameAndNextNumber),
            new ValueBackedComboBoxItem<int>("(Next Number)", (int)SpecialHardEncodedValueFieldIndexes.NextNumber),
            new ValueBackedComboBoxItem<int>("(Base Filename)", (int)SpecialHardEncodedValueFieldIndexes.BaseFilename),
            new ValueBackedComboBoxItem<int>("(Prompted Index Filename)", (int)SpecialHardEncodedValueFieldIndexes.PromptedIndexFilename),
            new ValueBackedComboBoxItem<int>("(Operator Email Address)", (int)SpecialHardEncodedValueFieldIndexes.UserEmailAddress),
            new ValueBackedComboBoxItem<int>("(Previous Profiled Record ID)", (int)SpecialHardEncodedValueFieldIndexes.PreviousRecordId),
            new ValueBackedComboBoxItem<int>("(Unique Doc ID)", (int)SpecialHardEncodedValueFieldIndexes.UniqueDocumentID),
            new ValueBackedComboBoxItem<int>("(Batch Doc ID)", (int)SpecialHardEncodedValueFieldIndexes.BatchDocID),
           new ValueBackedComboBoxItem<int>("{Batch Prefix + Suffix)", (int)SpecialHardEncodedValueFieldIndexes.BatchPrefixAndSuffix),
            new ValueBackedComboBoxItem<int>("{Batch Suffix Only)", (int)SpecialHardEncodedValueFieldIndexes.BatchSuffixOnly),
            new ValueBackedComboBoxItem<int>("(Batch Prefix Only)", (int)SpecialHardEncodedValueFieldIndexes.BatchPrefixOnly),
            new ValueBackedComboBoxItem<int>("(Job Name)", (int)SpecialHardEncodedValueFieldIndexes.JobName),
            new ValueBackedComboBoxItem<int>("(Operator Name)", (int)SpecialHardEncodedValueFieldIndexes.UserName),
            new ValueBackedComboBoxItem<int>("(Computer Name)", (int)SpecialHardEncodedValueFieldIndexes.ComputerName),
            new ValueBackedComboBoxItem<int>("(Use Window Title)", (int)SpecialHardEncodedValueFieldIndexes.WindowTitle),
            new ValueBackedComboBoxItem<int>("(Use filepath)", (int)SpecialHardEncodedValueFieldIndexes.FilePath),
            new ValueBackedComboBoxItem<int>("(Use relative filepath)", (int)SpecialHardEncodedValueFieldIndexes.RelativeFilePath),
            new ValueBackedComboBoxItem<int>("(Use filename - ext)", (int)SpecialHardEncodedValueFieldIndexes.Filename),
            new ValueBackedComboBoxItem<int>("(none)", (int)SpecialHardEncodedValueFieldIndexes.None)
        };

            // Add previous field value options
            int i = 1;

            // Earlier fields are numbered from 1, after the special entries, the same way as in
            // FillPositionRelativeToZoneComboBox.
            foreach (string field_name in _previousNumberedFieldNames)
            {
                dataSource.Add(new ValueBackedComboBoxItem<int>(field_name, i++));
            }

            // The deprecated none value is rewritten on CurrentField before the checks below, so
            // it selects the listed "(none)" item.
            if (CurrentField.PreviousValueField == (int)SpecialHardEncodedValueFieldIndexes.DeprecatedNone)
            {
                CurrentField.PreviousValueField = (int)SpecialHardEncodedValueFieldIndexes.None;
            }

            // Add this incase actual field number exceeds the max limit, and it is also unable to save, thus not cause
            // any unintended updates and preserve original settings
            if (CurrentField.PreviousValueField > CurrentField.Index)
            {
                // Same placeholder as for the zone position: an out-of-range reference stays
                // visible and selected instead of being lost.
                _logger.LogWarning($"Field '{CurrentField.Index + 1}. {CurrentField.Name}' references field {CurrentField.PreviousValueField} which does not exist");
                dataSource.Add(new ValueBackedComboBoxItem<int>($"{CurrentField.PreviousValueField}. ** Invalid Field Selection **", CurrentField.PreviousValueField));
            }

            // A new BindingContext gives this combo box its own currency manager, separate from
            // the form's.
            PreviousFieldToCopy_ComboBox.BindingContext = new BindingContext();
            PreviousFieldToCopy_ComboBox.DisplayMember = "Name";
            PreviousFieldToCopy_ComboBox.ValueMember = "Value";
            PreviousFieldToCopy_ComboBox.DataSource = dataSource;
            PreviousFieldToCopy_ComboBox.SelectedValue = CurrentField.PreviousValueField;

            FillFieldImageFileNameComboBox();
            // The stored image filename is used as a list position in the freshly filled combo
            // box.
            FieldImageFileName_ComboBox.SelectedIndex = CurrentField.ImageFilename;
        }
    }
}
