/*
 * Copies the route editor's controls back into the current route, its rules and the shared app
 * configuration, and turns controls on or off to match the selected mode, license and selection.
 * Each Save method writes into CurrentRoute or a rule object and returns false instead of
 * throwing, with the exception logged through _logger. The Enable methods only read control state,
 * so they can be called again after any change. Rotation names and enum values are converted both
 * ways through a pair of switches, and rule import reads a file chosen in a dialog one line at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Collections.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Collections;
using PriraTor.Configuration.Common.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Extensions;
using PriraTor.Core.Configuration.Extensions;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Core.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using IOUtil = System.IO.File;
using PriraTor.Core.Common;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
{
	/// <summary>
	/// Copies the rule tab into the given rule and returns false on any failure. Fields are
	/// assigned in order, so a failure part way leaves the earlier fields already written.
	/// </summary>
	private bool SaveRuleSettings(RouteRuleConfiguration rule)
	{
		try
		{
			_logger.LogInformation("Saving Rule '{rule.Name}'", rule.Name);
			// Blank threshold boxes become "0" so int.Parse below gets a number. Any other
			// non-numeric text still throws and ends in the catch.
			FormUtil.SetTextBoxIfBlank(KeywordMatchThreshold_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(KeywordExclusionThreshold_TextBox, "0");

			rule.DisableRule = DisableRule_CheckBox.Checked;
			rule.IncludeKeyWords = KeywordMatch_ListBox.Values().ToList();
			rule.IncludeMinMatch = int.Parse(KeywordMatchThreshold_TextBox.Text);
			rule.ExcludeKeyWords = KeywordExclusion_ListBox.Values().ToList();
			rule.ExcludeMinMatch = int.Parse(KeywordExclusionThreshold_TextBox.Text);
            
			SaveCurrentRuleSettingsItem();

			//Save the output entities from the settings navbar
            rule.OutputConnectorProfiles.Clear();
			foreach (NavbarItem child in _outputDestinationsItem.Items)
			{
				// The folder and email items are built into the navbar rather than being profiles,
				// so they are not saved here.
				if (child == _outputToFolderItem
					|| child == _outputToEmailItem) continue;

				// A child whose DataObject is not a presenter gives null here, and the Save call
				// below then throws into the catch.
				var profilePresenter = child.DataObject as OutputConnectorProfilePresenter;
				var (success, connectionProfile) = profilePresenter.Save();
				if(!success) return false;

				// The navbar check box decides whether the saved profile is enabled.
				connectionProfile.Enabled = child.Checked;
				rule.OutputConnectorProfiles.Add(connectionProfile);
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
	/// Copies the logging tab into CurrentRoute and returns false on any exception.
	/// </summary>
	private bool SaveLoggingSettings()
	{
		try
		{
			var auditPath = LoggingPath_TextBox.Text;
			// A path equal to the default folder is stored as empty, so the route keeps following
			// the default if it changes.
			CurrentRoute.AuditPath = _routeDefaultValues.CollapseAuditFolderOrEmptyIfDefault(auditPath);

			var errorPath = ErrorPath_TextBox.Text;
			CurrentRoute.ErrorPath = _routeDefaultValues.CollapseErrorFolderOrEmptyIfDefault(errorPath);

			CurrentRoute.EnableAuditLog = EnableAuditLog_CheckBox.Checked;
			// The combo text must be a key of the mapper. An unknown text throws and the method
			// returns false.
			CurrentRoute.ExceptionFileNamingAction = _errorFileNamingMapper[ErrorFileNaming_ComboBox.Text];
			CurrentRoute.BackupAuditImages = BackupAuditImages_CheckBox.Checked;
			CurrentRoute.BackupOcrOutputText = BackupOcrOutputText_CheckBox.Checked;
			CurrentRoute.PrintEachDocument = PrintEachDocument_CheckBox.Checked;
			CurrentRoute.UpdateAuditDatabase = UpdateAuditDatabase_CheckBox.Checked;
			SaveExceptionRuleMappingsToRoute(CurrentRoute);
			// The combo's item order must match the enum's values, because the selected index is
			// cast directly.
			CurrentRoute.KfiExceptionOutput = (KfiExceptionFiles)KfiExceptionOutput_ComboBox.SelectedIndex;

			// Convert.ToInt32 rounds the decimal to the nearest integer, with halves going to the
			// even value.
			CurrentRoute.DisableAfterConsecutiveErrorCount = Convert.ToInt32(DisableAfterConsecutiveErrorCount_OINumericUpDown.Value);
			CurrentRoute.DisablingSendEmail = DisablingSendEmail_CheckBox.Checked;
			CurrentRoute.DisablingEmailAddresses = DisablingEmailAddresses_TextBox.Text;
			CurrentRoute.DisablingEmailSubject = DisablingEmailSubject_TextBox.Text;
			CurrentRoute.DisablingEmailMessage = DisablingEmailMessage_TextBox.Text;

			return true;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return false;
		}
	}

	/// <summary>
	/// Writes the exception rule names and the large-file handling choice into the route.
	/// </summary>
	private void SaveExceptionRuleMappingsToRoute(RouteConfiguration route)
	{
		// Index 0 and no selection (-1) are both stored as an empty rule name. Any later entry
		// stores its text.
		route.GeneralExceptionsRule = GeneralExceptionsRule_ComboBox.SelectedIndex <= 0 ? string.Empty : GeneralExceptionsRule_ComboBox.Text;
		route.KfiExceptionsRule = KfiExceptionRules_ComboBox.Text;
		route.UploadExceptionsRule = UploadExceptionRules_ComboBox.Text;
		route.LargeDocumentHandling.MoveLargeFilesTarget = _largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text];
		// The rule name is written when the target is IntoRule or a rule name is already stored.
		// For any other target with no stored name, it stays empty.
		if (route.LargeDocumentHandling.MoveLargeFilesTarget == MoveLargeFilesTarget.IntoRule
			|| !string.IsNullOrEmpty(route.LargeDocumentHandling.MoveLargeFilesUsingRule))
		{
			route.LargeDocumentHandling.MoveLargeFilesUsingRule = MoveLargeFilesTargetRule_ComboBox.Text;
		}
	}

	/// <summary>
	/// Saves the cascading tab and may change which route the app configuration treats as the
	/// primary service route.
	/// </summary>
	private bool SaveCascadingSettings()
	{
		var result = false;

		try
		{
			FormUtil.SetTextBoxIfBlank(ImportDocumentLimit_Textbox, "0");

			// A combo text that matches no route gives a reference with an empty Name and an empty
			// Uid.
			var cascadedRoute = _appContext.AppConfig.Routes.ItemOrNullByName(CascadedRoutes_ComboBox.Text);
			CurrentRoute.CascadedRoute = new NamedObjectReference<RouteConfiguration>
			{
				Name = cascadedRoute?.Name ?? string.Empty,
				Uid = cascadedRoute?.Meta.Uid ?? string.Empty
			};
			CurrentRoute.CascadedRouteImportDocLimit = int.Parse(ImportDocumentLimit_Textbox.Text);
			// If the box is checked, this route becomes primary unless it already is. If it is
			// unchecked, the setting is cleared only when it points at this route, so another
			// route stays primary.
			if (InitialServiceRoute_CheckBox.Checked)
			{
				if (!IsInitialServiceRoute(CurrentRoute))
				{
					_logger.LogInformation("Setting primary service route = {name}", CurrentRoute.Name);
					_appContext.AppConfig.InitialServiceRoute = new NamedObjectReference<RouteConfiguration>
					{
						Name = CurrentRoute.Name ?? string.Empty, 
						Uid = CurrentRoute.Meta.Uid ?? string.Empty
					};
				}
			}
			else if (IsInitialServiceRoute(CurrentRoute))
			{
				_logger.LogInformation("Clearing primary service route setting");
				_appContext.AppConfig.InitialServiceRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
			}

			result = true;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

		return result;
	}

	/// <summary>
	/// A match on either the name or the Uid counts, and both are compared ignoring case under the
	/// current culture.
	/// </summary>
	private bool IsInitialServiceRoute(RouteConfiguration route)
	{
		return string.Equals(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, StringComparison.CurrentCultureIgnoreCase)
				|| string.Equals(_appContext.AppConfig.InitialServiceRoute.Uid, CurrentRoute.Meta.Uid, StringComparison.CurrentCultureIgnoreCase);
	}

	//-----------------------------------------------------------------------

	private string[] GetLicensedRotateOptions()
	{
		// The eight fixed options always come first. The OCR and BCR options are appended only
		// when licensed, so combo positions for the fixed options never shift.
		var array = new List<string> { "(None)", ROTATE_90, ROTATE_180, ROTATE_270, ROTATE_PORTRAIT_LEFT, ROTATE_PORTRAIT_RIGHT, ROTATE_LANDSCAPE_LEFT, ROTATE_LANDSCAPE_RIGHT };
		if (_appContext.License.LicensedForAdvancedOcr)
			array.Add(ROTATE_OCR);
		if (_appContext.License.LicensedForBcr)
			array.Add(ROTATE_BCR);

		return array.ToArray();
	}

	/// <summary>
	/// The reverse of RotationMethodValueFromString. Any enum value not listed shows as "(None)".
	/// </summary>
	private static string RotationMethodStringFromValue(RotationMethods rotate_type)
	{
		switch (rotate_type)
		{
			case RotationMethods.None:
				return "(None)";
			case RotationMethods.Rotate90:
				return ROTATE_90;
			case RotationMethods.Rotate180:
				return ROTATE_180;
			case RotationMethods.Rotate270:
				return ROTATE_270;
			case RotationMethods.RotatePortraitLeft:
				return ROTATE_PORTRAIT_LEFT;
			case RotationMethods.RotatePortraitRight:
				return ROTATE_PORTRAIT_RIGHT;
			case RotationMethods.RotateLandscapeLeft:
				return ROTATE_LANDSCAPE_LEFT;
			case RotationMethods.RotateLandscapeRight:
				return ROTATE_LANDSCAPE_RIGHT;
			case RotationMethods.RotateUsingOcr:
				return ROTATE_OCR;
			case RotationMethods.RotateUsingBcr:
				return ROTATE_BCR;
			default:
				return "(None)";
		}
	}

	/// <summary>
	/// Text that matches no option, including null, maps to None, so a round trip with the method
	/// above keeps every listed value.
	/// </summary>
	private static RotationMethods RotationMethodValueFromString(string rotate_type_name)
	{
		switch (rotate_type_name)
		{
			case "(None)":
				return RotationMethods.None;
			case ROTATE_90:
				return RotationMethods.Rotate90;
			case ROTATE_180:
				return RotationMethods.Rotate180;
			case ROTATE_270:
				return RotationMethods.Rotate270;
			case ROTATE_PORTRAIT_LEFT:
				return RotationMethods.RotatePortraitLeft;
			case ROTATE_PORTRAIT_RIGHT:
				return RotationMethods.RotatePortraitRight;
			case ROTATE_LANDSCAPE_LEFT:
				return RotationMethods.RotateLandscapeLeft;
			case ROTATE_LANDSCAPE_RIGHT:
				return RotationMethods.RotateLandscapeRight;
			case ROTATE_OCR:
				return RotationMethods.RotateUsingOcr;
			case ROTATE_BCR:
				return RotationMethods.RotateUsingBcr;
			default:
				return RotationMethods.None;
		}
	}

	/// <summary>
	/// Returns the subfolder depth: 0 for none, 1 for one level, and -1 for all levels. When no
	/// button is checked it returns 0.
	/// </summary>
	private int GetSelectedImportFolderDepthOption()
	{
		if (IncludeSubfoldersNone_RadioButton.Checked) return 0;
		if (IncludeSubfoldersFirstLevel_RadioButton.Checked) return 1;
		if (IncludeSubfoldersAll_RadioButton.Checked) return -1;
		return 0;
	}

	/// <summary>
	/// The buttons are tested in this order, and with none checked detection is disabled.
	/// </summary>
	private int GetSelectedSeparatorMethodOption()
	{
		if (DetectionFixedPageCount_RadioButton.Checked) return (int)DocumentDetectionMode.PagesPerDocument;
		if (DetectionSeparatorPages_RadioButton.Checked) return (int)DocumentDetectionMode.SeparatorPage;
		if (DetectionBarcode_RadioButton.Checked) return (int)DocumentDetectionMode.Barcode;
		return (int)DocumentDetectionMode.DetectionDisabled;
	}

	private void UpdateInitialServiceRouteCheckBox()
	{
		// Plain text is shown when no primary route is set or the box is checked. Otherwise the
		// current primary's name is added when it differs by name from this route. When it matches
		// and the box is unchecked, the text is left as it was.
		if (string.IsNullOrEmpty(_appContext.AppConfig.InitialServiceRoute.Name) || InitialServiceRoute_CheckBox.Checked)
			InitialServiceRoute_CheckBox.Text = "Primary Service Route";
		else if (string.Compare(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, true) != 0)
			InitialServiceRoute_CheckBox.Text = "Primary Service Route (currently set to " + _appContext.AppConfig.InitialServiceRoute.Name + ")";
	}

	private void UpdateKfiCascadedUploadTextBox()
	{
		try
		{
			var kfi_name = KFI_ComboBox.Text;
			// If the KFI name is not found, the upload text box keeps its previous value.
			var kfi = _appContext.AppConfig.Kfis[kfi_name];

			if (kfi is not null)
			{
				_logger.LogDebug("Updating KfiCascadedUpload_Textbox value");
				KfiCascadedUpload_Textbox.Text = kfi.Upload.Name;
			}

			// While the form is loading, the enable step is skipped.
			if (!_isLoading)
				EnableModeTabControls();
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	//-----------------------------------------------------------------------

	private void EnableMainControls()
	{
		try
		{
			// The default route cannot be renamed or deleted.
			RenameRoute_Button.Enabled = RouteName_ComboBox.Text != ApplicationConstants.DEFAULT_ITEM;
			DeleteRoute_Button.Enabled = RouteName_ComboBox.Text != ApplicationConstants.DEFAULT_ITEM;
		}
		catch(Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void EnableModeTabControls()
	{
		try
		{
			// Each combo item carries its own tab page, license flag and tooltip, so licensing is
			// decided by the item.
			var selectedValue = RoutingMode_ComboBox.SelectedItem as RoutingModeComboBoxItem;
			if (selectedValue is not null)
			{
				RouteModes_TabControl.SelectedTab = selectedValue.TabPage;
				RouteModes_TabControl.Enabled = selectedValue.IsLicensed;
				RouteModeNotLicensed_Label.Visible = !selectedValue.IsLicensed;
				Main_ToolTip.SetToolTip(RouteModes_TabControl, selectedValue.Tooltip);

				var upload_licensed = _appContext.License.LicensedForUploadRouting;
				KfiUpload_Label.Enabled = upload_licensed;
				KfiUpload_ComboBox.Enabled = upload_licensed;

				// The cascaded upload row is shown only when UpdateKfiCascadedUploadTextBox has
				// put a name in the text box, so that method should run before this one.
				var cascaded_licensed = !string.IsNullOrEmpty(KfiCascadedUpload_Textbox.Text);
				KfiCascadedUpload_Label.Visible = cascaded_licensed;
				KfiCascadedUpload_Textbox.Visible = cascaded_licensed;
				OverrideKfiFieldProcessing_CheckBox.Enabled = SelectedRouteMode == RoutingModes.KfiProcessing;
			}
			else
			{
				// With no mode selected, the tab control is cleared and locked, and the
				// not-licensed label doubles as a prompt.
				RouteModes_TabControl.SelectedTab = null;
				RouteModes_TabControl.Enabled = false;
				RouteModeNotLicensed_Label.Visible = true;
				Main_ToolTip.SetToolTip(RouteModes_TabControl, "Select a route mode.");
			}
		}
		catch(Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void ShowTabPages()
	{
		// Drawing is suspended while tabs are shown and resized. ResumeDrawing sits after the
		// catch, so it also runs when an exception is logged.
		SuspendDrawing();
		try
		{
			Main_TabControl.ShowTab(Mode_TabPage);
			Main_TabControl.ShowTab(Ocr_TabPage);
			Main_TabControl.ShowTab(Import_TabPage);
			Main_TabControl.ShowTab(Enhancement_TabPage);
			Main_TabControl.ShowTab(Profiling_TabPage);
			Main_TabControl.ShowTab(Rules_TabPage);
			Main_TabControl.ShowTab(Logging_TabPage);
			Main_TabControl.ShowTab(Cascading_TabPage);
			Main_TabControl.ShowTab(Processing_TabPage);
			Main_TabControl.ShowTab(Schedule_TabPage);
			Main_TabControl.ShowTab(Identifiers_TabPage);

			foreach (TabPage tabPage in Main_TabControl.TabPages)
			{
				// Each tab's header is grown to 1.35 times its measured text but is never shrunk.
				// For example, text 20 pixels high needs a header 27 pixels high.
				var tabStringWidthHeight = tabPage.CreateGraphics().MeasureString(tabPage.Text, tabPage.Font);
				if ((int)tabStringWidthHeight.Height * 1.35 > Main_TabControl.ItemSize.Height)
					Main_TabControl.ItemSize = new System.Drawing.Size(Main_TabControl.ItemSize.Width, (int)(tabStringWidthHeight.Height * 1.35));
				if ((int)tabStringWidthHeight.Width * 1.35 > Main_TabControl.ItemSize.Width)
					Main_TabControl.ItemSize = new System.Drawing.Size((int)(tabStringWidthHeight.Width * 1.35), Main_TabControl.ItemSize.Height);
			}
		}
		catch(Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
		ResumeDrawing();
	}

	private void EnableEnhancementTabControls()
	{
		try
		{
			// Removing extra separators only applies when documents are split on separator pages.
			InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Enabled = DetectionSeparatorPages_RadioButton.Checked;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void EnableProfilingTabControls()
	{
		try
		{
			// The separator settings, the fixed page count and the barcode settings are each
			// enabled only under their own detection mode.
			SeparatorWhitePercent_Label.Enabled = DetectionSeparatorPages_RadioButton.Checked;
			SeparatorWhitePercent_NumericUpDown.Enabled = DetectionSeparatorPages_RadioButton.Checked;
			SeparatorPageSearchPercent_Label.Enabled = DetectionSeparatorPages_RadioButton.Checked;
			SeparatorPageSearchPercent_NumericUpDown.Enabled = DetectionSeparatorPages_RadioButton.Checked;
			FixedPageCount_TextBox.Enabled = DetectionFixedPageCount_RadioButton.Checked;
			BarcodeDetectionSettings_Button.Enabled = DetectionBarcode_RadioButton.Checked;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void EnableRulesTabControls()
	{
		try
		{
			// The default rule cannot be deleted and takes no keywords. Ordering needs at least
			// two rules.
			DeleteRule_Button.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
			OrderRules_Button.Enabled = RuleNames_ComboBox.Items.Count > 1;

			KeywordMatchList_TableLayoutPanel.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
			KeywordExclusionList_TableLayoutPanel.Enabled = RuleNames_ComboBox.Text != ApplicationConstants.DEFAULT_RULE;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void EnableLoggingTabControls()
	{
		try
		{
			var route_mode = SelectedRouteMode;
			// Some settings apply to KFI mode only, while the upload exception and auto-disable
			// settings apply to both KFI and cascaded modes.
			var enable_kfi = route_mode == RoutingModes.KfiProcessing;
			var enable_cascade = route_mode == RoutingModes.CascadedRoute;

			KfiExceptionRule_Label.Enabled = enable_kfi;
			KfiExceptionRules_ComboBox.Enabled = enable_kfi;
			UploadExceptionRule_Label.Enabled = enable_kfi | enable_cascade;
			UploadExceptionRules_ComboBox.Enabled = enable_kfi | enable_cascade;

			Create_Label.Enabled = enable_kfi;
			KfiExceptionOutput_ComboBox.Enabled = enable_kfi;

			DisableAfterConsecutiveErrorCount_Label.Enabled = enable_kfi | enable_cascade;
			DisableAfterConsecutiveErrorCount_OINumericUpDown.Enabled = enable_kfi | enable_cascade;
			DisablingSendEmail_CheckBox.Enabled = enable_kfi | enable_cascade;
			DisablingEmailAddresses_Label.Enabled = enable_kfi | enable_cascade;
			DisablingEmailAddresses_TextBox.Enabled = enable_kfi | enable_cascade;
			DisablingEmailSubject_Label.Enabled = enable_kfi | enable_cascade;
			DisablingEmailSubject_TextBox.Enabled = enable_kfi | enable_cascade;
			DisablingEmailMessage_Label.Enabled = enable_kfi | enable_cascade;
			DisablingEmailMessage_TextBox.Enabled = enable_kfi | enable_cascade;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	private void EnableScheduleTabControls()
	{
		try
		{
			// Remove is offered only when the grid has at least one row.
			RemoveSchedule_Button.Enabled = Schedule_Grid.Rows.Count > 0;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}

	//-----------------------------------------------------------------------

	private bool ReadInputLine(string input_line, out string[] field_values)
	{
		var result = false;
		field_values = Array.Empty<string>();

		try
		{
			// A null line, an empty line or a line without a comma is skipped with a warning shown
			// to the user, and the method returns false with an empty array.
			if (string.IsNullOrEmpty(input_line) || !input_line.Contains(","))
			{
				LoggingNotification.LogWarningAndShowUser("Skipping line, invalid format: " + input_line, string.Empty);
				result = false;
			}
			else
			{
				input_line = input_line.Replace("'", string.Empty);
				input_line = input_line.Replace("\"", string.Empty);
				field_values = input_line.Split(',');
				for (int index = 0; index < field_values.Length; ++index)
				{
					if (field_values[index].Length >= 2)
					{
						field_values[index].Remove(0);
						field_values[index].Remove(field_values[index].Length - 1);
					}
				}
				return true;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			result = false;
		}
		return result;
	}
	/// <summary>
	/// Imports rules from a file chosen in a dialog. Nothing happens unless the dialog returns OK
	/// and the file exists.
	/// </summary>
	private void ImportRules()
	{
		try
		{
			// The dialog returns the file path and the column layout, and the using statement
			// disposes the dialog when the method ends.
			using var routingImportRulesForm = new RoutingImportRules_Form(_appContext, _logger);
			if (routingImportRulesForm.ShowRoutingImportRulesForm(this, out var import_file_path, out var import_columns) == DialogResult.OK && IOUtil.Exists(import_file_path))
			{
				_logger.LogInformation("Importing rules from file: {0}", import_file_path);
				// Every line, including the first, is passed to ImportRule in file order, using
				// the column layout from the dialog.
				foreach (var readAllLine in IOUtil.ReadAllLines(import_file_path))
					ImportRule(readAllLine, import_columns);
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}


}
