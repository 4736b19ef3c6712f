/*
 * Builds the KFI settings form's field grid and combo boxes, applies restriction and licence
 * gating, and loads and saves one KFI configuration at a time. Changing the KFI combo calls
 * LoadSettings, which may first offer to save the current KFI through SavedKFIChanges, SaveAll and
 * SaveKFI. It then deep-clones the chosen KFI into _kfiCopy, the object that all editing and
 * saving works on. SaveAll commits pending grid edits, drops blank rows and checks field names.
 * SaveKFI then copies every control's value into _kfiCopy and commits it only when asked.
 * _ignoreKFIChange lets one reload be skipped after a cancelled switch puts the combo back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.IO;
using PriraTor.Core.Logging;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Core.Collections;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Images.Toolkits.ImagXpress;
using PriraTor.Kfis.Configuration;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Core.Primitives;
using PriraTor.Server.Web.Client._generated;
using PriraTor.Environment;
using PriraTor.Core.Settings.Models;
using PriraTor.Settings;
using PriraTor.Core.Collections.Models;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Desktop.Integrations.Extensions;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class Kfi_Form : FenveTia
	{
		private void SetupFieldsGrid()
		{
			// Clearing first means a repeat call rebuilds the four columns instead of appending
			// duplicates.
			Fields_DataGridView.Columns.Clear();

			// The width is fixed at 20% of the grid's width at this moment, e.g. a 1000-pixel grid
			// gives 200, while the default-value column fills whatever remains.
			_fieldNameColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = @"Field Name",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				Width = (int)(Fields_DataGridView.Width * 0.2),
				Name = FIELD_NAME_COLUMN_INDEX,
				SortMode = DataGridViewColumnSortMode.NotSortable
			};

			Fields_DataGridView.Columns.Add(_fieldNameColumn);

			DataGridViewTextBoxColumn default_value_column = new DataGridViewTextBoxColumn
			{
				HeaderText = @"Default Value (or list of values)",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
				Name = DEFAULT_VALUE_COLUMN_INDEX,
				SortMode = DataGridViewColumnSortMode.NotSortable
			};

			Fields_DataGridView.Columns.Add(default_value_column);

			DataGridViewComboBoxColumn mandatory_column = new DataGridViewComboBoxColumn
			{
				HeaderText = @"Mandatory",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader,
				Name = MANDATORY_COLUMN_INDEX
			};

			// Mandatory cells can hold only these two values.
			mandatory_column.Items.Add("Yes");
			mandatory_column.Items.Add("No");
			mandatory_column.SortMode = DataGridViewColumnSortMode.NotSortable;

			Fields_DataGridView.Columns.Add(mandatory_column);

			// UseColumnTextForLinkValue makes every row show the same "Edit" link rather than a
			// per-cell value.
			DataGridViewLinkColumn properties_column = new DataGridViewLinkColumn
			{
				HeaderText = @"Properties",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader,
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
				Name = PROPERTIES_COLUMN_INDEX,
				Text = @"Edit",
				UseColumnTextForLinkValue = true,
				LinkColor = Color.Blue,
				TrackVisitedState = false,
				SortMode = DataGridViewColumnSortMode.NotSortable
			};

			Fields_DataGridView.Columns.Add(properties_column);
		}

		private void ApplyRestrictions()
		{
			// None changes nothing; only the other two cases disable or hide controls.
			switch (_restrictionType)
			{
				case RestrictionTypes.None:
					{
						break;
					}

				case RestrictionTypes.DisableSwitchingKfi:
					{
						// With a specific KFI current, the user is held to it; when the default
						// item is current, switching stays possible and only Delete is hidden.
						if (_appContext.AppConfig.CurrentKfiName != ApplicationConstants.DEFAULT_ITEM)
						{
							KFI_ComboBox.Enabled = false;
							New_Button.Enabled = false;
							Copy_Button.Enabled = false;
							Rename_Button.Enabled = false;
							Delete_Button.Enabled = false;
						}
						else
						{
							Delete_Button.Visible = false;
						}

						break;
					}

				// OK and the whole tab control are disabled too, so nothing on this form can be
				// edited or saved.
				case RestrictionTypes.DisableAllSettings:
					{
						KFI_ComboBox.Enabled = false;
						New_Button.Enabled = false;
						Copy_Button.Enabled = false;
						Rename_Button.Enabled = false;
						Delete_Button.Enabled = false;

						OK_Button.Enabled = false;
						Main_TabControl.Enabled = false;

						break;
					}
			}
		}

		private void FillComboBoxes()
		{
			FillKFIComboBox();
			FillDefaultViewerImagePositionComboBox();
			FillFontSizeComboBox(LabelFontSize_ComboBox);
			FillFontSizeComboBox(FontSize_ComboBox);
			// SaveKFI casts SelectedIndex back to enums, so these lists must stay in enum order.
			FormUtil.FillComboBox(ProcessingMode_ComboBox, PROCESSING_METHODS, setIndex: true, addBlankLine: false);
			FormUtil.FillComboBox(SummaryFrameLocation_ComboBox, SUMMARY_FRAME_LOCATIONS, setIndex: true, addBlankLine: false);
		}

		private void FillFontSizeComboBox(ComboBox combobox)
		{
			combobox.Items.Clear();

			// Adds 39 sizes, 10 through 48; SaveKFI parses the chosen text back and uses 12 if
			// parsing fails.
			for (int i = 10; i <= 48; i++)
			{
				combobox.Items.Add(i.ToString());
			}
		}

		private void FillDefaultViewerImagePositionComboBox()
		{
			// SaveKFI casts SelectedIndex to WindowPositions, so the position of each entry here
			// must match that enum's value.
			string[] values = [
				"Workstation Default",
				"Fit To Window",
				"Fit To Width",
				"Top Left Corner",
				$"Top Right Corner",
				"Bottom Left Corner",
				"Bottom Right Corner",
				"Fit To Width Top",
				"Fit To Width Bottom",
				"Zoom to 25%",
				"Zoom to 50%",
				"Zoom to 66%",
				"Zoom to 100%",
				"Zoom to 200%"
			];

			FormUtil.FillComboBox(DefaultViewerImagePosition_ComboBox, values, true, false);
		}

		private void FillKFIComboBox()
		{
			FormUtil.FillComboBox(KFI_ComboBox, _appContext.AppConfig.Kfis.Names, true, false);
		}

		private bool ApplyLicenseSettings()
		{
			// Every settings group box follows the licence flag, and the same flag is returned to
			// the caller.
			bool valid = _appContext.License.LicensedForKfi;

			TemplateSettings_GroupBox.Enabled = valid;
			EDRMSSettings_GroupBox.Enabled = valid;
			Fields_GroupBox.Enabled = valid;
			FieldGroupsSettings_GroupBox.Enabled = valid;
			OutputSettings_GroupBox.Enabled = valid;
			ViewerSettings_GroupBox.Enabled = valid;
			ExceptionSettings_GroupBox.Enabled = valid;

			if (valid == false)
			{
				LicenseStatus_Label.Text = @"* Module not available with your current license *";
				LicenseStatus_Label.Visible = true;
			}
			else if (_appContext.License.IsProEvaluation)
			{
				// For an evaluation licence the label is only made visible; its text is left
				// unchanged.
				LicenseStatus_Label.Visible = true;
			}

			return valid;
		}

		private void KFI_ComboBox_SelectedIndexChanged(object? sender, EventArgs e)
		{
			LoadSettings();
		}

		private void LoadSettings()
		{
			string current_kfi_name = _appContext.AppConfig.CurrentKfiName ?? string.Empty;

			if (_ignoreKFIChange == false)
			{
				// The save prompt appears only when moving away from a KFI that exists and differs
				// from the new selection, and never while a new KFI is being added.
				if ((current_kfi_name != KFI_ComboBox.Text) && (_appContext.AppConfig.Kfis.Names.Contains(current_kfi_name)))
				{
					if (_addingNewKFI == false)
					{
						// A Cancel or a failed save returns false, which sets the flag so the
						// combo is put back on the current KFI instead of loading the new one.
						_ignoreKFIChange = !SavedKFIChanges();
					}
				}

				if (_ignoreKFIChange)
				{
					FormUtil.SafeComboBoxTextSelect(KFI_ComboBox, _appContext.AppConfig.CurrentKfiName ?? string.Empty);
				}
				else
				{
					try
					{
						// Cursor and drawing changes happen only when the form is visible, and the
						// finally block checks Visible again to undo them.
						if (Visible)
						{
							FormUtil.SetWaitCursor(this);
							ControlUtil.SuspendDrawing(this);
						}

						// Editing works on a deep clone so the stored configuration stays
						// untouched until ApplyAndSaveCurrentKfi commits it.
						_kfiCopy = _appContext.AppConfig.Kfis[KFI_ComboBox.Text].DeepClone()!;

						ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(_appContext.AppConfig, _kfiCopy, _logger);

						// The current name is set before LoadKFI and persisted afterwards along
						// with the rest of the app settings.
						_appContext.AppConfig.CurrentKfiName = KFI_ComboBox.Text;

						// A debug image picked for the previous KFI is forgotten and the button
						// label is reset.
						_debugImageFilePath = string.Empty;
						LoadDebug_Button.Text = @"&Load Debug";

						LoadKFI();

						_appContext.SerialiseAndSaveAppSettings(_logger);
					}
					finally
					{
						if (Visible)
						{
							ControlUtil.ResumeDrawing(this);
							FormUtil.SetDefaultCursor(this);
						}
					}
				}
			}
			else
			{
				// While the flag is set, this call does nothing except clear it, so the change
				// raised by restoring the selection does not reload.
				_ignoreKFIChange = false;
			}
		}

		/// <summary>
		/// Returns true to let the switch go ahead when there are no changes, on No, or on Yes
		/// followed by a successful save, and false on Cancel or a failed save.
		/// ShowFieldMappingWarning runs in every case.
		/// </summary>
		private bool SavedKFIChanges()
		{
			bool save_values = true;

			if (KFIHasChanges())
			{
				DialogResult result = MessageBox.Show(_kfiCopy.Name + @" has changed. Save Changes?", @"Save KFI Changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				switch (result)
				{
					case DialogResult.No:
						{
							break;
						}

					case DialogResult.Yes:
						{
							// Yes saves with the field-name check enforced and commits the result.
							save_values = SaveAll(false, true);
							break;
						}

					case DialogResult.Cancel:
						{
							save_values = false;
							break;
						}
				}
			}

			ShowFieldMappingWarning();

			return save_values;
		}

		/// <summary>
		/// ignore_warnings skips the unnamed-field check, and commit_changes is passed to SaveKFI
		/// to decide whether the edited copy is applied and saved. Any exception is logged and
		/// gives false. The finally block restores Cancel and the cursor even on early returns.
		/// </summary>
		private bool SaveAll(bool ignore_warnings, bool commit_changes)
		{
			try
			{
				UseWaitCursor = true;
				Cancel_Button.Enabled = false;

				// Commits the cell being edited so that its value is included when the grid is
				// read.
				Fields_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);
				DeleteBlankRows();
				// Copies grid rows into _kfiCopy.Fields so that the name check below sees the
				// current values.
				CopyFieldData();

				// A missing field name shows a warning and stops the save, unless ignore_warnings
				// is set.
				if (_kfiCopy.Fields.HasInvalidFieldName() && (ignore_warnings == false))
				{
					LoggingNotification.LogWarningAndShowUser("All fields must be named before this KFI can be saved");
					return false;
				}
				else if (_kfiFieldPositionsAltered)
				{
					// A change in field positions becomes a pending mapping warning, which
					// ShowFieldMappingWarning can report later.
					_kfiFieldPositionsAltered = false;
					_warnAboutChangedMapping = true;
				}

				// A failed SaveKFI has logged its error; nothing more is saved.
				if (!SaveKFI(commit_changes))
				{
					return false;
				}
				// The last-used tab is recorded only after the KFI itself saved successfully.
				SaveCurrentTab();

				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
				return false;
			}
			finally
			{
				Cancel_Button.Enabled = true;
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Writes control values into _kfiCopy in a fixed sequence: fields, template, integration,
		/// output grid, viewer and exception settings, then zone cleanup. An exception stops this
		/// partway, leaving _kfiCopy partly updated, and returns false.
		/// </summary>
		private bool SaveKFI(bool commit_changes)
		{
			try
			{
				_logger.LogInformation("Saving KFI '" + KFI_ComboBox.Text + "', Uid=" + _kfiCopy.Meta.Uid);

				CopyFieldData();

				_kfiCopy.SetTemplatePath(_appContext, TemplateName_TextBox.Text);
				// The stored page number is one-based, so CurrentPageIndex 0 is saved as 1.
				_kfiCopy.TemplatePageNumber = CurrentPageIndex + 1;

				SaveTemplatePage();
				SaveTemplatePageResolutionValues();

				_kfiCopy.EdrmsIntegrationType = EDRMS_ComboBox.SelectedValue as string ?? string.Empty;

				// Connection settings are saved only when an integration is selected; the profile
				// text shown in the grid is looked up in _connectionProfileItems to build the
				// reference.
				if (_currentIntegration != null)
				{
					string connection_profile_text = Plugins_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
					string dynamic_connection_profile_name = Plugins_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;

					var profile_item = _connectionProfileItems[connection_profile_text];

					_kfiCopy.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(profile_item, dynamic_connection_profile_name);

					ConnectionSettingsContainer connection_container = new ConnectionSettingsContainerBuilder().ForKfi(_kfiCopy);

					IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _currentConnectionSettings, _logger, CONNECTION_PREFIX);
					_currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), connection_container, _currentConnectionSettings);
				}

				_kfiCopy.DiscardKfiOutputFile = Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Checked;
				_kfiCopy.DiscardKfiOutputImage = Output_PropertyGrid[DISCARD_DOCUMENT_ID].Checked;

				_kfiCopy.SuppressKfiMessages = Output_PropertyGrid[SUPPRESS_MESSAGES_ID].Checked;
				_kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues = Output_PropertyGrid[REPLACE_DATETIME_ID].Checked;
				_kfiCopy.RunFieldValidationFirst = Output_PropertyGrid[RUN_VALIDATION_FIRST_ID].Checked;
				_kfiCopy.RetainDeletedImages = Output_PropertyGrid[BACKUP_DELETED_DOCUMENT_ID].Checked;
				_kfiCopy.OutputBothTifFormats = Output_PropertyGrid[DUAL_FORMAT_DOCUMENT_ID].Checked;

				SetDefaultCombinedIndexNameSource(Output_PropertyGrid[DEFAULT_COMBINED_INDEX_ID].Value);

				// References are stored as name plus Uid; a name with no matching upload or KFI
				// keeps the name with an empty Uid.
				_kfiCopy.Upload = new NamedObjectReference<UploadConfiguration>
				{
					Name = Output_PropertyGrid[UPLOAD_ID].Value ?? string.Empty,
					Uid = _appContext.AppConfig.Uploads.ItemOrNullByName(Output_PropertyGrid[UPLOAD_ID].Value)?.Meta.Uid ?? string.Empty
				};

				_kfiCopy.Kfi2 = new NamedObjectReference<KfiConfiguration>
				{
					Name = Output_PropertyGrid[SECONDARY_KFI_ID].Value ?? string.Empty,
					Uid = _appContext.AppConfig.Kfis.ItemOrNullByName(Output_PropertyGrid[SECONDARY_KFI_ID].Value)?.Meta.Uid ?? string.Empty
				};

				_kfiCopy.OutputFileNameFieldDelimiter = Output_PropertyGrid[FILENAME_FIELD_DELIMITER_ID].Value ?? string.Empty;

				// Index-file properties are read from the grid only while the Output tab is
				// showing.
				if (ReferenceEquals(Main_TabControl.SelectedTab, Output_TapPage))
				{
					ExtractCurrentIndexFileProperties();
				}

				_kfiCopy.EnableGroupZoneOmrNAValues = EnableGroupZoneOmrNAValues_CheckBox.Checked;
				_kfiCopy.LabelFontSize = ToInt32(LabelFontSize_ComboBox.Text, 12);
				_kfiCopy.FontSize = ToInt32(FontSize_ComboBox.Text, 12);
				_kfiCopy.DisplayGroupNames = DisplayGroupNames_CheckBox.Checked;
				_kfiCopy.MaintainViewedPage = MaintainViewedPage_CheckBox.Checked;
				_kfiCopy.HighlightQuestionableValues = HighlightQuestionableValues_CheckBox.Checked;
				_kfiCopy.ShowHiddenFieldsFirstDocumentOnly = ShowHiddenFields_CheckBox.Checked;
				// Text other than the three known names makes this throw, which the catch turns
				// into a failed save.
				_kfiCopy.ClearReuseValues = ClearReuseFieldEnumFromName(ClearReuseFields_ComboBox.Text);
				_kfiCopy.DisableKfiPrint = DisablePrint_CheckBox.Checked;
				_kfiCopy.KfiProcessingMode = (KfiProcessingModes)ProcessingMode_ComboBox.SelectedIndex;
				_kfiCopy.SummaryFrameLocation = (SummaryFrameLocations)SummaryFrameLocation_ComboBox.SelectedIndex;
				_kfiCopy.DisableKfiEmail = DisableEmail_CheckBox.Checked;
				_kfiCopy.DisableKfiDelete = DisableDelete_CheckBox.Checked;
				_kfiCopy.DisableKfiRoute = DisableRoute_CheckBox.Checked;
				_kfiCopy.DisableAdhocOcrButton = HideAddZonesButton_CheckBox.Checked;
				_kfiCopy.DisableRecognitionButton = HidePerformRecognitionButton_CheckBox.Checked;
				_kfiCopy.DisableShowButton = DisableShowButton_CheckBox.Checked;
				_kfiCopy.SkipMarkupWhenRouting = SkipMarkupWhenRouting_CheckBox.Checked;
				_kfiCopy.IgnoreKfiSubmitUntilLastField = IgnoreSubmitUntilLastField_CheckBox.Checked;
				_kfiCopy.DefaultViewerImagePosition = (WindowPositions)DefaultViewerImagePosition_ComboBox.SelectedIndex;

				// Each listed job name is resolved to its Uid, and a null name is stored as an
				// empty string.
				var jobs_list = DataExceptions_ListView.Values().Select(n => new NamedObjectReference<JobConfiguration>
				{
					Name = n ?? string.Empty,
					Uid = _appContext.AppConfig.Jobs[n ?? string.Empty]?.Meta.Uid ?? string.Empty
				}).ToList();

				_kfiCopy.DataExceptionJobs = jobs_list;
				_kfiCopy.AutoRerouteExceptions = AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked;
				_kfiCopy.AutoRerouteExceptionsOnSubmit = AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked;
				_kfiCopy.ExceptionOutputFiles = (KfiExceptionFiles)ExceptionOutputFiles_ComboBox.SelectedIndex;
				_kfiCopy.HideKfiZonesDuringProcessing = HideZones_CheckBox.Checked;

				var rego_exception_jobs_list = RegoExceptions_ListView.Values().Select(n => new NamedObjectReference<JobConfiguration>
				{
					Name = n ?? string.Empty,
					Uid = _appContext.AppConfig.Jobs[n ?? string.Empty]?.Meta.Uid ?? string.Empty
				}).ToList();

				_kfiCopy.RegoExceptionJobs = rego_exception_jobs_list;
				_kfiCopy.AutoRouteOnPointFailure = AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked;
				_kfiCopy.ValidationBeep = AudibleAlert_CheckBox.Checked;
				_kfiCopy.EmailExceptionMessages = EmailExceptionMessages_CheckBox.Checked;
				_kfiCopy.EmailExceptionAddresses = EmailExceptionAddresses_TextBox.Text;

				DeleteUnusedZones();

				// Without commit_changes, _kfiCopy holds the new values but is not applied, and
				// _kfiSettingsChanged keeps its value.
				if (commit_changes)
				{
					ApplyAndSaveCurrentKfi();
					_kfiSettingsChanged = false;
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
		/// Returns the parsed number or the fallback, e.g. "14" gives 14 while "" or "abc" gives
		/// default_value.
		/// </summary>
		private int ToInt32(string value, int default_value)
		{
			if (int.TryParse(value, out int font_size) == false)
			{
				return default_value;
			}
			else
			{
				return font_size;
			}
		}

		/// <summary>
		/// This and ClearReuseFieldEnumFromName are inverses over three pairs; any other input
		/// throws.
		/// </summary>
		private string ClearReuseFieldEnumToName(JobEvents input_value)
		{
			switch (input_value)
			{
				case JobEvents.Never:
					return DONT_CLEAR;
				case JobEvents.BatchStart:
					return CLEAR_ON_BATCH_START;
				case JobEvents.JobStart:
					return CLEAR_ON_JOB_START;
				default:
					throw new Exception($"No name found for enum value: {input_value}");
			}
		}

		private JobEvents ClearReuseFieldEnumFromName(string input_value)
		{
			switch (input_value)
			{
				case DONT_CLEAR:
					return JobEvents.Never;
				case CLEAR_ON_BATCH_START:
					return JobEvents.BatchStart;
				case CLEAR_ON_JOB_START:
					return JobEvents.JobStart;
				default:
					throw new Exception($"No enum value found for name: {input_value}");
			}
		}

		/// <summary>
		/// Removes omit zones and registration points whose four coordinates add up to zero. Both
		/// loops run backwards so that RemoveAt does not shift entries that are still to be
		/// checked.
		/// </summary>
		private void DeleteUnusedZones()
		{
			for (int i = 0; i < _kfiCopy.TemplatePages.Count; i++)
			{
				var page = _kfiCopy.TemplatePages[i];

				for (int j = page.OmitZones.Count - 1; j >= 0; j--)
				{
					OmitZoneConfiguration omit_zone = page.OmitZones[j];

					if ((omit_zone != null) && ((omit_zone.Left + omit_zone.Top + omit_zone.Right + omit_zone.Bottom) == 0))
					{
						page.OmitZones.RemoveAt(j);
					}
				}

				for (int j = page.RegistrationPoints.Count - 1; j >= 0; j--)
				{
					KfiPointConfiguration point = page.RegistrationPoints[j];

					if ((point != null) && ((point.Left + point.Top + point.Right + point.Bottom) == 0))
					{
						page.RegistrationPoints.RemoveAt(j);
					}
				}
			}
		}

		private void SaveTemplatePageResolutionValues()
		{
			if (Template_ImageXView.Image != null)
			{
				// Only pages present in both the image and the configuration are updated, e.g. a
				// 3-page image with 2 configured pages updates 2.
				int page_count = Math.Min(Template_ImageXView.Image.PageCount, _kfiCopy.TemplatePages.Count);

				// Setting units to inches makes the resolutions below read per inch before they
				// are rounded to whole numbers.
				Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

				for (int i = 0; i < page_count; i++)
				{
					KfiTemplatePageConfiguration page = _kfiCopy.TemplatePages[i];
					// Every page in range gets the same rounded values, read from the image object
					// as a whole.
					page.HorizontalResolution = (int)Math.Round(Template_ImageXView.Image.HorizontalResolution);
					page.VerticalResolution = (int)Math.Round(Template_ImageXView.Image.VerticalResolution);
				}
			}
			else if (TemplateName_TextBox.Text.IsNotNullOrEmpty())
			{
				// A warning is logged only when a template name is set but no image is loaded.
				_logger.LogWarning("Template image unavailable");
			}
		}

		private void SaveCurrentTab()
		{
			_appContext.AppConfig.LastKfiTab = Main_TabControl.SelectedIndex;
		}

		private void DeleteBlankRows()
		{
			// Starts at RowCount - 2, so the grid's last row is never checked. Walking backwards
			// keeps the remaining indexes valid after RemoveAt.
			for (var i = Fields_DataGridView.RowCount - 2; i >= 0; i--)
			{
				// Rows whose header cell has text are kept even when their field name is blank.
				if (string.IsNullOrEmpty(Fields_DataGridView.Rows[i].HeaderCell.Value?.ToString()))
				{
					if (string.IsNullOrEmpty(Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value?.ToString()))
					{
						_logger.LogInformation($"Deleting blank row at index {i}");
						Fields_DataGridView.Rows.RemoveAt(i);
						// The field at the same index is removed from _kfiCopy so that its fields
						// stay aligned with the grid rows.
						_kfiCopy.DeleteField(i, _logger);
					}
				}
			}
		}
	}
}
