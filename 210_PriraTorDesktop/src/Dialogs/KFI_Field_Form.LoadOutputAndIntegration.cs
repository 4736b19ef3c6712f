/*
 * Copies the stored settings of CurrentField into the dialog's controls, with one loader for each
 * tab: image enhancement, processing, output, automation, exceptions and EDRMS integration. Each
 * loader reads values from CurrentField and writes them to text boxes, check boxes, combo boxes
 * and grids. It then calls enable/disable or layout helpers so that dependent controls match what
 * was loaded. Every loader catches and logs any exception, so a failure leaves that tab partly
 * filled without stopping the dialog. The integration path runs from LoadEDRMSSettings to
 * LoadIntegrationSettings, which resolves _currentIntegration and removes the Plugin tab when none
 * resolves.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        /// <summary>
        /// Fills the enhancement tab from CurrentField. Null strings become empty text, and numbers
        /// are written with ToString, which formats using the current culture.
        /// </summary>
        private void LoadEnhancementSettings()
        {
            try
            {
                IcrMinCharacterHeight_TextBox.Text = CurrentField.IcrMinimumCharacterHeight.ToString();
                IcrMaxCharacterHeight_TextBox.Text = CurrentField.IcrMaximumCharacterHeight.ToString();

                Thicken_CheckBox.Checked = CurrentField.EnableZoneEnhancementThicker;
                ThickenValues_TextBox.Text = CurrentField.EnhancementThickerCustomValues ?? string.Empty;
                Thin_CheckBox.Checked = CurrentField.EnableZoneEnhancementThinner;
                ThinValues_TextBox.Text = CurrentField.EnhancementThinnerCustomValues ?? string.Empty;
                DynamicallyThickenThin_CheckBox.Checked = CurrentField.UseDynamicEnhancement;

                Despeckle_CheckBox.Checked = CurrentField.EnableZoneDespeckle;
                Despeckle_TextBox.Text = CurrentField.ZoneDespecklePixels.ToString();

                Deskew_CheckBox.Checked = CurrentField.EnableZoneDeskew;

                Smooth_CheckBox.Checked = CurrentField.EnableZoneSmoothing;

                ShearAngle_TextBox.Text = CurrentField.ZoneShearAngle.ToString();

                DotMatrix_CheckBox.Checked = CurrentField.EnableDotMatrix;

                // The negate option is selected by its display text from NegateZoneToString, not
                // by index, so the combo's item order does not have to follow the NegateZone
                // values.
                FormUtil.SafeComboBoxTextSelect(NegateZoneImage_ComboBox, NegateZoneToString(CurrentField.NegateZone));

                ResizeHorizontally_TextBox.Text = CurrentField.ResizeZoneHorizontally.ToString();
                ResizeVertically_TextBox.Text = CurrentField.ResizeZoneVertically.ToString();

                PerformBoxLineRemoval_CheckBox.Checked = CurrentField.EnableZoneRemoveLines;
                RemoveHLinesMinLength_TextBox.Text = CurrentField.RemoveHLinesMinLength.ToString();
                RemoveVLinesMinLength_TextBox.Text = CurrentField.RemoveVLinesMinLength.ToString();
                RemoveLinesMaxThickness_TextBox.Text = CurrentField.ZoneRemoveLineLteWidthPixels.ToString();
                RemoveLinesMaxGap_TextBox.Text = CurrentField.ZoneRemoveLineMaxPixelGapWidth.ToString();
                RemoveLinesCharacterRepairSize_TextBox.Text = CurrentField.RemoveLinesCharacterRepairSize.ToString();
                RemoveLinesMinimumAspectRatio_TextBox.Text = CurrentField.RemoveLinesMinimumAspectRatio.ToString();

                PerformCombRemoval_CheckBox.Checked = CurrentField.EnableZoneRemoveCombs;
                Spacing_TextBox.Text = CurrentField.CombRemovalSpacing.ToString();
                Thickness_TextBox.Text = CurrentField.CombRemovalThickness.ToString();
                Height_TextBox.Text = CurrentField.CombRemovalHeight.ToString();

                // RotateZoneBy maps 1 to +90, 2 to 180 and 3 to -90. Any other value, such as 0 or
                // 7, selects the zero-rotation button.
                switch(CurrentField.RotateZoneBy)
                {
                    case 1:
                        RotatePlus90_RadioButton.Checked = true;break;
                    case 2:
                        Rotate180_RadioButton.Checked = true; break;
                    case 3:
                        RotateMinus90_RadioButton.Checked = true; break;
                    default:
                        RotateZero_RadioButton.Checked = true; break;
                }

                BinariseImage_CheckBox.Checked = CurrentField.BinariseImage;
                StartRed_TextBox.Text = CurrentField.ColourRedStart.ToString();
                EndRed_TextBox.Text = CurrentField.ColourRedEnd.ToString();
                ToRed_TextBox.Text = CurrentField.ColourRedReplace.ToString();
                StartGreen_TextBox.Text = CurrentField.ColourGreenStart.ToString();
                EndGreen_TextBox.Text = CurrentField.ColourGreenEnd.ToString();
                ToGreen_TextBox.Text = CurrentField.ColourGreenReplace.ToString();
                StartBlue_TextBox.Text = CurrentField.ColourBlueStart.ToString();
                EndBlue_TextBox.Text = CurrentField.ColourBlueEnd.ToString();
                ToBlue_TextBox.Text = CurrentField.ColourBlueReplace.ToString();
                // Only ColourDropoutTypes.Exclusive checks this box; every other dropout type
                // leaves it unchecked.
                DropoutExclusiveColourRange_CheckBox.Checked = (CurrentField.ColourDropoutType == ColourDropoutTypes.Exclusive);

                // The stored enhancement order is turned into a list and handed to
                // OrderEnhancementControls, which arranges the enhancement controls in that
                // sequence.
                var order = CurrentField.GetEnhancementOrder().ToList();
                OrderEnhancementControls(order);

                // These helpers run after every value and the control order are set, so they see
                // the loaded check states. The resize and order-button updates follow the reorder,
                // so they work on the final arrangement.
                UpdateReplaceColourControls();
                UpdateCombRemovalControls();
                UpdateLineRemovalControls();
                ResizeEnhancementControls();
                UpdateEnhancementOrderButtons();
            }
            catch(Exception ex)
            {
                // Logs the full exception text and swallows it. Controls set before the failure
                // keep their new values, and later ones keep whatever they held before.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Fills the processing tab (row splitting, input clean-up, validation, checksum, erase
        /// rules and cursor placement) from CurrentField, then refreshes which options are enabled.
        /// </summary>
        private void LoadProcessingSettings()
        {
            try
            {
                InputNumberOfRows_TextBox.Text = CurrentField.RowsInZone.ToString();
                InputRowTextDelimiter_TextBox.Text = CurrentField.RowsInZoneDelimiter ?? string.Empty;
                InputRemoveCharacters_TextBox.Text = CurrentField.InputCharactersToRemove ?? string.Empty;
                InputReplaceMatching_TextBox.Text = CurrentField.ReplaceInputStringFrom ?? string.Empty;
                InputReplaceWith_TextBox.Text = CurrentField.ReplaceInputStringTo ?? string.Empty;

                // An input regex list with exactly one entry is replaced on CurrentField itself
                // with an empty list, so loading this tab can change the field. Lists of zero or
                // two or more entries are left alone. A null list counts as empty for the test and
                // stays null.
                if ((CurrentField.InputReplaceRegex ?? new List<string>(0)).Count == 1)
                {
                    CurrentField.InputReplaceRegex = new List<string>(0);
                }
                // Each regex entry goes through ReplaceNullsWithEmpty and SurroundWithQuotes with
                // a double quote, then the entries are joined with commas into one line of text.
                InputReplaceTextUsingRegex_TextBox.Text = string.Join(",", (CurrentField.InputReplaceRegex ?? new List<string>(0)).ReplaceNullsWithEmpty().SurroundWithQuotes("\""));

                InputValidationMask_TextBox.Text = CurrentField.InputValidationMask ?? string.Empty;
                InputValidationString_TextBox.Text = CurrentField.KfiFieldValidationString ?? string.Empty;
                // The tooltip is stored with placeholders that are converted to their long format
                // for display.
                TooltipMessage_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.TooltipMessage ?? string.Empty);
                SetErrorWhenTextEquals_TextBox.Text = CurrentField.SetErrorWhenInputStringEquals ?? string.Empty;
                SetErrorWhenTextDoesNotEqual_TextBox.Text = CurrentField.SetErrorWhenInputStringNotEquals ?? string.Empty;

                // The checksum enum is cast straight to a combo index, so the combo's item order
                // must match the enum's numeric values. A value past the item count makes the
                // SelectedIndex setter throw, and the rest of the tab is skipped by the catch.
                InputChecksumValidationType_ComboBox.SelectedIndex = (int)CurrentField.ChecksumValidation;
                InputModulo_TextBox.Text = CurrentField.ModuloValue ?? string.Empty;
                InputWeightingMask_TextBox.Text = CurrentField.ModuloWeightingMask ?? string.Empty;

                EraseFieldValueLength_TextBox.Text = CurrentField.EraseValueIfLengthLessThan.ToString();
                EraseFieldValueConfidence_TextBox.Text = CurrentField.EraseValueIfConfidenceLessThan.ToString();
                // No null coalescing here; a WinForms TextBox shows null Text as empty.
                ExpectedAnswer_TextBox.Text = CurrentField.ExpectedFieldAnswer;

                // The cursor combo is rebuilt from every CursorLocations value on each load, using
                // CursorLocationToName. The current value is then selected through the same
                // conversion, so the text always matches one of the items.
                var cursor_locations = Enum.GetValues(typeof(CursorLocations)) as CursorLocations[];
                var items = Array.ConvertAll(cursor_locations, CursorLocationToName);
                DefaultCursorLocation_ComboBox.FillComboBox(items);
                DefaultCursorLocation_ComboBox.SafeComboBoxTextSelect(CursorLocationToName(CurrentField.DefaultCursorLocation));

                // Runs after all values are set, so enabling follows the loaded state.
                EnableDisableProcessingOptions();
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Fills the output tab: SQL execution, how the field value is used in folder names, file
        /// names and PDF properties, prefix and suffix, replacements, format, variables, and the
        /// original-file condition.
        /// </summary>
        private void LoadOutputSettings()
        {
            try
            {
                ExecuteSQLStatement_CheckBox.Checked = CurrentField.EnableOutputOdbcStatement;
                ExecuteForFirstPageOnly_CheckBox.Checked = CurrentField.OutputSQLOnFirstSinglePageOnly;

                AsSubfolderName_CheckBox.Checked = CurrentField.UseFieldAsSubdirectoryName;
                TruncateLength_TextBox.Text = CurrentField.TruncateDirectoryNameAfter.ToString();
                AsPartOfOutputFileName_CheckBox.Checked = CurrentField.UseFieldAsFilename;
                AsPartOfExceptionFileName_CheckBox.Checked = CurrentField.UseFieldAsExceptionFilename;
                AsPageNumberOffset_CheckBox.Checked = CurrentField.UseFieldAsPageNumberOffset;
                AsRoutingRuleText_CheckBox.Checked = CurrentField.UseFieldAsRoutingText;
                // UseAsPartOfPdfProperty is a bit set: 0x01 keyword, 0x02 bookmark title, 0x04
                // title, 0x08 author, 0x10 subject. For example, a value of 5 (0x01 | 0x04) checks
                // only Keyword and Title.
                AsPartOfPDFKeyword_CheckBox.Checked = ((int)CurrentField.UseAsPartOfPdfProperty & 0x01) == 1;
                AsPartOfPDFBookmarkTitle_CheckBox.Checked =((int)CurrentField.UseAsPartOfPdfProperty & 0x02) == 2;
                AsPartOfPDFAuthor_CheckBox.Checked = ((int)CurrentField.UseAsPartOfPdfProperty & 0x08) == 8;
                AsPartOfPDFTitle_CheckBox.Checked = ((int)CurrentField.UseAsPartOfPdfProperty & 0x04) == 4;
                AsPartOfPDFSubject_CheckBox.Checked = ((int)CurrentField.UseAsPartOfPdfProperty & 0x10) == 16;
                AsMarkupValue_CheckBox.Checked = CurrentField.UseAsMarkup;

                // SubDirectoryRange is a semicolon-separated list, so "A;B" gives two entries. A
                // null or empty range still yields one empty element from Split, and that element
                // is passed to Fill.
                var directory_names = (CurrentField.SubDirectoryRange ?? string.Empty).Split(';');
                FolderRange_ListView.Fill(directory_names);

                OutputAddPrefix_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.PrefixCharacters);
                // Each prefix and suffix combo is filled from two sources: first the system
                // placeholder descriptions, then the previous numbered field names. The text box
                // shows the stored value in long placeholder format.
                OutputAddPrefix_ComboBox.FillComboBox(_systemPlaceholders.Descriptions.ToArray(), true, false);
                OutputAddPrefix_ComboBox.FillComboBox(_previousNumberedFieldNames, false, false);

                OutputAddSuffix_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.SuffixCharacters);
                OutputAddSuffix_ComboBox.FillComboBox(_systemPlaceholders.Descriptions.ToArray(), true, false);
                OutputAddSuffix_ComboBox.FillComboBox(_previousNumberedFieldNames, false, false);

                OutputRemoveCharacters_TextBox.Text = CurrentField.CharactersToRemove ?? string.Empty;
                OutputReplaceTextMatching_TextBox.Text = CurrentField.ReplaceOutputStringFrom ?? string.Empty;
                OutputReplaceWith_TextBox.Text = CurrentField.ReplaceOutputStringTo ?? string.Empty;

                // Same one-entry reset as for the input regex list, again applied to CurrentField.
                // Unlike the input list, these entries are not passed through
                // ReplaceNullsWithEmpty before quoting.
                if ((CurrentField.OutputReplaceRegex ?? new List<string>(0)).Count == 1)
                {
                    CurrentField.OutputReplaceRegex = new List<string>(0);
                }
                OutputReplaceTextRegex_TextBox.Text = string.Join(",", (CurrentField.OutputReplaceRegex ?? new List<string>(0)).SurroundWithQuotes("\""));

                FillUseOutputFieldFormFilterComboBox();
                // The format is chosen by text, so the filter combo must be filled first.
                UseOutputFieldFormFilter_ComboBox.SafeComboBoxTextSelect(CurrentField.OutputFieldFormat);

                // Both values are used directly as indexes: the enum is cast, and
                // WriteToGlobalVariable is already an integer.
                WriteVariableType_ComboBox.SelectedIndex = (int)CurrentField.WriteVariableType;
                WriteGlobalVariable_ComboBox.SelectedIndex = CurrentField.WriteToGlobalVariable;

                // The check box is ticked for any condition other than None. The combo index is
                // offset by one from the enum value, and Math.Max keeps it at 0 or above. For
                // example, a value of 3 selects index 2, and a value of 0 selects index 0.
                EnableOutputOriginalFile_CheckBox.Checked = CurrentField.OutputOriginalFileCondition != OriginalFileConditionTypes.None;
                OutputOriginalFileCondition_ComboBox.SelectedIndex = Math.Max(0, (int)CurrentField.OutputOriginalFileCondition - 1);
                OutputOriginalFileComparisonValue_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.OutputOriginalFileComparisonValue);

                EnableDisableOutputSettings();
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Both original-file controls follow the check box, so they are usable only when an output
        /// condition is enabled.
        /// </summary>
        private void EnableDisableOutputSettings()
        {
            OutputOriginalFileCondition_ComboBox.Enabled = EnableOutputOriginalFile_CheckBox.Checked;
            OutputOriginalFileComparisonValue_TextBox.Enabled = EnableOutputOriginalFile_CheckBox.Checked;
        }

        /// <summary>
        /// Fills the automation tab: operator behaviour flags, spell-check dictionary, error
        /// substitution, the conditional process, skip and hide action grids, and display sizing.
        /// It then refreshes dependent enablement.
        /// </summary>
        private void LoadAutomationSettings()
        {
            try
            {
                HideField_CheckBox.Checked = CurrentField.HideFieldFromOperator;

                ActivateAddZonePen_CheckBox.Checked = CurrentField.ActivateAddZonePen;
                
                AutoCompleteDate_CheckBox.Checked = CurrentField.AutoCompleteDate;
                // Shows the template path resolved by _kfi for this application context; null
                // shows as empty.
                TemplateName_Label.Text = _kfi.GetTemplatePath(_appContext) ?? string.Empty;
                AutoMoveToNextField_CheckBox.Checked = CurrentField.AutoMoveToNextField;
                AutoSubmitDocument_CheckBox.Checked = CurrentField.AutoSubmitDocument;
                // Setting SelectedValue selects an item only when the combo's ValueMember and data
                // source are already configured.
                AutoBrowseIntegration_ComboBox.SelectedValue = CurrentField.AutoBrowseIntegration;
                ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Checked = CurrentField.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange;
                AllowFieldValidationOverride_CheckBox.Checked = CurrentField.AllowFieldValidationOverride;
                FieldAppearsOnBatchHeader_CheckBox.Checked = CurrentField.ProcessZoneOnBatchHeaderPageOnly;

                // The dictionary list is refilled from the OCR dictionary names, then the field's
                // dictionary is selected by name.
                SpellCheckDictionary_ComboBox.FillComboBox(OcrLanguageNames.OCR_DICTIONARY_NAMES);
                SpellCheckDictionary_ComboBox.SafeComboBoxTextSelect(CurrentField.DictionaryName);

                IgnoreErrors_TextBox.Text = CurrentField.ErrorSubstitutionText ?? string.Empty;
                IgnoreIfPageIsMissing_CheckBox.Checked = CurrentField.IgnoreFieldIfPageIsMissing;
                HideField_CheckBox.Checked = CurrentField.HideFieldFromOperator;


                // ProcessField and SkipField actions share one grid, HideField actions fill a
                // second grid, and any other action type appears in neither. The Where query is
                // lazy, so SetRows and the Any call below each enumerate ProcessActions again.
                var process_or_skip_actions = CurrentField.ProcessActions.Where((action) => action.ActionType == FieldActionTypes.ProcessField || action.ActionType == FieldActionTypes.SkipField);
                ProcessOrSkipActions_GridView.SetRows(_kfi, process_or_skip_actions, CurrentField.Index + 1);
                // Index 1 is chosen when at least one SkipField action exists, otherwise 0. For
                // example, one ProcessField plus one SkipField gives 1, and only ProcessField
                // actions give 0.
                FieldProcessAction_ComboBox.SelectedIndex = process_or_skip_actions.Any((item) => item.ActionType == FieldActionTypes.SkipField) ? 1 : 0;

                var hide_and_skip_actions = CurrentField.ProcessActions.Where((action) => action.ActionType == FieldActionTypes.HideField);
                HideAndSkipActions_GridView.SetRows(_kfi, hide_and_skip_actions, CurrentField.Index + 1);

                EnableConditionalProcessing_CheckBox.Checked = CurrentField.EnableConditionalProcessing;

                DisplayAllowWrapping_CheckBox.Checked = CurrentField.DisplayAllowWrapping;
                DisplayTextRowCount_TextBox.Text = CurrentField.DisplayTextRowCount.ToString();
                DisplayIndentCount_TextBox.Text = CurrentField.DisplayIndentCount.ToString();
                DisplayLength_TextBox.Text = CurrentField.DisplayLength.ToString();

                // Called after the check boxes and grids are loaded, so the enablement reflects
                // the stored values.
                EnableDisableOdbcAutomationOptions();
                EnableDisableActionTabControls();
                EnableDisableAdvancedRecognitionOptions();
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Fills the exception tab. The output-files combo is cleared and refilled on every call,
        /// so repeated loads do not duplicate items.
        /// </summary>
        private void LoadExceptionSettings()
        {
            try
            {
                SendToExceptions_CheckBox.Checked = CurrentField.SendToExceptions;
                ExceptionFolder_TextBox.Text = (string)CurrentField.ExceptionFolder;

                ExceptionOutputFiles_ComboBox.Items.Clear();
                ExceptionOutputFiles_ComboBox.Items.AddRange(
                    new string[]
                    {
                        NEGATE_NONE,
                        "Default Index File",
                        "Default Index and Zone Exception Files",
                    });
                // ExceptionOutputFiles is cast straight to an index into the three items above. A
                // value outside 0 to 2 throws in the setter and ends up in the catch.
                ExceptionOutputFiles_ComboBox.SelectedIndex = (int) CurrentField.ExceptionOutputFiles;
                EnableDisableExceptionOptions();
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Enables or disables the plugin grid's browse category. If the grid has no such category,
        /// nothing happens.
        /// </summary>
        private void EnablePluginBrowseSettings(bool enable_browse_settings)
        {
            if (Plugin_PropertyGrid.Contains(BROWSE_CATEGORY_ID))
            {
                Plugin_PropertyGrid[BROWSE_CATEGORY_ID].Enabled = enable_browse_settings;
            }
        }

        /// <summary>
        /// Returns true only when the enable-browse property exists and is checked. The &amp;&amp;
        /// short-circuit means the indexer is read only after Contains succeeds.
        /// </summary>
        private bool GetBrowseViaPlugin()
        {
            return Plugin_PropertyGrid.Contains(ENABLE_BROWSE) &&
                   Plugin_PropertyGrid[ENABLE_BROWSE].Checked;
        }

        /// <summary>
        /// The Contains check means calling this when the tab is already gone has no effect.
        /// </summary>
        private void RemoveEDRMSTab()
        {
            if (Main_TabControl.TabPages.Contains(Plugin_TabPage))
            {
                Main_TabControl.TabPages.Remove(Plugin_TabPage);
            }
        }

        /// <summary>
        /// Sets up the EDRMS tab. The authentication presenter is created first because
        /// LoadIntegrationSettings calls Clear on it.
        /// </summary>
        private void LoadEDRMSSettings()
        {
            try
            {
                _authenticationPresenter = new IntegrationAuthenticationDialogPresenter(_appContext.ConnectorServices, _kfi.Meta.Uid, _logger);

                // Load Edrms Integrations drop down.
                string integration_id = CurrentField.AlternativeEdrms ?? string.Empty;

                // A stored "(none)" in any letter case is treated the same as having no
                // alternative integration.
                if (string.Equals(integration_id, "(none)", StringComparison.CurrentCultureIgnoreCase))
                {
                    integration_id = string.Empty;
                }
                
                // A "(none)" entry with an empty value is passed to the item builder along with
                // the current id.
                var none_item = new ValueBackedComboBoxItem<string>("(none)", string.Empty);
                var integrations = _appContext.Integrations
                                              .GetIntegrationsComboBoxItems(IntegrationFilters.EDRMS,
                                                                            integration_id,
                                                                            true,
                                                                            none_item);

                // DisplayMember and ValueMember are set before DataSource, so the bound items show
                // Name and expose Value.
                AlternativeEDRMS_ComboBox.DisplayMember = "Name";
                AlternativeEDRMS_ComboBox.ValueMember = "Value";
                AlternativeEDRMS_ComboBox.DataSource = integrations;

                // Selects the item whose Value matches the id, ignoring case, and falls back to
                // the none item. For example, a stored "(NONE)" becomes "", which matches the
                // empty-valued item.
                AlternativeEDRMS_ComboBox.SelectedItem = integrations.FirstOrDefault((item) => string.Equals(item.Value, integration_id, StringComparison.CurrentCultureIgnoreCase)) ?? none_item;

                // The normalised id is passed on, so an empty id makes LoadIntegrationSettings
                // fall back to the primary integration.
                LoadIntegrationSettings(integration_id);
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Resets the connection and plugin panels, the authentication presenter,
        /// _currentIntegration and _browseProvider first. This way nothing from a previously loaded
        /// integration survives, even if resolving the new one fails.
        /// </summary>
        private void LoadIntegrationSettings(string integration_id)
        {
            try
            {
                ConnectionSettings_GroupBox.Text = "(None)";
                ConnectionSettings_PropertyGrid.Clear();
                _authenticationPresenter.Clear();

                Plugin_TabPage.Text = "Plugin";
                Plugin_GroupBox.Text = string.Empty;
                Plugin_PropertyGrid.Clear();

                _currentIntegration = null;
                _browseProvider = null;

                // With no alternative integration, the document type's primary integration is
                // used, and only its browse settings are loaded, not alternative connection
                // settings. An empty or "(None)" primary id loads nothing.
                if (string.IsNullOrEmpty(integration_id))
                {
                    // Load information from the document type
                    integration_id = _primaryIntegration;
                    
                    if (!string.IsNullOrEmpty(integration_id) && !string.Equals(integration_id, "(None)", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, CreateIntegrationContext(), IntegrationFilters.EDRMS);

                        if (_currentIntegration != null)
                        {
                            _logger.LogDebug("Loading integration browse settings");

                            LoadIntegrationBrowseSettings(CurrentField.BrowseViaPlugin, CurrentField.ConnectorBrowseActionId);
                        }
                        else
                        {
                            _logger.LogWarning($"Load integration '{integration_id}' failed");
                        }
                    }
                }
                else
                {
                    // An alternative integration loads its connection settings before its browse
                    // settings.
                    _currentIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, CreateIntegrationContext(), IntegrationFilters.EDRMS);

                    if (_currentIntegration != null)
                    {
                        _logger.LogDebug("Loading alternative integration connection settings");

                        LoadAlternativeIntegrationConnectionSettings();

                        _logger.LogDebug("Loading alternative integration browse settings");

                        LoadIntegrationBrowseSettings(CurrentField.BrowseViaPlugin, CurrentField.ConnectorBrowseActionId);
                    }
                    else
                    {
                        _logger.LogWarning($"Load alternative integration '{integration_id}' failed");
                    }
                }

                // When nothing resolved (no id, "(None)", or GetIntegration returned null), the
                // Plugin tab is removed from the tab control.
                if (_currentIntegration == null)
                {
                    RemoveEDRMSTab();
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the alternative connection panel: it resets the group title and
        /// _alternativeConnectionSettings, then adds the profile lookup and the dynamic-name
        /// properties for _currentIntegration.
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

                    // Gets the profiles for this integration's Id and the profile selected by the
                    // field's stored reference. _connectionProfileItems is keyed by Uid ignoring
                    // case, so two Uids that differ only in case make ToDictionary throw, which
                    // the catch logs.
                    var (profiles, selected_profile) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_currentIntegration.Id, CurrentField.AlternativeIntegrationConnectionProfileReference);
                    _connectionProfileItems = profiles.ToDictionary((profile) => profile.Uid, (profile) => profile, StringComparer.InvariantCultureIgnoreCase);

                    // The dynamic profile name is taken from the stored reference only when the
                    // selected profile is dynamic; otherwise it is empty.
                    var dynamic_profile_name = selected_profile.IsDynamic ? CurrentField.AlternativeIntegrationConnectionProfileReference.Name : string.Empty;

                    ConnectionSettings_PropertyGrid.AddCategory(CONNECTION_CATEGORY_ID, $"{_currentIntegration.Name} connection details", "");
                    // The lookup shows each profile's DisplayName, stores its Uid, starts on the
                    // selected profile's Uid and has the None profile's Uid as its default.
                    ConnectionSettings_PropertyGrid.Properties.AddLookupProperty(CONNECTION_PROFILE_PROPERTY_ID,
                                                                                 CONNECTION_CATEGORY_ID,
                                                                                 "Use connection settings from a global connection profile",
                                                                                 profiles,
                                                                                 "DisplayName",
                                                                                 "Uid",
                                                                                 selected_profile.Uid,
                                                                                 ConnectionProfileItem.None.Uid,
                                                                                 true,
                                                                                 CONNECTION_PROFILE_PROPERTY_ID,
                                                                                 true,
                                                                                 true);
                    // The dynamic profile name text property receives the stored name and the
                    // selected profile's IsDynamic flag.
                    ConnectionSettings_PropertyGrid.Properties.AddTextProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID,
                                                                               CONNECTION_CATEGORY_ID,
                                                                               "Dynamically resolve the connection profile by name during processing",
                                                                               dynamic_profile_name,
                                                                               string.Empty,
                                                                               TextBoxValidations.None,
                                                                               "Dynamic Profile Name",
                                                                               selected_profile.IsDynamic,
                                                                               true);

                    // Runs after the category and both properties exist, loading the properties
                    // for the selected profile.
                    LoadAlternativeIntegrationConnectionProperties(selected_profile);
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
    }
}
