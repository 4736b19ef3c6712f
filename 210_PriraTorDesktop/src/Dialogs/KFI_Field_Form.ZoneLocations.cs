/*
 * Event handlers and helpers for the field editor dialog of a KFI: defining a field's zone on a
 * template image, editing ODBC output and regex replacement settings, opening the discovery,
 * markup and validation dialogs, testing checksums, and enabling or disabling dependent controls.
 * Defining a zone runs in a fixed order. The template image is resolved first, copied into the KFI
 * templates folder if it has to be browsed for. The coordinate text boxes are then packed into a
 * zone string and handed by reference to DefineZones_Form. Finally SetZoneLocations parses the
 * returned string back into the boxes. The fields _zoneFileName, _zoneLocations and
 * _zonePageNumber carry state between these steps, and several dialogs work on a deep clone of
 * CurrentField that is assigned back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Discovery.UI.WinForms;
using PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Kfis.Data;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Windows.Wpf;

namespace PriraTor.Desktop.Dialogs
{
	internal partial class KFI_Field_Form : FenveTia
	{

		/// <summary>
		/// Builds ODBC settings from the current field, limits the lookup choices to two types and
		/// turns off the output parameter and fallback search. Only when the dialog returns true
		/// are the data source, SQL statement and lookup type copied back into the field. Any
		/// exception is logged and not shown to the user.
		/// </summary>
		private void OutputODBC_Button_Click(object sender, EventArgs e)
		{
			try
			{
				var settings = KfiOdbc.CreateFieldOdbcOutputSettings(CurrentField, false, null);

				var form_options = new KFI_ODBC_Form.FormSettings();
				form_options.FormTitle = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings " +
					$"for Field {CurrentField.Index + 1} ({CurrentField.Name})";
				form_options.EnableLookupTypes = new OdbcLookupTypes[] { OdbcLookupTypes.No_SQL_Lookup,
					OdbcLookupTypes.When_Recognition_Is_Valid };
				form_options.EnableOutputParameter = false;
				form_options.AllowFallbackSearch = false;

				var lookup_result = this.ShowKFIODBCForm(settings, form_options);

				if (lookup_result == true)
				{
					// The data source is deep cloned so the field does not share the settings
					// object's instance.
					CurrentField.OutputDataSource = settings.DataSource.DeepClone();
					CurrentField.OutputOdbcSQLStatement = settings.SqlStatement;
					CurrentField.RebuildOutputOdbcLookupList = settings.LookupType;
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
		}

		/// <summary>
		/// Shows the ODBC dialog modally while a TransparentWindowEffect covers this form's handle.
		/// The dialog is disposed before the effect, and the dialog's boolean result is passed back
		/// to the caller unchanged.
		/// </summary>
		private bool ShowKFIODBCForm(OdbcLookupSettings lookup_settings, KFI_ODBC_Form.FormSettings form_options)
		{
			bool lookup_result = false;

			using (var effect = new TransparentWindowEffect(this.Handle))
			{
				using (var form = new KFI_ODBC_Form(_appContext, _eventNotifier, _logger))
				{
					_logger.LogInformation("Showing KFI ODBC form");
					lookup_result = form.ShowOdbcForm(this, _kfi, CurrentField, lookup_settings, form_options,
						_placeholderReplacer, _itemProgressFactory);
					_logger.LogInformation("Closing KFI ODBC form");
				}
			}

			return lookup_result;
		}

		private void Tag_Button_Click(object sender, EventArgs e)
		{
			using (var form = new SelectImageTags_Form(_appContext, _logger))
			{
				form.ShowDialog(this, out var selected_tags, _appContext.AppConfig.LastSampleTagImage);
				// Each selected tag is wrapped as <<TAG=name>> and the results are joined with no
				// separator, so tags A and B give <<TAG=A>><<TAG=B>>. With no tags the string is
				// empty and nothing is inserted.
				var text_to_add = string.Join(string.Empty, selected_tags.Select(t => "<<TAG=" + t + ">>"));

				if (!string.IsNullOrEmpty(text_to_add))
				{
					CustomExtract_TextBox.InsertText(text_to_add);
				}
			}
		}

		/// <summary>
		/// Requires a template to be chosen on the Template tab. Without one, the user is warned
		/// and no zone dialog opens.
		/// </summary>
		private void ZoneDefineZone_Button_Click(object sender, EventArgs e)
		{
			bool continue_to_define_zones = true;

			using (var open_file_dialog = new OpenFileDialog())
			{
				try
				{
					// This checks the stored TemplatePath value itself, while GetTemplatePath
					// below resolves the full path that is checked on disk.
					if (string.IsNullOrEmpty((string)_kfi.TemplatePath))
					{
						LoggingNotification.LogWarningAndShowUser("Please use the Template tab to choose the template first.", string.Empty);
						continue_to_define_zones = false;
					}

					if (continue_to_define_zones)
					{
						// load master file: check if file exists.
						string template_path = _kfi.GetTemplatePath(_appContext);
						// A null resolved path is treated as a missing file, which leads to the
						// browse dialog.
						if (!File.Exists(template_path ?? string.Empty))
						{
							if (string.IsNullOrEmpty((string)_kfi.TemplatePath) == false)
							{
								LoggingNotification.LogWarningAndShowUser("The template file " + _kfi.GetTemplatePath(_appContext) + " can no longer be found.", string.Empty);
							}

							// open the browse dialog if the file doesn't exist.
							open_file_dialog.Title = "Browse and select the KFI Master Form";
							open_file_dialog.DefaultExt = ".tif";
							open_file_dialog.Filter = "TIFF Images|*.tif";
							open_file_dialog.FilterIndex = 0;
							open_file_dialog.RestoreDirectory = true;
							open_file_dialog.Multiselect = false;
							open_file_dialog.CheckFileExists = true;
							open_file_dialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);

							if (open_file_dialog.ShowDialog() == DialogResult.OK)
							{
								// The chosen image is stored in the KFI templates folder under the
								// KFI name, so a KFI named Invoice uses Invoice.tif there. If a
								// different file already exists at that path, File.Copy throws,
								// the catch logs it and no zone dialog opens.
								template_path = Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfi.Name + ".tif");

								// Copy the file if it doesn't exist in the expected location.
								if (open_file_dialog.FileName != template_path)
								{
									File.Copy(open_file_dialog.FileName, template_path);
									LoggingNotification.LogInformationAndShowUser("The file has been copied to " + template_path, string.Empty);
								}

								// If the browse dialog is cancelled, _zoneFileName keeps its
								// earlier value and the zone dialog still opens below.
								_zoneFileName = template_path;
								TemplateName_Label.Text = template_path;
							}
						}
						else
						{
							// if we are in viewer mode then used the current document for the zone locator 
							if (string.IsNullOrEmpty(_debugImageFilePath))
							{
								_zoneFileName = _kfi.GetTemplatePath(_appContext);
							}
							else
							{
								_zoneFileName = _debugImageFilePath ?? string.Empty;
							}
						}

						// ensure default values of 0 are set to input fields.
						FormUtil.SetTextBoxIfBlank(Page_TextBox, "1");

						// The page box is filled with 1 first so that a blank box parses.
						// Non-numeric text throws a FormatException, which the catch logs.
						_zonePageNumber = int.Parse(Page_TextBox.Text);
						FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
						FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
						FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
						FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
						// Captures the current coordinates, including HR and VR, as the starting
						// zone string for the dialog.
						_zoneLocations = GetZoneLocations();

						// The dialog may rewrite _zoneLocations and _zonePageNumber through ref
						// parameters. SetZoneLocations must run afterwards to push those values
						// back into the text boxes.
						OpenDefineZonesForm();

						SetZoneLocations();
					}
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, ex.ToString());
				}
			}
		}

		/// <summary>
		/// The dialog edits a deep clone of the current field, so a cancel leaves CurrentField
		/// untouched and OK replaces it. The page number and zone string are passed by ref and may
		/// change whatever the result. The resulting values are logged and this form is brought
		/// back to the front.
		/// </summary>
		private void OpenDefineZonesForm()
		{
			using (var form = new DefineZones_Form(_appContext, _eventNotifier, _memoryServices, _logger))
			{
				using (var effect = new TransparentWindowEffect(this.Handle))
				{
					_logger.LogInformation("Showing Define_Zones form");

					var field_config = CurrentField.DeepClone();
					if (form.ShowDialog(this, TemplateConfigurationTypes.KFI_Field_Type,
						false, _kfi, field_config, ref _zonePageNumber, _zoneFileName,
						ref _zoneLocations, _debugImageFilePath, _placeholderReplacer, _itemProgressFactory,
						_activeViewerDocument) == DialogResult.OK)
					{
						CurrentField = field_config;
					}


					_logger.LogInformation("Define_Zones form closed");
				}

				_logger.LogInformation("ZoneLocations=" + _zoneLocations);
				_logger.LogInformation(string.Format("ZonePagNumber={0}", _zonePageNumber));
				_logger.LogInformation("ZoneFileName=" + _zoneFileName);

				this.BringToFront();
			}
		}

		/// <summary>
		/// Blank coordinate boxes are filled with 0, then the six values are packed as
		/// left,top,right,bottom,hr,vr with a trailing colon. For example, 10, 20, 300, 80, 0, 0
		/// gives 10,20,300,80,0,0: and SetZoneLocations treats the colon as the zone separator.
		/// </summary>
		private string GetZoneLocations()
		{
			// ensure default values of 0 are set to input fields.
			FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(HR_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(VR_TextBox, "0");

			return Left_TextBox.Text + ',' + Top_TextBox.Text + ',' + Right_TextBox.Text + ',' + Bottom_TextBox.Text +
				',' + HR_TextBox.Text + ',' + VR_TextBox.Text + ':';
		}

		/// <summary>
		/// Parses _zoneLocations back into the coordinate boxes and, when a zone exists, offers the
		/// recognition types and enables the position override controls. A null or empty string
		/// resets everything instead. The wait cursor is restored in the finally block even if
		/// parsing throws.
		/// </summary>
		private void SetZoneLocations()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (_zoneLocations != null && !string.IsNullOrEmpty(_zoneLocations))
				{
					// Removes one trailing colon so the split below does not end in an empty
					// entry, turning 10,20,300,80,0,0: into 10,20,300,80,0,0.
					if (_zoneLocations.Trim().EndsWith(":"))
					{
						_zoneLocations = _zoneLocations.Substring(0, _zoneLocations.Trim().Length - 1);
					}

					// Several zones are separated by colons, so 1,2,3,4,0,0:5,6,7,8,0,0 yields two
					// entries, and only the last one is read below.
					var parsed_zone_locations = _zoneLocations.Split(new[] { ':' });

					// at the moment this procedure is only need for a 1 on 1 relationship between field & zone.
					// for more complex relationship a 2 level loop is required.
					if (parsed_zone_locations.Length > 0 && !string.IsNullOrEmpty(parsed_zone_locations[parsed_zone_locations.Length - 1]))
					{
						// Only the first four values are used, so HR and VR are ignored here. Zero
						// or negative values become 0, so -5 is shown as 0. Fewer than four values
						// or non-numeric text throws, and the catch logs it.
						var locations = parsed_zone_locations[parsed_zone_locations.Length - 1].Split(new[] { ',' });
						Left_TextBox.Text = int.Parse(locations[0]) > 0 ? locations[0] : "0";
						Top_TextBox.Text = int.Parse(locations[1]) > 0 ? locations[1] : "0";
						Right_TextBox.Text = int.Parse(locations[2]) > 0 ? locations[2] : "0";
						Bottom_TextBox.Text = int.Parse(locations[3]) > 0 ? locations[3] : "0";
					}

					// make sure there are co-ordinates and the recognition tabs to select from are available.
					if (Left_TextBox.Text != "0" && Top_TextBox.Text != "0" && Right_TextBox.Text !=
						"0" && Bottom_TextBox.Text != "0")
					{
						if (!RecognitionType_ComboBox.Items.Contains(OCR_TAB_NAME))
						{
							RecognitionType_ComboBox.Items.Add(OCR_TAB_NAME);
						}

						if (!RecognitionType_ComboBox.Items.Contains(OMR_TAB_NAME))
						{
							RecognitionType_ComboBox.Items.Add(OMR_TAB_NAME);
						}

						if (!RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME))
						{
							RecognitionType_ComboBox.Items.Add(ICR_TAB_NAME);
						}

						if (!RecognitionType_ComboBox.Items.Contains(BCR_TAB_NAME))
						{
							RecognitionType_ComboBox.Items.Add(BCR_TAB_NAME);
						}

						if (!RecognitionType_ComboBox.Items.Contains(LINE_MARK_RECOGNITION_TAB_NAME))
						{
							RecognitionType_ComboBox.Items.Add(LINE_MARK_RECOGNITION_TAB_NAME);
						}

						// Zone Override controls
						OverrideZonePosition_Label.Enabled = true;
						// Set page field using zone scanning detection
						Page_TextBox.Text = _zonePageNumber.ToString();
						PositionRelativeToCorner_CheckBox.Enabled = true;
						PositionRelativeToZone_CheckBox.Enabled = true;
						PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
					}
				}
				else
				{
					ResetZoneLocations();
				}

				Template_ImageXView.Refresh();

				EnableDisableTestButton();
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Zeros the four coordinates, sets the page to 1, removes the five recognition types and
		/// disables and unchecks the position override controls. HR and VR are left as they are.
		/// </summary>
		private void ResetZoneLocations()
		{
			Left_TextBox.Text = "0";
			Top_TextBox.Text = "0";
			Right_TextBox.Text = "0";
			Bottom_TextBox.Text = "0";

			// disable Recognition tabs
			if (RecognitionType_ComboBox.Items.Contains(OCR_TAB_NAME))
			{
				RecognitionType_ComboBox.Items.Remove(OCR_TAB_NAME);
			}

			if (RecognitionType_ComboBox.Items.Contains(OMR_TAB_NAME))
			{
				RecognitionType_ComboBox.Items.Remove(OMR_TAB_NAME);
			}

			if (RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME))
			{
				RecognitionType_ComboBox.Items.Remove(ICR_TAB_NAME);
			}

			if (RecognitionType_ComboBox.Items.Contains(BCR_TAB_NAME))
			{
				RecognitionType_ComboBox.Items.Remove(BCR_TAB_NAME);
			}

			if (RecognitionType_ComboBox.Items.Contains(LINE_MARK_RECOGNITION_TAB_NAME))
			{
				RecognitionType_ComboBox.Items.Remove(LINE_MARK_RECOGNITION_TAB_NAME);
			}

			// Disable Zone Override controls
			OverrideZonePosition_Label.Enabled = false;
			Page_TextBox.Text = "1";
			PositionRelativeToCorner_CheckBox.Enabled = false;
			PositionRelativeToCorner_CheckBox.Checked = false;
			PositionRelativeToZone_CheckBox.Enabled = false;
			PositionRelativeToZone_CheckBox.Checked = false;
			PositionRelativeToZone_ComboBox.Enabled = false;
		}

		/// <summary>
		/// Clears the zone the same way an empty zone string does.
		/// </summary>
		private void ZoneReset_Button_Click(object sender, EventArgs e)
		{
			ResetZoneLocations();
		}

		private void OpenDiscoveryForm()
		{
			using (var effect = new TransparentWindowEffect(this.Handle))
			{
				// We need to save the settings to the object, because the Discovery
				// Dialog doesn't operate directly on the kfi entity.
				SaveDiscoverySettings();

				// The discovery editor works on this clone. After it closes, the clone is stored
				// at _currentFieldIndex in _kfi.Fields whatever the dialog returned, because the
				// ShowDialog result is not checked.
				var field = CurrentField.DeepClone();

				// Passes the viewer document only when it belongs to this KFI, and null otherwise.
				var activeDoc = ActiveViewerDocumentForKfiOrNull();

				_logger.LogInformation("Showing Discovery Settings Editor");

				var repo = DiscoveryUIServices
					.Instance
					.CreateProfileRepositoryFactoryForUI(_appContext, _logger)
					.Create(field);

				// Places the editor window centered over this form.
				var topStartOptions = new WindowPositionFromSettings(_appContext.ConfigFile,
					this.Handle, _logger, WindowStartPositions.CenterOwner, null);

				new DiscoverySettingsPresenter(_kfi,
					field, repo, _placeholderReplacer, KfiClipboardData.Instance, _itemProgressFactory,
					_appContext, ApplicationInstance.ApplicationInfo, activeDoc, _eventNotifier,
					 topStartOptions, _memoryServices, _logger).ShowDialog();

				_kfi.Fields[_currentFieldIndex] = field;

				_logger.LogInformation("Closing Discovery Settings Editor");
			}
		}

		
		/// <summary>
		/// Returns the active viewer document only when it has a KFI whose Uid equals this KFI's
		/// Meta.Uid, compared ignoring case under the current culture. It returns null when there
		/// is no document, no KFI on the document, or a different KFI.
		/// </summary>
		private ActiveViewerDocument ActiveViewerDocumentForKfiOrNull()
		{
			if (_activeViewerDocument == null || _activeViewerDocument.Kfi == null)
			{
				return null;
			}

			if (string.Equals(_activeViewerDocument.Kfi.Uid, _kfi.Meta.Uid, 
				StringComparison.CurrentCultureIgnoreCase))
			{
				return _activeViewerDocument;
			}

			return null;
		}


		private void TestChecksum_Button_Click(object sender, EventArgs e)
		{
			// The combo box index is cast directly to the enum, so the item order must match the
			// enum values. An index of -1 gives a value that the switch in TestModuloValue does
			// not handle, leaving the prompt and title empty.
			var checksum_type = (ChecksumValidationTypes)BarcodeChecksumValidationType_ComboBox.SelectedIndex;
			TestModuloValue(checksum_type, Modulo_TextBox.Text, WeightingMask_TextBox.Text);
		}

		private void TestModuloValue(ChecksumValidationTypes checksum_validation_type, string modulo_value, string weighting_mask)
		{
			// -1 is passed to ToInt32 as the fallback value for the modulo number.
			int modulo_number = ToInt32(modulo_value, -1);
			// The prompt's digit counts come from the weighting mask length. A five-character mask
			// asks for 6 digits to test a value or 5 to calculate a checksum.
			int data_length = weighting_mask.Length;
			string title = string.Empty;
			string message = string.Empty;
			string test_string = string.Empty;
			bool validate_string_can_be_blank = false;

			// Any other checksum type leaves the title and message empty and takes the
			// calculate-or-validate path described below.
			switch (checksum_validation_type)
			{
				case ChecksumValidationTypes.Modulo_10:
					title = "Modulo Checksum Tester/Calculator";
					message = $"To test a value, enter {data_length + 1} digits (data + checksum)" +
						$"\n\nTo calculate a checksum, enter {data_length} digits (data only).";
					break;
				case ChecksumValidationTypes.Luhn:
					title = "Luhn Checksum Tester/Calculator";
					message = "To test a value, enter number + checksum (i.e. 4564+5)." +
						"\n\nTo calculate a checksum, enter number only (i.e. 4564).";
					break;
				case ChecksumValidationTypes.ABN:
					title = "ABN Checksum Tester";
					message = "Enter an Australian Business Number (ABN) to validate.";
					validate_string_can_be_blank = true;
					break;
				case ChecksumValidationTypes.IRD:
					title = "IRD Checksum Tester";
					message = "Enter a New Zealand GST Number (IRD) to validate.";
					validate_string_can_be_blank = true;
					break;
			}

			if (InputBox_Dialog.InputBox(message, title, ref test_string) == DialogResult.OK)
			{
				if (string.IsNullOrEmpty(test_string))
				{
					LoggingNotification.LogWarningAndShowUser("Input text cannot be blank.", title);
					return;
				}
				else if (validate_string_can_be_blank || test_string.Contains("+"))
				{
					try
					{
						if (!validate_string_can_be_blank)
						{
							test_string = test_string.Replace("+", string.Empty);
						}

						// Validation and calculation errors are caught separately and shown to the
						// user with the exception message.
						if (ChecksumUtil.IsChecksumValid(checksum_validation_type, test_string, _logger, modulo_number, weighting_mask))
						{
							LoggingNotification.LogInformationAndShowUser("Checksum is valid", title);
						}
						else
						{
							LoggingNotification.LogWarningAndShowUser("Checksum is invalid", title);
						}
					}
					catch (Exception ex)
					{
						LoggingNotification.LogWarningAndShowUser("Checksum validation error: " + ex.Message, title);
					}
				}
				else
				{
					try
					{
						var checksum = ChecksumUtil.GetChecksum(checksum_validation_type, test_string, modulo_number, weighting_mask);

						LoggingNotification.LogInformationAndShowUser("Checksum is " + checksum, string.Empty);
					}
					catch (Exception ex)
					{
						LoggingNotification.LogWarningAndShowUser("Get checksum error: " + ex.Message, title);
					}
				}
			}
		}

		/// <summary>
		/// Same checksum tester as the barcode one, but driven by the input-validation controls.
		/// </summary>
		private void InputTestChecksum_TextBox_Click(object sender, EventArgs e)
		{
			var checksum_type = (ChecksumValidationTypes)InputChecksumValidationType_ComboBox.SelectedIndex;
			TestModuloValue(checksum_type, InputModulo_TextBox.Text, InputWeightingMask_TextBox.Text);
		}

		/// <summary>
		/// This handler and the next two reset one set of red, green and blue boxes to 0.
		/// </summary>
		private void StartReset_Button_Click(object sender, EventArgs e)
		{
			StartRed_TextBox.Text = "0";
			StartGreen_TextBox.Text = "0";
			StartBlue_TextBox.Text = "0";
		}

		private void EndReset_Button_Click(object sender, EventArgs e)
		{
			EndRed_TextBox.Text = "0";
			EndGreen_TextBox.Text = "0";
			EndBlue_TextBox.Text = "0";
		}

		private void ToReset_Button_Click(object sender, EventArgs e)
		{
			ToRed_TextBox.Text = "0";
			ToGreen_TextBox.Text = "0";
			ToBlue_TextBox.Text = "0";
		}

		/// <summary>
		/// The selected replace box is split on commas into a list of entries and handed to the
		/// regex editor in input or output mode. On OK, the field's use-regex flag is taken from
		/// the options, and the box is rebuilt by joining the entries with commas after
		/// SurroundWithQuotes. On cancel, neither the box nor the flag changes.
		/// </summary>
		private void ShowRegexForm(bool using_input)
		{
			string form_title = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - " +
				$"Edit Regex for Field {_currentFieldIndex + 1} ({CurrentField.Name})";

			using (var form = new RegexEdit_Form(_appContext, _logger))
			{
				if (using_input)
				{
					var input_options = new RegexEditOptions(RegexModes.InputReplace, string.Empty,
						CurrentField.UseInputReplaceRegex,
						new List<string>(InputReplaceTextUsingRegex_TextBox.Text.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"')),
						LineEndings.CRLF);

					if (form.ShowRegexEditor(this, form_title, input_options) == DialogResult.OK)
					{
						CurrentField.UseInputReplaceRegex = input_options.UseRegexChecked;
						InputReplaceTextUsingRegex_TextBox.Text = string.Join(",", input_options.ReplaceRegexPairs.SurroundWithQuotes("\""));
					}
				}
				else
				{
					var output_options = new RegexEditOptions(RegexModes.OutputReplace, string.Empty,
						CurrentField.UseOutputReplaceRegex,
						new List<string>(OutputReplaceTextRegex_TextBox.Text.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"')),
						LineEndings.CRLF);

					if (form.ShowRegexEditor(this, form_title, output_options) == DialogResult.OK)
					{
						CurrentField.UseOutputReplaceRegex = output_options.UseRegexChecked;
						OutputReplaceTextRegex_TextBox.Text = string.Join(",", output_options.ReplaceRegexPairs.SurroundWithQuotes("\""));
					}
				}
			}
		}

		private void MarkupSettings_Button_Click(object sender, EventArgs e)
		{
			using (var dial = new FieldMarkup_Dialog(_appContext, _logger))
			{
				var config = this.CurrentField;
				// The live CurrentField is passed rather than a clone, unlike the zone and
				// discovery dialogs, and the dialog result is not checked.
				dial.ShowDialog(this, config);
			}
		}

		private void Validation_Button_Click(object sender, EventArgs e)
		{
			using (var form = new KFI_FieldValidation_Form(_appContext, _eventNotifier, _logger))
			{
				// Besides the field, the validation dialog gets the current integration and its
				// connection settings.
				form.ShowDialog(this, _kfi, CurrentField, _placeholderReplacer, _currentIntegration,
					GetIntegrationConnectionSettings(), _itemProgressFactory);
			}
		}

		/// <summary>
		/// Needs the context from an earlier test run. Without one, only a log warning is written
		/// and nothing is shown to the user.
		/// </summary>
		private void BrowseDiscoveryOCRWorkList_Button_Click(object sender, EventArgs e)
		{
			if (_lastTestKfiContext == null)
			{
				_logger.LogWarning("Unable to browse Discovery OCR words, no field processing info found");
				return;
			}

			var active_kfi_field = _lastTestKfiContext.Fields[_currentFieldIndex];

			var window = new WrappedWindowReference(this);
			var browser = new OcrWordListBrowser(_logger);
			var (result, intent) = browser.Execute(active_kfi_field, _appContext, window);

			if (result == false)
			{
				return;
			}

			// The chosen word's text goes through the same recognition validation as a test run.
			// The cleansed text and the raw text are then shown side by side.
			var sim = FieldValidation.ValidateRecognitionValue(_lastTestKfiContext,
				active_kfi_field, _placeholderReplacer, intent.Text, null, _logger);

			AfterValidation_TextBox.Text = sim.CleansedText;
			RecognitionResult_TextBox.Text = intent.Text;

			// Confidence is shown only when validation left some text. The fill box is always
			// cleared.
			if (!string.IsNullOrEmpty(AfterValidation_TextBox.Text))
			{				
				TestConfidence_TextBox.Text = intent.MinimumCharacterConfidence.ToString();
			} else {
				TestConfidence_TextBox.Text = string.Empty;
			}

			TestFill_TextBox.Text = string.Empty;
		}

		private void InputRegexEdit_Button_Click(object sender, EventArgs e)
		{
			ShowRegexForm(using_input: true);
		}

		private void OutputRegexEdit_Button_Click(object sender, EventArgs e)
		{
			ShowRegexForm(using_input: false);
		}

		/// <summary>
		/// Checking corner positioning unchecks zone positioning and whole-page search, while
		/// unchecking it changes nothing. Unchecking the zone box also fires its handler, which
		/// disables the controls that depend on it.
		/// </summary>
		private void PositionRelativeToCorner_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (PositionRelativeToCorner_CheckBox.Checked)
			{
				PositionRelativeToZone_CheckBox.Checked = false;
				SearchEntirePage_CheckBox.Checked = false;
			}
		}

		private void PositionRelativeToZone_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The reference-zone list and the move options follow the zone checkbox. Checking it
			// clears the corner and whole-page options, so at most one of the three stays checked
			// through these handlers.
			PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
			MoveZoneHorizontally_CheckBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
			MoveZoneVertically_CheckBox.Enabled = PositionRelativeToZone_CheckBox.Checked;

			if (PositionRelativeToZone_CheckBox.Checked)
			{
				PositionRelativeToCorner_CheckBox.Checked = false;
				SearchEntirePage_CheckBox.Checked = false;
			}
		}

		private void OutputAsSeparateImage_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			FieldImageMinSizeInBytes_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageMinSizeInBytes_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageOutputPath_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageOutputPath_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageOutputPath_Button.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageOutputType_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageFileName_Label.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			FieldImageFileName_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			// The custom file name controls are enabled only when the file name combo is on its
			// first entry or has no selection (index 0 or -1).
			FieldImageCustomFileName_TextBox.Enabled = OutputAsSeparateImage_CheckBox.Checked &&
				FieldImageFileName_ComboBox.SelectedIndex < 1;
			FieldImageCustomFileName_ComboBox.Enabled = OutputAsSeparateImage_CheckBox.Checked &&
				FieldImageFileName_ComboBox.SelectedIndex < 1;
			EditInSecondaryViewer_CheckBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			ExpandToWholePage_CheckBox.Enabled = OutputAsSeparateImage_CheckBox.Checked;
			// Turning off separate image output also unchecks the two dependent options. When the
			// viewer option was checked, this fires its handler and disables the caption and
			// offset controls.
			if (OutputAsSeparateImage_CheckBox.Checked == false)
			{
				EditInSecondaryViewer_CheckBox.Checked = false;
				ExpandToWholePage_CheckBox.Checked = false;
			}
		}

		private void EditInSecondaryViewer_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			ViewerCaption_Label.Enabled = EditInSecondaryViewer_CheckBox.Checked;
			ViewerCaption_TextBox.Enabled = EditInSecondaryViewer_CheckBox.Checked;
			ZoneBorderOffset_Label.Enabled = EditInSecondaryViewer_CheckBox.Checked;
			ZoneBorderOffset_TextBox.Enabled = EditInSecondaryViewer_CheckBox.Checked;
		}

		/// <summary>
		/// Unlike FixedCoordinates_RadioButton_CheckedChanged, this runs even while the form is
		/// loading, and it also refreshes the advanced recognition options.
		/// </summary>
		private void DynamicLocation_RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			SetZoneLocation();
			EnableDisableAdvancedRecognitionOptions();
		}

		/// <summary>
		/// In fixed mode the group is enabled, and the override controls are enabled only when
		/// Bottom is not 0; the other coordinates are not checked. In any other mode the page is
		/// set to 1, the coordinates are zeroed, the override controls are disabled and the
		/// template label is cleared. The recognition types are not removed here.
		/// </summary>
		private void SetZoneLocation()
		{
			if (FixedCoordinates_RadioButton.Checked)
			{
				FixedLocation_GroupBox.Enabled = true;
				if (Bottom_TextBox.Text == "0")
				{
					OverrideZonePosition_Label.Enabled = false;
					PositionRelativeToCorner_CheckBox.Enabled = false;
					PositionRelativeToCorner_CheckBox.Checked = false;
					PositionRelativeToZone_CheckBox.Enabled = false;
					PositionRelativeToZone_CheckBox.Checked = false;
					PositionRelativeToZone_ComboBox.Enabled = false;
				}
				else
				{
					OverrideZonePosition_Label.Enabled = true;
					PositionRelativeToCorner_CheckBox.Enabled = true;
					PositionRelativeToZone_CheckBox.Enabled = true;
					PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
				}
			}
			else
			{
				FixedLocation_GroupBox.Enabled = false;
				Page_TextBox.Text = "1";
				Left_TextBox.Text = "0";
				Top_TextBox.Text = "0";
				Right_TextBox.Text = "0";
				Bottom_TextBox.Text = "0";
				OverrideZonePosition_Label.Enabled = false;
				PositionRelativeToCorner_CheckBox.Enabled = false;
				PositionRelativeToCorner_CheckBox.Checked = false;
				PositionRelativeToZone_CheckBox.Enabled = false;
				PositionRelativeToZone_CheckBox.Checked = false;
				PositionRelativeToZone_ComboBox.Enabled = false;
				TemplateName_Label.Text = string.Empty;
			}
		}

		private void FixedCoordinates_RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Nothing happens while _isLoading is set. Otherwise, a switch to a non-fixed mode
			// during loading would zero the coordinates being loaded.
			if (!_isLoading)
			{
				SetZoneLocation();
			}
		}

		private void ExecuteSQLStatement_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Both the ODBC settings button and the first-page-only option follow the execute-SQL
			// checkbox.
			OutputODBC_Button.Enabled = ExecuteSQLStatement_CheckBox.Checked;
			ExecuteForFirstPageOnly_CheckBox.Enabled = ExecuteSQLStatement_CheckBox.Checked;
		}

		private void PerformBoxLineRemoval_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The line removal controls are updated only after loading has finished.
			if (!_isLoading)
			{
				UpdateLineRemovalControls();
			}
		}
	}

}
