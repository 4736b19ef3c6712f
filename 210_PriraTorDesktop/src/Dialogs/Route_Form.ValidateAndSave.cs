/*
 * Moves a route's settings between the route model (CurrentRoute) and the Route_Form controls,
 * checks the entered values, and saves the whole application configuration. The Load methods copy
 * model values into grids, navbars, combo boxes and check boxes, and the Save methods copy them
 * back. Each Load and Save step catches and logs its own exceptions and reports failure as false
 * rather than throwing. SaveRouteSettings is the entry point for saving: it runs
 * ValidateRouteSettings, then the Save steps in a fixed order, and only when all of them succeed
 * does it serialise the settings through SettingsUtil.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Discovery;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Routing.Scheduling;
using PriraTor.Desktop.Routing.UI.Wpf.ConnectorProfileEditor;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Uploads.UI;
using PriraTor.Desktop.Uploads.UI.Models;
using PriraTor.Integrations.Http.Uploads;
using PriraTor.Kfis;
using PriraTor.Kfis.Settings;
using PriraTor.Settings;
using PriraTor.Settings.Deserialisers;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Data.Abstractions;
using PriraTor.Integrations.UploadModels;
using PriraTor.Pdf;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Settings;
using PriraTor.Text;
using PriraTor.Uploads;
using PriraTor.Core.Primitives;
using PriraTor.Core.Primitives.Extensions;
using PriraTor.Environment;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Placeholders;
using static PriraTor.Core.Common.ApplicationConstants;
using static PriraTor.Core.Environment.EnvironmentExtensions;
using static PriraTor.Core.Exceptions.ExceptionUtil;
using static PriraTor.Data.FileProcessingLog.InfrastructureImplementationFactory;
using src=PriraTor.Core.Drawing.Serialisation;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Images.Drawing;
using PriraTor.Desktop.Kfis;
using PriraTor.Desktop.Integrations.Http.Uploads.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Settings.Serialisers;
using static PriraTor.Core.Settings.Common.SettingHelper;
using PriraTor.Desktop.Scanning;
using PriraTor.Pdf.Extensions;
using PriraTor.Integrations.TokenServices.Settings;
using static PriraTor.Desktop.TypeMappers.TypeMappers;
using LegacyAppConfig = PriraTor.Data.Legacy.Models.AppConfig;
using PriraTor.Core.Primitives.Extensions.CollectionExtensions;
using PriraTor.Core.Common.Input_Output.Input.Csv_Database.Constants;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.CsvDatabase.Query_Form;
using LegacyInfra=PriraTor.Data.Legacy.Infrastructure;
using modelsShared=PriraTor.Data.Legacy.Models.Shared;
using InvalidOperationException = System.InvalidOperationException;

namespace PriraTor.Desktop.Dialogs
{
	internal partial class Route_Form : FenveTia, IRouteEditorPresenter
	{
		/// <summary>
		/// Fills the two enhancement property grids from the route's first enhancement profile and
		/// its discard and output fields. Any exception is logged and the method returns false,
		/// leaving every row after the failing one unfilled. For example, an empty
		/// EnhancementProfiles list makes First() throw before any row is set.
		/// </summary>
		private bool LoadEnhancementSettings()
		{
			try
			{
				EnhanceProfileConfiguration enhanceProfile = CurrentRoute.EnhancementProfiles.First();

				// The PageOrder enum's numeric value is used as an index into PAGE_ORDER_OPTIONS,
				// so that array must list the names in enum order. A value at or beyond its length
				// throws, and the load returns false.
				InputEnhancements_PropertyGrid["ReorderPages"].Value = PAGE_ORDER_OPTIONS[(int)enhanceProfile.PageOrder];
				InputEnhancements_PropertyGrid["CropBorder"].Checked = enhanceProfile.CropBorder;
				InputEnhancements_PropertyGrid["CropPixels"].Value = enhanceProfile.CropBorderPixels.ToString();
				InputEnhancements_PropertyGrid["AutoCropBorderMinimumFillPercent"].Value = enhanceProfile.AutoCropBorderMinimumFillPercent.ToString();
				InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked = enhanceProfile.EraseBorder;
				InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Value = enhanceProfile.EraseBorderPixels.ToString();
				InputEnhancements_PropertyGrid[ADJUST_BRIGHTNESS_ID].Value = enhanceProfile.AdjustBrightness.ToString();
				InputEnhancements_PropertyGrid["DeskewType"].Value = DeskewTypeToName(enhanceProfile.DeskewType);
				InputEnhancements_PropertyGrid[BINARISE_ID].Value = _binariseValueNamingMapper[enhanceProfile.BinariseImage];
				InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Value = enhanceProfile.AutoBinariseThreshold.ToString();
				InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked = enhanceProfile.Despeckle1;
				InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked = enhanceProfile.Despeckle3;
				InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Checked = enhanceProfile.DespeckleBitonalImagesOnly;
				InputEnhancements_PropertyGrid[NEGATE_ID].Checked = enhanceProfile.Negate;
				InputEnhancements_PropertyGrid[MIRROR_ID].Checked = enhanceProfile.Mirror;
				InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Checked = enhanceProfile.RemoveExtraSeparators;
				InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked = enhanceProfile.Resize;
				// The settings object is kept in a field because the grid row receives only the
				// formatted text produced from it.
				_currentResizeSettings = enhanceProfile.CurrentResizeSettings();
				InputEnhancements_PropertyGrid[RESIZE_OPTIONS_ID].Value = new ResizeSettingsStringFormatter(_currentResizeSettings).Format();
				InputEnhancements_PropertyGrid[ROTATE_ID].Value = RotationMethodStringFromValue(enhanceProfile.RotationMethod);
				InputEnhancements_PropertyGrid["UseAutoRotateEnhanced"].Checked = enhanceProfile.UseAutoRotateEnhanced;
				InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value = PagesRangeName(enhanceProfile.RotatePagesRange);
				InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Value = enhanceProfile.RotateFirstPageCount.ToString();
				InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked = enhanceProfile.DeleteBlankPages;
				InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Checked = enhanceProfile.ImproveBlankColouredPageDeletion;
				InputEnhancements_PropertyGrid["PercentWhiteFill"].Value = enhanceProfile.BlankPageWhitePercent.ToString();
				InputEnhancements_PropertyGrid["HorizontalSearchArea"].Value = enhanceProfile.BlankPageHorizontalAreaPercent.ToString();
				InputEnhancements_PropertyGrid["VerticalSearchArea"].Value = enhanceProfile.BlankPageVerticalAreaPercent.ToString();
				InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked = enhanceProfile.SplitImage;
				// Null split lists become empty lists, so the fields and the formatter below never
				// see null.
				_rowSplits = enhanceProfile.RowSplits ?? new List<decimal>();
				_columnSplits = enhanceProfile.ColumnSplits ?? new List<decimal>();
				InputEnhancements_PropertyGrid[SPLIT_OPTIONS_ID].Value = new SplitSettingsStringFormatter(_columnSplits, _rowSplits).Format();

				OutputEnhancements_PropertyGrid["DiscardPageType"].Value = _discardPagesTypeMapper[CurrentRoute.DiscardPagesOptions.DiscardType];
				OutputEnhancements_PropertyGrid["PagesToDiscard"].Value = CurrentRoute.DiscardPagesOptions.PagesToDiscard.ToString();
				// The page count can be edited only when a discard type other than None is
				// selected.
				OutputEnhancements_PropertyGrid["PagesToDiscard"].Enabled = CurrentRoute.DiscardPagesOptions.DiscardType != DiscardType.None;
				OutputEnhancements_PropertyGrid["HorizontalResolution"].Value = CurrentRoute.OutputDensityH.ToString();
				OutputEnhancements_PropertyGrid["VerticalResolution"].Value = CurrentRoute.OutputDensityV.ToString();
				OutputEnhancements_PropertyGrid["JpegLuminanceFactor"].Value = CurrentRoute.JpegLuminance.ToString();
				OutputEnhancements_PropertyGrid["JpegChrominanceFactor"].Value = CurrentRoute.JpegChrominance.ToString();
				OutputEnhancements_PropertyGrid["UseUncompressedColourPages"].Checked = CurrentRoute.UseUncompressedColourPages;
				OutputEnhancements_PropertyGrid["JpegQuality"].Value = CurrentRoute.PdfJpegQuality.ToString();

				// The tab's controls are enabled only on this success path; a failure skips this
				// call.
				EnableEnhancementTabControls();
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// The route stores SeparatorType as an int, so each radio button is compared against its
		/// enum value cast to int. A stored value that matches none of the four leaves all of them
		/// unchecked.
		/// </summary>
		private bool LoadProfilingSettings()
		{
			try
			{
				DetectionFixedPageCount_RadioButton.Checked = CurrentRoute.SeparatorType == (int)SeparatorTypes.FixedNumberOfPages;
				DetectionSeparatorPages_RadioButton.Checked = CurrentRoute.SeparatorType == (int)SeparatorTypes.MultipageDocuments;
				DetectionBarcode_RadioButton.Checked = CurrentRoute.SeparatorType == (int)SeparatorTypes.Barcoded;
				DetectionNone_RadioButton.Checked = CurrentRoute.SeparatorType == (int)SeparatorTypes.None;
				// The stored percentage is 100 times the value shown, so a stored 9500 appears as
				// 95. A result outside the control's Minimum..Maximum makes NumericUpDown throw,
				// and the load returns false.
				SeparatorWhitePercent_NumericUpDown.Value = (decimal)(CurrentRoute.SeparatorPageWhitePercent / 100);
				SeparatorPageSearchPercent_NumericUpDown.Value = CurrentRoute.SeparatorPageSearchArea;
				FixedPageCount_TextBox.Text = CurrentRoute.FixedPageCount.ToString();

				EnableProfilingTabControls();
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Turns a page range into its display constant; PagesRangeFromName does the reverse, so
		/// the two switches must list the same pairs. An unknown value throws ArgumentException,
		/// which LoadEnhancementSettings turns into a false result.
		/// </summary>
		private string PagesRangeName(EnhancePagesRanges range)
		{
			switch (range)
			{
				case EnhancePagesRanges.All:
					return ROTATE_ALL_PAGES;

				case EnhancePagesRanges.First:
					return ROTATE_FIRST_PAGES;

				case EnhancePagesRanges.Following:
					return ROTATE_FOLLOWING_PAGES;

				default:
					throw new ArgumentException($"Unknown {nameof(EnhancePagesRanges)} value of {range} ({(int)range} as int)", nameof(range));
			}
		}

		/// <summary>
		/// A string switch needs an exact, case-sensitive match with one of the three constants;
		/// any other text, null included, throws ArgumentException.
		/// </summary>
		private EnhancePagesRanges PagesRangeFromName(string name)
		{
			switch (name)
			{
				case ROTATE_ALL_PAGES:
					return EnhancePagesRanges.All;

				case ROTATE_FIRST_PAGES:
					return EnhancePagesRanges.First;

				case ROTATE_FOLLOWING_PAGES:
					return EnhancePagesRanges.Following;

				default:
					throw new ArgumentException($"Unknown {nameof(EnhancePagesRanges)} name of '{name}' does not match any known value", nameof(name));
			}
		}

		/// <summary>
		/// Fills the rule combo box with every rule name, selects the route's current rule
		/// (DEFAULT_RULE is passed as the second argument), and loads whichever rule name ends up
		/// as the combo text. LoadRuleSettings catches its own errors, so a failure inside it still
		/// leaves this method returning true.
		/// </summary>
		private bool LoadRulesSettings()
		{
			bool result = true;
			try
			{
				_logger.LogDebug("Filling RuleNames_ComboBox");
				RuleNames_ComboBox.FillComboBox(CurrentRoute.RoutingRules.Names(), true);
				RuleNames_ComboBox.SafeComboBoxTextSelect_Deprecated(CurrentRoute.CurrentRuleName, DEFAULT_RULE);
				LoadRuleSettings(RuleNames_ComboBox.Text);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the rule navbar and the keyword controls for the named rule each time it is
		/// called. If the lookup or any later step throws, the error is only logged; the finally
		/// block still refreshes the keyword controls and the tab's enabled state.
		/// </summary>
		private void LoadRuleSettings(string rule_name)
		{
			try
			{
				_logger.LogInformation($"Loading Rule '{rule_name}'");

				// Clearing first stops items from piling up when the user switches between rules.
				RuleSettings_VerticalNavbar.Clear();
				RuleSettings_VerticalNavbar.Items.Add(RULE_OUTPUT_SETTINGS_ID, "Output Settings");
				RuleSettings_VerticalNavbar.Items.Add(RULE_KEYWORDS_SETTINGS_ID, "Rule Keywords");

				_outputDestinationsItem = RuleSettings_VerticalNavbar.Items.AddCollectionItem(RULE_OUTPUT_DESTINATIONS_SETTINGS_ID, "Output Destinations");

				PriraTor.Configuration.Models.RouteRuleConfiguration rule = CurrentRoute.RoutingRules.ItemByName(rule_name);

				// OutputOption is indexed by the RouteOutputTypes value cast to int.
				// ElementAtOrDefault returns the default value instead of throwing when the list
				// is too short for that index.
				_outputToFolderItem = _outputDestinationsItem.Items.AddCheckBoxItem(
					RULE_FOLDER_SETTINGS_ID,
					RULE_FOLDER_SETTINGS_ID,
					rule.OutputOption.ElementAtOrDefault((int)RouteOutputTypes.Folder));
				// The folder and email destinations are fixed entries that cannot be moved or
				// removed; the connector profile entries added below do not get these flags set
				// here.
				_outputToFolderItem.CanMove = false;
				_outputToFolderItem.CanRemove = false;

				_outputToEmailItem = _outputDestinationsItem.Items.AddCheckBoxItem(
					RULE_EMAIL_SETTINGS_ID,
					RULE_EMAIL_SETTINGS_ID,
					rule.OutputOption.ElementAtOrDefault((int)RouteOutputTypes.Email));
				_outputToEmailItem.CanMove = false;
				_outputToEmailItem.CanRemove = false;

				foreach (var connectorProfile in rule.OutputConnectorProfiles)
				{
					// Each connector profile gets its own presenter, stored as its item's
					// DataObject. OnOutputConnectorProfileNameChanged uses that object to find the
					// item to rename.
					var presenter = new OutputConnectorProfilePresenter(_appContext, this, connectorProfile, _logger);
					presenter.NameChanged += OnOutputConnectorProfileNameChanged;

					_outputDestinationsItem.Items.AddCheckBoxItem(
						text: string.Empty,
						subItemText: connectorProfile.Name ?? string.Empty,
						itemChecked: connectorProfile.Enabled,
						dataObject: presenter,
						icon: -1);
				}

				_outputDestinationsItem.Expand();

				// The route remembers the rule shown last as soon as it is loaded, before any
				// save.
				CurrentRoute.CurrentRuleName = rule_name;

				DisableRule_CheckBox.Checked = rule.DisableRule;

				_logger.LogDebug("Filling KeywordMatch_ListBox");
				// A null keyword list is treated as empty. Natural sorting ignores case and orders
				// digit runs by value, so "k2" comes before "k10".
				var keyword_match_list = (rule.IncludeKeyWords ?? new List<string>()).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
				KeywordMatch_ListBox.Fill(keyword_match_list, true);
				// The entry box is cleared because ValidateRuleSettings rejects a save while text
				// is still left in it.
				IncludeKeyword_TextBox.Text = string.Empty;
				KeywordMatchThreshold_TextBox.Text = rule.IncludeMinMatch.ToString();

				_logger.LogDebug("Filling KeywordExclusion_ListBox");
				var keyword_exclusion_list = (rule.ExcludeKeyWords ?? new List<string>()).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
				KeywordExclusion_ListBox.Fill(keyword_exclusion_list, true);
				ExcludeKeyword_TextBox.Text = string.Empty;
				KeywordExclusionThreshold_TextBox.Text = rule.ExcludeMinMatch.ToString();

				RuleOutputOptions_PropertyGrid.Clear();
				// The Output Settings page is selected and then loaded with an explicit call, so
				// the property grid cleared above is filled again.
				RuleSettings_VerticalNavbar.SelectedItem = RuleSettings_VerticalNavbar.Items[RULE_OUTPUT_SETTINGS_ID];
				LoadRuleSettingsItem(RuleSettings_VerticalNavbar.Items[RULE_OUTPUT_SETTINGS_ID]);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
			finally
			{
				// Runs after a failed load too, so the keyword buttons and the tab state match
				// whatever was loaded.
				UpdateKeywordControls();
				EnableRulesTabControls();
			}
		}

		/// <summary>
		/// Renames the navbar item whose DataObject is the presenter that raised the event. If no
		/// such item exists, for example after the navbar was rebuilt for another rule, nothing
		/// changes.
		/// </summary>
		private void OnOutputConnectorProfileNameChanged(object sender, OutputConnectorProfilePresenter.NameChangedEventArgs event_args)
		{
			if (sender is OutputConnectorProfilePresenter presenter)
			{
				Controls.NavbarItem navbar_item = _outputDestinationsItem.Items.FirstOrDefault(i => i.DataObject == presenter);
				if (navbar_item != null)
				{
					navbar_item.Text = event_args.Name;
				}
			}
		}

		/// <summary>
		/// Copies the logging, exception-rule and auto-disable settings into the Logging tab.
		/// Returns true only if every assignment succeeds.
		/// </summary>
		private bool LoadLoggingSettings()
		{
			bool result = false;
			try
			{
				LoggingPath_TextBox.Text = CurrentRoute.GetAuditPathOrDefault(_appContext);
				ErrorPath_TextBox.Text = CurrentRoute.GetErrorPathOrDefault(_appContext);
				EnableAuditLog_CheckBox.Checked = CurrentRoute.EnableAuditLog;
				ErrorFileNaming_ComboBox.Text = _errorFileNamingMapper[CurrentRoute.ExceptionFileNamingAction];
				BackupAuditImages_CheckBox.Checked = CurrentRoute.BackupAuditImages;
				BackupOcrOutputText_CheckBox.Checked = CurrentRoute.BackupOcrOutputText;
				PrintEachDocument_CheckBox.Checked = CurrentRoute.PrintEachDocument;
				// Without an audit licence, the audit database check box keeps its current state.
				if (_appContext.License.LicensedForAudit)
				{
					UpdateAuditDatabase_CheckBox.Checked = CurrentRoute.UpdateAuditDatabase;
				}

				GeneralExceptionsRule_ComboBox.SafeComboBoxTextSelect(CurrentRoute.GeneralExceptionsRule);
				KfiExceptionRules_ComboBox.SafeComboBoxTextSelect(CurrentRoute.KfiExceptionsRule);
				UploadExceptionRules_ComboBox.SafeComboBoxTextSelect(CurrentRoute.UploadExceptionsRule);
				DisableAfterConsecutiveErrorCount_OINumericUpDown.Value = CurrentRoute.DisableAfterConsecutiveErrorCount;
				DisablingSendEmail_CheckBox.Checked = CurrentRoute.DisablingSendEmail;
				DisablingEmailAddresses_TextBox.Text = CurrentRoute.DisablingEmailAddresses;
				DisablingEmailSubject_TextBox.Text = CurrentRoute.DisablingEmailSubject;
				DisablingEmailMessage_TextBox.Text = CurrentRoute.DisablingEmailMessage;

				KfiExceptionOutput_ComboBox.Items.Clear();
				// The items are rebuilt on each load. KfiExceptionOutput cast to int becomes the
				// selected index, so these three strings must stay in enum order. An index out of
				// range throws ArgumentOutOfRangeException, and the method returns false.
				KfiExceptionOutput_ComboBox.Items.AddRange(new[] { "(nothing)", "Index File", "Index and Zone Exception Files" });
				KfiExceptionOutput_ComboBox.SelectedIndex = (int)CurrentRoute.KfiExceptionOutput;

				EnableLoggingTabControls();
				result = true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Selects the cascaded route and sets the initial-service-route check box, which is
		/// checked when the application's initial service route has this route's name
		/// (case-insensitive, current culture). UpdateInitialServiceRouteCheckBox runs after the
		/// check box has been set.
		/// </summary>
		private bool LoadCascadingSettings()
		{
			bool result = false;
			try
			{
				CascadedRoutes_ComboBox.SafeComboBoxTextSelect(CurrentRoute.CascadedRoute.Name);

				InitialServiceRoute_CheckBox.Checked = string.Equals(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, StringComparison.CurrentCultureIgnoreCase);
				ImportDocumentLimit_Textbox.Text = CurrentRoute.CascadedRouteImportDocLimit.ToString();
				UpdateInitialServiceRouteCheckBox();
				result = true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Runs the checks in a fixed order, and each check runs only if all earlier ones passed.
		/// Each failing check reports to the user on its own. Any exception makes the result false.
		/// </summary>
		private bool ValidateRouteSettings()
		{
			bool result = true;
			try
			{
				if (SelectedRouteMode == RoutingModes.Folder)
				{
					_logger.LogTrace("Check the number of rules");
					// The rule count is checked on a deep clone, so the exception rule mappings
					// applied for the check leave CurrentRoute unchanged until the user confirms.
					PriraTor.Configuration.Models.RouteConfiguration current_route = CurrentRoute.DeepClone();
					SaveExceptionRuleMappingsToRoute(current_route);
					var doomedRules = current_route.RulesThatAreNotUnmatchedOrForExceptions();
					if (doomedRules.Any())
					{
						var folderQualifiedRules = string.Join(", ", doomedRules.Select(r => $"'{r.Name}'"));

						DialogResult answer = MessageBox.Show($"Only the 'Unmatched' and any exception rules will be saved when using Folder based routing\n\nThe following unused rules will be deleted - {folderQualifiedRules}", ApplicationInstance.ApplicationInfo.ApplicationName + " - Deleting Unused Rules", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

						// Choosing Cancel makes the result false and skips every check below;
						// choosing OK lets validation continue.
						result = (answer == DialogResult.OK);
					}
				}

				string validation_dialog_caption = $"Route: {RouteName_ComboBox.Text}";

				// One placeholder replacer built from CurrentRoute is shared by all three path
				// checks.
				PlaceholderReplacer placeholderReplacer = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger).Create();

				if (result)
				{
					_logger.LogDebug("Validating field: Inbound Directory");
					// The Inbound Directory check passes true as its third argument, where the two
					// logging directory checks pass false.
					result = RoutingUIUtil.IsPathValid(ImportPath_TextBox.Text, "Inbound Directory", true, validation_dialog_caption, true, placeholderReplacer, true, _logger);
				}
				if (result)
				{
					_logger.LogDebug("Validating field: Audit Logging Directory");
					result = RoutingUIUtil.IsPathValid(LoggingPath_TextBox.Text, "Audit Logging Directory", false, validation_dialog_caption, true, placeholderReplacer, true, _logger);
				}
				if (result)
				{
					_logger.LogDebug("Validating field: Error Logging Directory");
					result = RoutingUIUtil.IsPathValid(ErrorPath_TextBox.Text, "Error Logging Directory", false, validation_dialog_caption, true, placeholderReplacer, true, _logger);
				}
				// Upload mode needs an upload to be chosen; the other modes skip this check.
				if (result && SelectedRouteMode == RoutingModes.Upload && string.IsNullOrEmpty(Upload_ComboBox.Text))
				{
					LoggingNotification.LogWarningAndShowUser("No Upload is set. Routing via an Upload requires a valid Upload to be chosen", ApplicationInstance.ApplicationInfo.ApplicationName);
					result = false;
				}
				if (result && !ValidateRuleSettings())
				{
					_logger.LogWarning("ValidateRuleSettings failed");
					result = false;
				}
				if (result)
				{
					// The import settings item shown at the moment is checked last.
					result = ValidateCurrentImportSettingsItem(validation_dialog_caption);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Checks the current rule: its output destinations first, then that neither keyword entry
		/// box still holds text that was not added to its list, then the rule settings item shown
		/// at the moment. Only the first failure is shown to the user.
		/// </summary>
		private bool ValidateRuleSettings()
		{
			bool result = true;
			try
			{
				string rule_name = $"Rule: {RuleNames_ComboBox.Text}";

				result = ValidateRuleOutputDestinations();
				if (result && !string.IsNullOrEmpty(IncludeKeyword_TextBox.Text))
				{
					MessageBox.Show($"A Match Keyword was not added to the Match List.", rule_name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					result = false;
				}
				if (result && !string.IsNullOrEmpty(ExcludeKeyword_TextBox.Text))
				{
					MessageBox.Show($"An Exclude Keyword was not added to the Exclude List.", rule_name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					result = false;
				}
				if (result && !ValidateCurrentRuleSettingsItem()) result = false;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Validates the form, copies every tab into CurrentRoute and then saves the application
		/// settings. A wait cursor is shown for the whole operation. When a Save step fails, the
		/// changes made by earlier steps stay in CurrentRoute in memory.
		/// </summary>
		private bool SaveRouteSettings()
		{
			Cursor = Cursors.WaitCursor;
			UseWaitCursor = true;
			bool result;
			try
			{
				if (ValidateRouteSettings())
				{
					_logger.LogInformation($"Saving Route '{RouteName_ComboBox.Text}', Uid={CurrentRoute.Meta.Uid}");

					// Each Save step catches and logs its own errors and returns false; the steps
					// stop at the first that fails, and then nothing is written to disk.
					if (!(SaveModeSettings() && SaveOcrSettings() && SaveImportSettings() && SaveProfilingSettings()
						&& SaveEnhancementSettings() && SaveRulesSettings() && SaveLoggingSettings()
						&& SaveCascadingSettings() && SaveScheduleSettings() && SaveIdentifiersSettings()))
					{
						LoggingNotification.LogWarningAndShowUser("The route settings could not be saved. Please check the values entered and the log for details", ApplicationInstance.ApplicationInfo.ApplicationName);
						result = false;
					}
					else
					{
						_logger.LogDebug($"Setting LastRouteTab={GetSelectedTab()}");
						// LastRouteTab is set before serialising so the selected tab is written
						// with the rest of the route.
						CurrentRoute.LastRouteTab = (int)GetSelectedTab();

						_logger.LogInformation("Saving route settings");
						SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

						result = true;
					}
				}
				else
				{
					_logger.LogDebug("ValidateRouteSettings failed");
					result = false;
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				result = false;
			}
			// Every exception is caught above, so the cursor is always restored here before
			// returning.
			UseWaitCursor = false;
			Cursor = Cursors.Default;

			return result;
		}

		/// <summary>
		/// Copies the mode tab into CurrentRoute. The KFI and upload references hold both the name
		/// and the Uid found by that name, and a missing upload gives an empty Uid.
		/// </summary>
		private bool SaveModeSettings()
		{
			bool result = false;
			try
			{
				CurrentRoute.Enabled = Enabled_CheckBox.Checked;
				CurrentRoute.RoutingType = SelectedRouteMode;
				CurrentRoute.Kfi = new NamedObjectReference<KfiConfiguration>
				{
					Name = KFI_ComboBox.Text ?? string.Empty,
					Uid = _appContext.AppConfig.Kfis[KFI_ComboBox.Text]?.Meta.Uid ?? string.Empty
				};
				// Upload mode takes the upload from Upload_ComboBox; every other mode takes it
				// from KfiUpload_ComboBox.
				string selectedUploadName = SelectedRouteMode == RoutingModes.Upload ? Upload_ComboBox.Text : KfiUpload_ComboBox.Text;
				CurrentRoute.Upload = new NamedObjectReference<UploadConfiguration>
				{
					Name = selectedUploadName ?? string.Empty,
					Uid = _appContext.AppConfig.Uploads.ItemOrNullByName(selectedUploadName)?.Meta.Uid ?? string.Empty
				};
				CurrentRoute.FormsRecognitionMatchedRule = MatchedRule_ComboBox.Text;
				// The PDF action grid is read by fixed row position: row 0 for pages that need
				// OCR, 1 for pages that already have text, 2 for password-protected files, 3 for
				// errors. A cell that holds no string gives null, and a grid with fewer than four
				// rows throws, so the step returns false.
				CurrentRoute.PdfRouteActions.RuleWhenRequiresOcr = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 0].Value as string;
				CurrentRoute.PdfRouteActions.RuleWhenAlreadyHasText = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 1].Value as string;
				CurrentRoute.PdfRouteActions.RuleWhenPasswordProtected = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 2].Value as string;
				CurrentRoute.PdfRouteActions.RuleWhenHasError = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 3].Value as string;
				CurrentRoute.HaltOnError = HaltOnError_CheckBox.Checked;
				CurrentRoute.ForceTIFOnly = ForceTifOnly_CheckBox.Checked;
				CurrentRoute.MaintainCreatedDate = MaintainDate_CheckBox.Checked;
				CurrentRoute.OverrideKfiFieldProcessing = OverrideKfiFieldProcessing_CheckBox.Checked;
				result = true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Copies the OCR tab into CurrentRoute. The checked languages, or the defaults that
		/// OcrLanguagesOrDefault supplies, are joined with ";", so checked languages A and B are
		/// stored as "A;B".
		/// </summary>
		private bool SaveOcrSettings()
		{
			try
			{
				IEnumerable<string> ocrLanguages = OcrLanguages_ListView.GetCheckedValues().OcrLanguagesOrDefault();

				CurrentRoute.OcrLanguage = string.Join(";", ocrLanguages);

				// The check box can select only two modes: IfAvailable when checked, No when
				// unchecked.
				CurrentRoute.ExtractPdfText = ExtractPdfText_CheckBox.Checked ? ExtractPdfTextModes.IfAvailable : ExtractPdfTextModes.No;
				// Convert.ToInt32 rounds a decimal to the nearest integer and sends halves to the
				// even neighbour, so 72.5 becomes 72 and 73.5 becomes 74.
				CurrentRoute.OcrConfidenceThreshold = Convert.ToInt32(OCRConfidenceThreshold_UpDown.Value);
				CurrentRoute.DiscardQuestionableWords = DiscardQuestionableWords_CheckBox.Checked;
				CurrentRoute.QuestionablePagePercentage = Convert.ToInt32(QuestionablePagePercentage_UpDown.Value);
				CurrentRoute.DiscardQuestionablePages = DiscardQuestionablePages_CheckBox.Checked;
				CurrentRoute.UseImageCleanupForOcr = UseImageCleanupForOcr_CheckBox.Checked;
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
			return false;
		}
	}
}
