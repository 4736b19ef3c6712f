/*
 * Fills the KFI editor form from the working copy `_kfiCopy` and moves per-index-file output
 * settings between one shared `Output_PropertyGrid` and the selected `KfiIndexFileConfiguration`.
 * `LoadKFI` sets up the template, EDRMS, grid, property-grid and exception controls, then calls
 * `SelectIndexFile(0)` when the KFI has index files. All index files share the same grid
 * properties, and `_selectedIndexFile` marks which entry the grid currently shows, with -1 meaning
 * none. `SelectIndexFile` writes the grid back into the old entry before moving the cursor and
 * loading the new entry, so the order of those three steps must be kept. The grid properties must
 * exist before any index file is loaded, because both save and load look them up by property id.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Common;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Extensions;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Services;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Kfis.Models.Kfi;
using PriraTor.Desktop.Kfis.Scanning;
using PriraTor.Desktop.Kfis.UI.TemplateDesigner.WinForms;
using PriraTor.Desktop.Kfis.UI.WinForms.Converters.DateTimes;
using PriraTor.Desktop.Kfis.UI.WinForms.EditingControls.DateTimes;
using PriraTor.Desktop.Kfis.UI.WinForms.EditorControls.OmrZones;
using PriraTor.Desktop.Kfis.Validation;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Drawing.Shapes.LineShapes;
using PriraTor.Drawing.Shapes.PolygonShapes;
using PriraTor.Drawing.Shapes.Primitives;
using PriraTor.Drawing.Shapes.TagShapes;
using PriraTor.Drawing.Styles;
using PriraTor.Drawing.Styles.AreaStyles;
using PriraTor.Drawing.Styles.AreaStyles.FillStyles;
using PriraTor.Drawing.Styles.LineStyles;
using PriraTor.Drawing.Styles.Primitives;
using PriraTor.Environment;
using PriraTor.Images;
using PriraTor.Images.Zones;
using PriraTor.Kfis.Stationary;
using PriraTor.Ocr;
using PriraTor.UI.WinForms.Controls;
using PriraTor.Uploads;
using PriraTor.Uploads.Intermediates;
using PriraTor.Windows.WinForms.Extensions;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class Kfi_Form : FenveTia
	{
		/// <summary>
		/// Rebuilds every editor control from `_kfiCopy`. Any exception is logged and swallowed, so
		/// the form can be left partly filled, but `_isLoading` is still cleared at the end.
		/// </summary>
		private void LoadKFI ()
		{
			_logger.LogInformation("Loading KFI '" + _kfiCopy.Name + "', Uid=" + _kfiCopy.Meta.Uid);

			// `_kfiFieldPositionsAltered` is cleared and `_kfiChanged` is set before loading
			// starts; `_kfiSettingsChanged` is cleared only at the very end of a load that
			// succeeds.
			_kfiFieldPositionsAltered = false;
			_kfiChanged = true;
			// Raised for the whole load and lowered after the try/catch; because the catch takes
			// every `System.Exception`, the reset is always reached.
			_isLoading = true;

			try
			{
				// A new presenter is built on every load, tied to this KFI's Uid.
				_authenticationPresenter = new IntegrationAuthenticationDialogPresenter(_appContext.ConnectorServices, _kfiCopy.Meta.Uid, _logger);

				// A null template path is turned into an empty string, so the empty checks below
				// treat it as "no template".
				TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext) ?? string.Empty;

				ChooseTemplateBrowse_Button.Enabled = true;
				// Reset is offered only when a template path is present; browsing is always
				// allowed.
				ResetTemplate_Button.Enabled = !string.IsNullOrEmpty(TemplateName_TextBox.Text);

				if (string.IsNullOrEmpty(TemplateName_TextBox.Text))
				{
					PageAlignmentOptions_GroupBox.Visible = false;
					TemplatePageNumber_ComboBox.Items.Clear();
				}
				else
				{
					// A debug image path, when set, is shown in place of the template's file name.
					if (!string.IsNullOrEmpty(_debugImageFilePath))
					{
						ImagePath_Label.Text = _debugImageFilePath;
					}
					else
					{
						ImagePath_Label.Text = Path.GetFileName(TemplateName_TextBox.Text);
					}
				
					PageAlignmentOptions_GroupBox.Visible = true;

					// Makes sure there is at least one template page before the page combo box is
					// filled and index 0 is selected; without it there might be no entry at index
					// 0.
					if (_kfiCopy.TemplatePages.Count == 0)
					{
						_kfiCopy.TemplatePages.Add(new KfiTemplatePageConfiguration());
					}
					FillTemplatePageNumberComboBox(false);
					TemplatePageNumber_ComboBox.SelectedIndex = 0;
				}

				// Determine which EDRMS we are using (if any)
				string integration_id = _kfiCopy.EdrmsIntegrationType ?? string.Empty;
				// An old stored value of "(none)" is mapped to an empty id, which matches the
				// value of the default "(none)" item created below.
				if (string.Equals(integration_id, "(none)", StringComparison.CurrentCultureIgnoreCase))
				{
					// This is no longer a valid option.
					integration_id = string.Empty;
				}

				// The default item shows "(none)" and carries an empty id, so picking it stores no
				// EDRMS integration.
				var default_item = new ValueBackedComboBoxItem<string>("(none)", string.Empty);
				var items = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(_appContext.Integrations, IntegrationFilters.Edrms, integration_id, true, default_item);

				EDRMS_ComboBox.DisplayMember = nameof(ValueBackedComboBoxItem<string>.Name);
				EDRMS_ComboBox.ValueMember = nameof(ValueBackedComboBoxItem<string>.Value);
				EDRMS_ComboBox.DataSource = items;
				// If no item's value matches the stored id (case-insensitive), the selection falls
				// back to the default item instead of staying null.
				EDRMS_ComboBox.SelectedItem = items.FirstOrDefault(item => string.Equals(item.Value, integration_id, StringComparison.CurrentCultureIgnoreCase)) ?? default_item;

				LoadEDRMSTab();
				RefreshFieldsGrid();
				RefreshOmrGrid();

				EnableGroupZoneOmrNAValues_CheckBox.Checked = _kfiCopy.EnableGroupZoneOmrNAValues;

				// Reset the output tab
				Output_PropertyGrid.Clear();

				// Show the license message for lite or evaluation installations
				if (_appContext.License.IsLite || _appContext.License.IsProEvaluation)
				{
					LicenseStatus_Label.Visible = true;
				}

				// Removes the index-file entries left from an earlier load, which sit between item
				// 0 and the separator. For example, with [current, "1", "2", separator, add,
				// delete], the separator moves from 3 to 2 to 1 and the loop stops, leaving
				// [current, separator, add, delete].
				while (IndexFile_DropDownButton.IndexOf(_indexFileMenuSeparator) > 1)
				{
					IndexFile_DropDownButton.RemoveItem(1);
				}

				if (_kfiCopy.IndexFiles.Count > 0)
				{
					// Reset before menus are built so that the later `SelectIndexFile(0)` is not
					// skipped as "already selected" and saves nothing into an index file from
					// stale grid values.
					_selectedIndexFile = -1;

					// Fill any existing menus
					Enumerable.Range(0, _kfiCopy.IndexFiles.Count).ToList().ForEach(i => AddIndexFileMenu(i));

					_indexFileMenuSeparator.Visible = true;
					_deleteIndexFileMenuItem.Visible = true;
					// With index files present, item 0 (the current-file item, renamed by
					// `LoadIndexFileProperties`) is the primary action.
					IndexFile_DropDownButton.PrimaryItem = 0;
				}
				else
				{
					// Hide the menu separator and the delete item
					_indexFileMenuSeparator.Visible = false;
					_deleteIndexFileMenuItem.Visible = false;
					// With no index files, the add item becomes the primary action and the
					// current-file item 0 is hidden, since there is nothing to show.
					IndexFile_DropDownButton.PrimaryItem = IndexFile_DropDownButton.IndexOf(_addIndexFileMenuItem);
					IndexFile_DropDownButton.HideItem(0);

					_selectedIndexFile = -1;
				}

				// Index file properties
				var idf = new KfiIndexFileConfiguration();

				// The grid was cleared above and is rebuilt here with default values; the values
				// of the selected index file are written over them afterwards by
				// `SelectIndexFile(0)`.
				Output_PropertyGrid.AddCategory(INDEX_FILE_SETTINGS_ID, INDEX_FILE_SETTINGS_DESCRIPTION, "");
				Output_PropertyGrid.AddLookupProperty(FILE_FORMAT_ID, INDEX_FILE_SETTINGS_ID, FILE_FORMAT_DESCRIPTION, INDEX_FILE_FORMATS[0], INDEX_FILE_FORMATS, INDEX_FILE_FORMATS[0], true, FILE_FORMAT_NAME);

				// `_encodingMapper` gives the display names offered in the lookup and converts
				// between those names and `IndexFileEncoding` values when saving and loading.
				var index_encodings = _encodingMapper.Lookup(IndexFileEncoding.Unset, IndexFileEncoding.Utf8).ToArray();
				var encoding_value = _encodingMapper[idf.TextEncoding];
				Output_PropertyGrid.AddLookupProperty(FILE_ENCODING_ID, INDEX_FILE_SETTINGS_ID, FILE_ENCODING_DESCRIPTION, encoding_value, index_encodings, encoding_value, true, FILE_ENCODING_NAME);

				Output_PropertyGrid.AddTextProperty(FILE_EXTENSION_ID, INDEX_FILE_SETTINGS_ID, FILE_EXTENSION_DESCRIPTION, string.Empty, "txt", TextBoxValidations.None, FILE_EXTENSION_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(FILE_ENABLED_ID, INDEX_FILE_SETTINGS_ID, FILE_ENABLED_DESCRIPTION, true, true, "true", "false", FILE_ENABLED_NAME);
				Output_PropertyGrid.Properties.AddButtonProperty(FILE_CONDITION_ID, INDEX_FILE_SETTINGS_ID, FILE_CONDITION_DESCRIPTION, "Edit", FILE_CONDITION_NAME, true, true);

				Output_PropertyGrid.AddCheckBoxProperty(USE_CUSTOM_FORMAT_ID, INDEX_FILE_SETTINGS_ID, USE_CUSTOM_FORMAT_DESCRIPTION, false, false, "true", "false", USE_CUSTOM_FORMAT_NAME);
				// The CSV options use `USE_CUSTOM_FORMAT_ID` as their parent instead of the
				// category, so they are grouped under that check box, which is expanded
				// afterwards.
				Output_PropertyGrid.AddTextProperty(CSV_SEPARATOR_ID, USE_CUSTOM_FORMAT_ID, CSV_SEPARATOR_DESCRIPTION, string.Empty, ",", TextBoxValidations.None, CSV_SEPARATOR_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(CSV_APPLY_QUOTES_ID, USE_CUSTOM_FORMAT_ID, CSV_APPLY_QUOTES_DESCRIPTION, false, false, "true", "false", CSV_APPLY_QUOTES_NAME);
				Output_PropertyGrid.AddTextProperty(CSV_GROUP_SEPARATOR_ID, USE_CUSTOM_FORMAT_ID, CSV_GROUP_SEPARATOR_DESCRIPTION, string.Empty, ",", TextBoxValidations.None, CSV_GROUP_SEPARATOR_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(CSV_LEGACY_FIXES_ID, USE_CUSTOM_FORMAT_ID, CSV_LEGACY_FIXES_DESCRIPTION, false, false, "true", "false", CSV_LEGACY_FIXES_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(CSV_USE_UPLOAD_HEADERS_ID, USE_CUSTOM_FORMAT_ID, CSV_USE_UPLOAD_HEADERS_DESCRIPTION, false, false, "true", "false", CSV_USE_UPLOAD_HEADERS_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(CSV_FIXED_WIDTH_ID, USE_CUSTOM_FORMAT_ID, CSV_FIXED_WIDTH_DESCRIPTION, false, false, "true", "false", CSV_FIXED_WIDTH_NAME);
				Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded = true;

				Output_PropertyGrid.AddCheckBoxProperty(COMBINED_OUTPUT_ID, INDEX_FILE_SETTINGS_ID, COMBINED_OUTPUT_DESCRIPTION, false, false, "true", "false", COMBINED_OUTPUT_NAME);

				Output_PropertyGrid.AddCheckBoxProperty(USE_CUSTOM_NAME_ID, INDEX_FILE_SETTINGS_ID, USE_CUSTOM_NAME_DESCRIPTION, false, false, "true", "false", USE_CUSTOM_NAME_NAME);
				// The custom name text uses `USE_CUSTOM_NAME_ID` as its parent in the same way.
				Output_PropertyGrid.AddTextProperty(CUSTOM_NAME_ID, USE_CUSTOM_NAME_ID, CUSTOM_NAME_DESCRIPTION, string.Empty, string.Empty, TextBoxValidations.None, CUSTOM_NAME_NAME);
				Output_PropertyGrid[USE_CUSTOM_NAME_ID].Expanded = true;

				Output_PropertyGrid.AddCheckBoxProperty(IGNORE_SUB_FOLDER_ID, INDEX_FILE_SETTINGS_ID, IGNORE_SUB_FOLDER_DESCRIPTION, false, false, "true", "false", IGNORE_SUB_FOLDER_NAME);
				Output_PropertyGrid.AddBrowsableProperty(OUTPUT_FOLDER_ID, INDEX_FILE_SETTINGS_ID, OUTPUT_FOLDER_DESCRIPTION, string.Empty, string.Empty, PropertyBrowseButtons.FolderBrowse, false, OUTPUT_FOLDER_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(BACKUP_ID, INDEX_FILE_SETTINGS_ID, BACKUP_DESCRIPTION, false, false, "true", "false", BACKUP_NAME);

				Output_PropertyGrid.AddCheckBoxProperty(XML_EXCLUDE_BLANKS_ID, INDEX_FILE_SETTINGS_ID, XML_EXCLUDE_BLANKS_DESCRIPTION, false, false, "true", "false", XML_EXCLUDE_BLANKS_NAME);
				// The two XPath properties use their id as the display name.
				Output_PropertyGrid.AddTextProperty(XML_IMPORT_SOURCE_XPATH, INDEX_FILE_SETTINGS_ID, "Import elements from imported XML index file", string.Empty, string.Empty, TextBoxValidations.None, XML_IMPORT_SOURCE_XPATH);
				Output_PropertyGrid.AddTextProperty(XML_IMPORT_TARGET_XPATH, INDEX_FILE_SETTINGS_ID, "Import elements from imported XML into output index file", string.Empty, string.Empty, TextBoxValidations.None, XML_IMPORT_TARGET_XPATH);

				// This must come after every index-file property has been added, because
				// `LoadIndexFileProperties` sets those properties by id. With `_selectedIndexFile`
				// at -1, nothing is saved first.
				if (_kfiCopy.IndexFiles.Count > 0)
				{
					SelectIndexFile(0);
				}

				Output_PropertyGrid.AddCheckBoxProperty(DISCARD_INDEX_FILE_ID, INDEX_FILE_SETTINGS_ID, DISCARD_INDEX_FILE_DESCRIPTION, _kfiCopy.DiscardKfiOutputFile, false, "true", "false", "Discard");
				// The discard-index-file option is shown only when it is already set on the KFI.
				Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Visible = _kfiCopy.DiscardKfiOutputFile;

				Output_PropertyGrid.AddCategory(DOCUMENT_SETTINGS_ID, DOCUMENT_SETTINGS_DESCRIPTION, "");
				Output_PropertyGrid.AddCheckBoxProperty(DISCARD_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, DISCARD_DOCUMENT_DESCRIPTION, _kfiCopy.DiscardKfiOutputImage, false, "true", "false", "Discard");
				Output_PropertyGrid.AddCheckBoxProperty(BACKUP_DELETED_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, BACKUP_DELETED_DOCUMENT_DESCRIPTION, _kfiCopy.RetainDeletedImages, true, "true", "false", BACKUP_DELETED_DOCUMENT_NAME);
				Output_PropertyGrid.AddCheckBoxProperty(DUAL_FORMAT_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, DUAL_FORMAT_DOCUMENT_DESCRIPTION, _kfiCopy.OutputBothTifFormats, false, "true", "false", DUAL_FORMAT_DOCUMENT_NAME);
				Output_PropertyGrid.AddTextProperty(FILENAME_FIELD_DELIMITER_ID, DOCUMENT_SETTINGS_ID, FILENAME_FIELD_DELIMITER_DESCRIPTION, _kfiCopy.OutputFileNameFieldDelimiter ?? string.Empty, "_", TextBoxValidations.None, FILENAME_FIELD_DELIMITER_NAME);

				Output_PropertyGrid.AddCategory(OTHER_SETTINGS_ID, OTHER_SETTINGS_DESCRIPTION, "");
				Output_PropertyGrid.AddLookupProperty(DEFAULT_COMBINED_INDEX_ID, OTHER_SETTINGS_ID, DEFAULT_COMBINED_INDEX_DESCRIPTION, GetDefaultCombinedIndexNameSource(), COMBINED_FILENAME_SOURCES, COMBINED_FILENAME_SOURCES[0], true, "");

				Output_PropertyGrid.AddCheckBoxProperty(SUPPRESS_MESSAGES_ID, OTHER_SETTINGS_ID, SUPPRESS_MESSAGES_DESCRIPTION, _kfiCopy.SuppressKfiMessages, true, "true", "false", "");
				Output_PropertyGrid.AddCheckBoxProperty(REPLACE_DATETIME_ID, OTHER_SETTINGS_ID, REPLACE_DATETIME_DESCRIPTION, _kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues, false, "true", "false", "");
				Output_PropertyGrid.AddCheckBoxProperty(RUN_VALIDATION_FIRST_ID, OTHER_SETTINGS_ID, RUN_VALIDATION_FIRST_DESCRIPTION, _kfiCopy.RunFieldValidationFirst, false, "true", "false", "");

				string upload_value = _kfiCopy.Upload.Name;
				// A named upload that is missing from the configuration is reported and dropped
				// from the displayed value only; `_kfiCopy.Upload` itself is not changed here.
				if (!string.IsNullOrEmpty(upload_value) && !_appContext.AppConfig.Uploads.ContainsName(upload_value))
				{
					// The upload no longer exists so notify and clear it (PRIRATOR-696).
					LoggingNotification.LogWarningAndShowUser(
						$"The upload '{upload_value}' referenced by this KFI no longer exists. To resolve this the upload setting has been cleared", string.Empty);
					upload_value = string.Empty;
				}
				// The lookup source starts with an empty entry, so "no upload" can be chosen,
				// followed by the configured names sorted with `NaturalSort`, ignoring case.
				string[] upload_source = [string.Empty, .. _appContext.AppConfig.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase)];

				Output_PropertyGrid.AddLookupProperty(UPLOAD_ID, OTHER_SETTINGS_ID, UPLOAD_DESCRIPTION, upload_value, upload_source, string.Empty, true, "");

				string kfi2_value = _kfiCopy.Kfi2.Name;
				// Same check for the secondary KFI: a name missing from the configured KFIs is
				// reported and blanked in the grid only.
				if (!string.IsNullOrEmpty(kfi2_value) && !_appContext.AppConfig.Kfis.ContainsName(kfi2_value))
				{
					// The KFI no longer exists so notify and clear it (PRIRATOR-729).
					LoggingNotification.LogWarningAndShowUser(
						$"The KFI '{kfi2_value}' referenced by this KFI no longer exists. To resolve this the secondary KFI setting has been cleared", string.Empty);
					kfi2_value = string.Empty;
				}
				string[] kfi2_source = [string.Empty, .. _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase)];

				Output_PropertyGrid.AddLookupProperty(SECONDARY_KFI_ID, OTHER_SETTINGS_ID, SECONDARY_KFI_DESCRIPTION, kfi2_value, kfi2_source, string.Empty, true, "");

				DisplayGroupNames_CheckBox.Checked = _kfiCopy.DisplayGroupNames;
				MaintainViewedPage_CheckBox.Checked = _kfiCopy.MaintainViewedPage;
				HighlightQuestionableValues_CheckBox.Checked = _kfiCopy.HighlightQuestionableValues;
				ShowHiddenFields_CheckBox.Checked = _kfiCopy.ShowHiddenFieldsFirstDocumentOnly;

				FormUtil.SafeComboBoxTextSelect(LabelFontSize_ComboBox, _kfiCopy.LabelFontSize.ToString(), 0);
				FormUtil.SafeComboBoxTextSelect(FontSize_ComboBox, _kfiCopy.FontSize.ToString(), 0);
				// Enum values are cast straight to combo indexes, so item order must match the
				// enum values. A value outside the item range makes the `SelectedIndex` setter
				// throw, and the outer catch then skips every remaining setting.
				DefaultViewerImagePosition_ComboBox.SelectedIndex = (int) _kfiCopy.DefaultViewerImagePosition;
				ProcessingMode_ComboBox.SelectedIndex = (int) _kfiCopy.KfiProcessingMode;
				SummaryFrameLocation_ComboBox.SelectedIndex = (int) _kfiCopy.SummaryFrameLocation;
				DisablePrint_CheckBox.Checked = _kfiCopy.DisableKfiPrint;
				DisableEmail_CheckBox.Checked = _kfiCopy.DisableKfiEmail;
				DisableDelete_CheckBox.Checked = _kfiCopy.DisableKfiDelete;
				DisableRoute_CheckBox.Checked = _kfiCopy.DisableKfiRoute;
				HideAddZonesButton_CheckBox.Checked = _kfiCopy.DisableAdhocOcrButton;
				HidePerformRecognitionButton_CheckBox.Checked = _kfiCopy.DisableRecognitionButton;
				DisableShowButton_CheckBox.Checked = _kfiCopy.DisableShowButton;
				SkipMarkupWhenRouting_CheckBox.Checked = _kfiCopy.SkipMarkupWhenRouting;
				IgnoreSubmitUntilLastField_CheckBox.Checked = _kfiCopy.IgnoreKfiSubmitUntilLastField;

				// Called after all viewer check boxes are set, so it sees the loaded values.
				EnableViewerTabControls();

				// Filter out any references to KFIs that no longer exist (PRIRATOR-707).
				IEnumerable<string> valid_data_exception_job_names = RedirectJobs.FilterValidNames(_appContext.AppConfig,
					(_kfiCopy.DataExceptionJobs ?? []).Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase));
				ListViewExtensions.Fill(DataExceptions_ListView, valid_data_exception_job_names, true, false);

				IEnumerable<string> valid_rego_exception_job_names = RedirectJobs.FilterValidNames(_appContext.AppConfig,
					(_kfiCopy.RegoExceptionJobs ?? []).Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase));
				ListViewExtensions.Fill(RegoExceptions_ListView, valid_rego_exception_job_names, true, false);

				// Exceptions Tab
				ExceptionOutputFiles_ComboBox.Items.Clear();
				// The three entries line up with `ExceptionOutputFiles` values 0, 1 and 2 used as
				// the index on the next line.
				ExceptionOutputFiles_ComboBox.Items.AddRange(new object[] { "None", "Default Index File", "Default Index and Zone Exception Files" });
				ExceptionOutputFiles_ComboBox.SelectedIndex = (int)_kfiCopy.ExceptionOutputFiles;

				AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = _kfiCopy.AutoRerouteExceptions;
				AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = _kfiCopy.AutoRerouteExceptionsOnSubmit;
				HideZones_CheckBox.Checked = _kfiCopy.HideKfiZonesDuringProcessing;

				EmailExceptionMessages_CheckBox.Checked = _kfiCopy.EmailExceptionMessages;
				EmailExceptionAddresses_TextBox.Text = _kfiCopy.EmailExceptionAddresses ?? string.Empty;

				// Clear reuse values combo box
				FormUtil.FillComboBox(
					ClearReuseFields_ComboBox,
					CLEAR_REUSE_VALUE_OPTIONS,
					true,
					false);
				// The stored enum is turned into its option text and selected by text.
				FormUtil.SafeComboBoxTextSelect(
					ClearReuseFields_ComboBox,
					ClearReuseFieldEnumToName(_kfiCopy.ClearReuseValues),
					0);
				AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = _kfiCopy.AutoRouteOnPointFailure;

				AudibleAlert_CheckBox.Checked = _kfiCopy.ValidationBeep;

				// Reached only when nothing above threw, so a failed load leaves
				// `_kfiSettingsChanged` as it was.
				_kfiSettingsChanged = false;
			}
			catch (System.Exception exception)
			{
				// Logged and not rethrown.
				_logger.LogError("{ex}", exception);
			}

			_isLoading = false;
		}

		/// <summary>
		/// Handles the per-file menu entries; each entry's `Tag` must hold the index file's
		/// position as a boxed int for the cast to succeed.
		/// </summary>
		private void SelectIndexFile_Click(object? sender, EventArgs? e)
		{
			var item = sender as ToolStripMenuItem;

			if (item != null)
			{
				int index_number = (int)item.Tag;
				SelectIndexFile(index_number);
			}
		}

		/// <summary>
		/// Switches the grid to another index file. Selecting the file already shown does nothing.
		/// Otherwise the grid is saved into the old entry before `_selectedIndexFile` changes;
		/// reversing these steps would write the old file's values into the new one.
		/// </summary>
		private void SelectIndexFile (int file_index)
		{
			try
			{
				if (_selectedIndexFile == file_index)
				{
					// Already selected
					return;
				}

				ExtractCurrentIndexFileProperties();

				_selectedIndexFile = file_index;

				LoadCurrentIndexFileProperties();
			}
			catch (Exception exception)
			{
				// Failures are logged only. If the save threw, the selection is not changed.
				_logger.LogError("{ex}", exception);
			}
		}

		private void ExtractCurrentIndexFileProperties()
		{
			// Skips the save when nothing is selected (-1) or the index is past the end of the
			// list, for example after entries were removed.
			if (_selectedIndexFile > -1 && _selectedIndexFile < _kfiCopy.IndexFiles.Count)
			{
				SaveIndexFileProperties(_kfiCopy.IndexFiles[_selectedIndexFile]);
			}
		}

		private void LoadCurrentIndexFileProperties()
		{
			// Same bounds rule as the save; an index outside the list leaves the grid as it is.
			if (_selectedIndexFile > -1 && _selectedIndexFile < _kfiCopy.IndexFiles.Count)
			{
				LoadIndexFileProperties(_kfiCopy.IndexFiles[_selectedIndexFile]);
			}
		}

		/// <summary>
		/// Copies every per-file grid property and the name text box into `index_file`. The casts
		/// assume each property still holds the type it was created with in `LoadKFI`.
		/// </summary>
		private void SaveIndexFileProperties (KfiIndexFileConfiguration index_file)
		{
			index_file.Name = Name_TextBox.Text;
			index_file.FileType = FileTypeFromName((string) Output_PropertyGrid[FILE_FORMAT_ID].Value);
			index_file.TextEncoding = _encodingMapper[(string) Output_PropertyGrid[FILE_ENCODING_ID].Value];
			index_file.FileExtension = (string) Output_PropertyGrid[FILE_EXTENSION_ID].Value;
			index_file.UseCustomFormat = (bool) Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;
			index_file.Enabled = (bool) Output_PropertyGrid[FILE_ENABLED_ID].Checked;
			index_file.CombinedOutput = (bool) Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked;
			index_file.UseCustomName = (bool) Output_PropertyGrid[USE_CUSTOM_NAME_ID].Checked;
			index_file.CustomName = (string) Output_PropertyGrid[CUSTOM_NAME_ID].Value;
			index_file.IgnoreSubFolders = (bool) Output_PropertyGrid[IGNORE_SUB_FOLDER_ID].Checked;
			index_file.SaveBackup = (bool) Output_PropertyGrid[BACKUP_ID].Checked;
			// The folder text is wrapped in a new `PathSetting` on every save.
			index_file.OutputFolder = new PathSetting((string) Output_PropertyGrid[OUTPUT_FOLDER_ID].Value);

			index_file.CsvFixedWidth = (bool)Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Checked;
			index_file.CsvSeparator = (string) Output_PropertyGrid[CSV_SEPARATOR_ID].Value;
			index_file.CsvApplyQuotes = (bool) Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Checked;
			index_file.CsvGroupSeparator = (string) Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Value;
			index_file.CsvLegacyRuntimeFixes = (bool) Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked;
			index_file.CsvUseHeaderAsUploadFieldNames = (bool) Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked;

			index_file.XmlExcludeBlankFields = (bool) Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Checked;
			index_file.XmlImportSourceXPath = (string) Output_PropertyGrid[XML_IMPORT_SOURCE_XPATH].Value;
			index_file.XmlImportTargetXPath = (string) Output_PropertyGrid[XML_IMPORT_TARGET_XPATH].Value;

			// The custom output format is read back only when the custom-format box is ticked;
			// otherwise the stored format is left untouched.
			if (index_file.UseCustomFormat)
			{
				ExtractOutputFormat(index_file);
			}
		}

		/// <summary>
		/// Writes `index_file` into the shared grid while `_isLoadingIndexFile` is raised. The
		/// `finally` block clears the flag and then updates visibility and the output format, even
		/// if setting a property threw.
		/// </summary>
		private void LoadIndexFileProperties (KfiIndexFileConfiguration index_file)
		{
			_isLoadingIndexFile = true;

			try
			{
				// Item 0 shows the selected file's number counting from one; index 0 is shown as
				// "1".
				IndexFile_DropDownButton.ChangeItem(0, (_selectedIndexFile + 1).ToString(), null);
				Name_TextBox.Text = index_file.Name;
				Output_PropertyGrid[FILE_FORMAT_ID].Value = FileTypeToName(index_file.FileType);
				Output_PropertyGrid[FILE_ENCODING_ID].Value = _encodingMapper[index_file.TextEncoding];
				Output_PropertyGrid[FILE_EXTENSION_ID].Value = index_file.FileExtension;
				Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked = index_file.UseCustomFormat;
				Output_PropertyGrid[FILE_ENABLED_ID].Checked = index_file.Enabled;
				Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked = index_file.CombinedOutput;
				// The custom XML editor's multi-document structure follows the combined-output
				// setting of this file.
				CustomXml_Editor.UseMultiDocumentStructure = index_file.CombinedOutput;
				Output_PropertyGrid[USE_CUSTOM_NAME_ID].Checked = index_file.UseCustomName;
				Output_PropertyGrid[CUSTOM_NAME_ID].Value = index_file.CustomName;
				Output_PropertyGrid[IGNORE_SUB_FOLDER_ID].Checked = index_file.IgnoreSubFolders;
				Output_PropertyGrid[BACKUP_ID].Checked = index_file.SaveBackup;
				// `PathSetting` is converted back to text for the browsable folder property.
				Output_PropertyGrid[OUTPUT_FOLDER_ID].Value = (string) index_file.OutputFolder;

				Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Checked = index_file.CsvFixedWidth;
				Output_PropertyGrid[CSV_SEPARATOR_ID].Value = index_file.CsvSeparator;
				Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Checked = index_file.CsvApplyQuotes;
				Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Value = index_file.CsvGroupSeparator;
				Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked = index_file.CsvLegacyRuntimeFixes;
				Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked = index_file.CsvUseHeaderAsUploadFieldNames;

				Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Checked = index_file.XmlExcludeBlankFields;
				Output_PropertyGrid[XML_IMPORT_SOURCE_XPATH].Value = index_file.XmlImportSourceXPath;
				Output_PropertyGrid[XML_IMPORT_TARGET_XPATH].Value = index_file.XmlImportTargetXPath;
			}
			catch (Exception exception)
			{
				_logger.LogError("{ex}", exception);
			}
			finally
			{
				// Cleared before the calls below run, so they run with the flag down.
				_isLoadingIndexFile = false;
				// Visibility depends on the file type, so it is recalculated for every file that
				// is loaded.
				SetIndexFormatPropertiesVisible(index_file.FileType);
				SetOutputControlsVisible(index_file.FileType);
				ApplyOutputFormat(index_file);
			}
		}

		/// <summary>
		/// Menu entries for index files start at position 1 because item 0 is the current-file
		/// item; index file 0 is therefore renamed at item 1.
		/// </summary>
		private void SetIndexFileMenuName(int file_index)
		{
			IndexFile_DropDownButton.ChangeItem(file_index + 1, GetNumberedIndexFileName(file_index), null);
		}
	}
}
