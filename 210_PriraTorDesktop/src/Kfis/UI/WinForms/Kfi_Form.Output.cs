/*
 * Runs the output tab of the Kfi form. It reacts to property grid edits for the selected index
 * file and moves CSV and XML output settings between the two format editors and
 * `_kfiCopy.IndexFiles[_selectedIndexFile]`. It also manages the index file drop-down menu and a
 * few grid and list view events. `ExtractOutputFormat` copies editor content into the
 * configuration using short placeholder names, and `ApplyOutputFormat` rebuilds the editors from
 * the configuration or from defaults using long names. Most handlers edit a format option by
 * extracting, changing the one value, then applying, so edits made in the editors survive the
 * rebuild. The `_isLoading` and `_isLoadingIndexFile` flags stop programmatic loads from setting
 * off these handlers.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Processing;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.UI.WinForms.Fields;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiIndexFileConditionEditor;
using PriraTor.Kfis.Output;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Windows.UI.Extensions;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class Kfi_Form : FenveTia
	{
		/// <summary>
		/// Does nothing while the form or an index file is loading, so filling the grid in code
		/// does not rewrite the configuration it is being filled from.
		/// </summary>
		private void Output_PropertyGrid_PropertyChanged(string property_id, string new_value)
		{
			if (!_isLoading && !_isLoadingIndexFile)
			{
				if (property_id is FILE_FORMAT_ID)
				{
					IndexFileTypes fileType = FileTypeFromName(new_value);
					// Set output file extension if file was changed
					string currentExt = Output_PropertyGrid[FILE_EXTENSION_ID].Value;
					// Only the two default extensions are swapped, ignoring case. For example,
					// switching to Csv turns "XML" into "txt", but a chosen extension such as
					// "dat" is kept.
					if (fileType == IndexFileTypes.Csv && currentExt.Equals("xml", StringComparison.CurrentCultureIgnoreCase))
						Output_PropertyGrid[FILE_EXTENSION_ID].Value = "txt";
					else if (fileType == IndexFileTypes.Xml && currentExt.Equals("txt", StringComparison.CurrentCultureIgnoreCase))
						Output_PropertyGrid[FILE_EXTENSION_ID].Value = "xml";
					SetOutputControlsVisible(fileType);
					SetIndexFormatPropertiesVisible(fileType);
				}
				else if (property_id is USE_CUSTOM_FORMAT_ID)
				{
					// Extract current output properties and show new ones
					var fileType = FileTypeFromName(Output_PropertyGrid[FILE_FORMAT_ID].Value);
					// Visibility is updated first. Editor content is saved only when the option
					// has just been turned off, then the editors are rebuilt to show either the
					// stored custom format or the defaults.
					SetIndexFormatPropertiesVisible(fileType);
					ExtractPreviousOutputFormat();
					ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
				}
				else if (property_id is CSV_APPLY_QUOTES_ID)
				{
					// The CSV editor is saved before the quote flag changes, because
					// `ApplyOutputFormat` replaces the editor's settings and would otherwise drop
					// unsaved edits.
					ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
					_kfiCopy.IndexFiles[_selectedIndexFile].CsvApplyQuotes = Output_PropertyGrid[property_id].Checked;
					ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
				}
				else if (property_id is CSV_SEPARATOR_ID)
				{
					// Same order as for quotes. The separator is written straight from the new
					// value, since `ExtractOutputFormat` does not copy `CsvSeparator` or
					// `CsvApplyQuotes`.
					ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
					_kfiCopy.IndexFiles[_selectedIndexFile].CsvSeparator = new_value;
					ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
				}
				else if (property_id is COMBINED_OUTPUT_ID)
				{
					// Only the XML editor's structure mode follows this checkbox. Nothing is saved
					// to the index file here.
					CustomXml_Editor.UseMultiDocumentStructure = Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked;
				}
			}
		}

		/// <summary>
		/// Only the file condition property opens an editor. Any exception is logged and swallowed,
		/// and `current_value` and `cancel_change` are left untouched.
		/// </summary>
		private void Output_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
		{
			try
			{
				if (property_id is FILE_CONDITION_ID)
					ShowIndexFileConditionEditor();
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		private void ShowIndexFileConditionEditor()
		{
			KfiIndexFileConfiguration index_file = _kfiCopy.IndexFiles[_selectedIndexFile];
			// The dialog edits a deep clone, so cancelling leaves the stored condition exactly as
			// it was.
			var editableCondition = index_file.Condition.DeepClone();

			var presenter = new KfiIndexFileConditionPresenter(
					new WindowPositionFromSettings(
							_appContext.ConfigFile,
							Handle,
							_logger
						),
					editableCondition,
					_logger
				);
			// `ShowDialog` returns a nullable bool, so both false and null count as a cancel.
			if (presenter.ShowDialog() == true)
				index_file.Condition = editableCondition;
		}

		/// <summary>
		/// Only Xml shows the XML editor. Every other value, including a type from an unmatched
		/// name, shows the CSV editor.
		/// </summary>
		private void SetOutputControlsVisible(IndexFileTypes format)
		{
			if (format == IndexFileTypes.Xml)
			{
				CustomXml_Editor.Visible = true;
				Output_TablessTabs.SelectTab(Xml_TabPage);
				CustomCsv_Editor.Visible = false;
			}
			else
			{
				CustomCsv_Editor.Visible = true;
				Output_TablessTabs.SelectTab(Csv_TabPage);
				CustomXml_Editor.Visible = false;
			}
		}

		/// <summary>
		/// Must run after the checkbox has changed. When custom format has just been turned on, the
		/// editors still hold the defaults, so nothing is extracted and the stored custom format is
		/// not overwritten.
		/// </summary>
		private void ExtractPreviousOutputFormat()
		{
			// If this property has been changed from custom to default then these settings will have been lost, so we need to extract them before switching
			if (!(bool)Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked)
				ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
		}

		/// <summary>
		/// Line-item placeholders need a resolver for one grid field. `CsvLineItemsItem` counts
		/// only fields with `IsGrid` set, and -1 means no line-item field.
		/// </summary>
		private void ExtractOutputFormat(KfiIndexFileConfiguration index_file)
		{
			var customCsvSettings = CustomCsv_Editor.Settings;

			PlaceholderConverter converter = PlaceholderConverterFactory.CreateShortFormatConverter(_kfiCopy, _logger);

			index_file.CsvOutputHeader = customCsvSettings.Header.Enabled;
			index_file.CsvHeaderFormat = converter.Convert(customCsvSettings.Header.Format);
			index_file.CsvOutputData = customCsvSettings.Data.Enabled;
			index_file.CsvDataFormat = converter.Convert(customCsvSettings.Data.Format);
			index_file.CsvOutputLineItems = customCsvSettings.LineItems.Enabled;
			index_file.CsvLineItemsItem = customCsvSettings.LineItemsItem;

			// A clone is used so that the line-item resolver affects only the line-item area. For
			// example, item 1 picks the second grid field, and if there are fewer grid fields,
			// `FirstOrDefault` gives null and the plain converter is used.
			PlaceholderConverter itemConverter = converter.Clone();
			if (customCsvSettings.LineItemsItem > -1)
			{
				var lineitems_field = _kfiCopy.Fields
							.Cast<KfiFieldConfiguration>()
							.Where(f => f.IsGrid)
							.Skip(customCsvSettings.LineItemsItem)
							.FirstOrDefault();
				if (lineitems_field != null)
				{
					itemConverter.RegisterConverter((n, u) => LineItemsPlaceholderNames.GetShortName(n, u, lineitems_field, 0, 0));
				}
			}
			index_file.CsvLineItemsFormat = itemConverter.Convert(customCsvSettings.LineItems.Format);

			index_file.CsvOutputFooter = customCsvSettings.Footer.Enabled;
			index_file.CsvFooterFormat = converter.Convert(customCsvSettings.Footer.Format);

			index_file.CsvLinkHeader = customCsvSettings.Header.ColumnsLinked;
			index_file.CsvLinkLineItems = customCsvSettings.LineItems.ColumnsLinked;
			index_file.CsvLinkFooter = customCsvSettings.Footer.ColumnsLinked;
			index_file.CsvShowColumns = customCsvSettings.ShowColumns;
			index_file.XmlFormat = CustomXml_Editor.PackedNodes;
		}

		/// <summary>
		/// In default mode both editors are read-only and show generated defaults. The index file's
		/// stored custom values are only read here, never changed.
		/// </summary>
		private void ApplyOutputFormat(KfiIndexFileConfiguration index_file)
		{
			bool useCustomFormat = (bool)Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;

			CustomCsv_Editor.ReadOnly = !useCustomFormat;
			// The settings object is built fresh each time and handed to the editor at the end,
			// rather than changing the editor's current settings in place.
			var customCsvSettings = new CustomCsvEditor.CustomCsvSettings();
			customCsvSettings.Kfi = _kfiCopy;
			if (useCustomFormat)
			{
				customCsvSettings.Header.Enabled = index_file.CsvOutputHeader;
				customCsvSettings.Header.Format = index_file.CsvHeaderFormat;
				customCsvSettings.Data.Enabled = index_file.CsvOutputData;
				customCsvSettings.Data.Format = index_file.CsvDataFormat;
				customCsvSettings.LineItems.Enabled = index_file.CsvOutputLineItems;
				customCsvSettings.LineItemsItem = index_file.CsvLineItemsItem;
				customCsvSettings.LineItems.Format = index_file.CsvLineItemsFormat;
				customCsvSettings.Footer.Enabled = index_file.CsvOutputFooter;
				customCsvSettings.Footer.Format = index_file.CsvFooterFormat;
				customCsvSettings.Header.ColumnsLinked = index_file.CsvLinkHeader;
				customCsvSettings.LineItems.ColumnsLinked = index_file.CsvLinkLineItems;
				customCsvSettings.Footer.ColumnsLinked = index_file.CsvLinkFooter;
				customCsvSettings.ColumnDelimiter = index_file.CsvSeparator;
				customCsvSettings.ShowColumns = index_file.CsvShowColumns;
				customCsvSettings.QuoteAllCells = index_file.CsvApplyQuotes;
			}
			else
			{
				customCsvSettings.Header.Enabled = false;
				customCsvSettings.Header.Format = string.Empty;
				customCsvSettings.Data.Enabled = true;
				customCsvSettings.Data.Format = DefaultCsvFormat.DataFormatForKfi(_kfiCopy);
				customCsvSettings.LineItems.Enabled = false;
				customCsvSettings.LineItemsItem = -1;
				customCsvSettings.LineItems.Format = string.Empty;
				customCsvSettings.Footer.Enabled = false;
				customCsvSettings.Footer.Format = string.Empty;
				customCsvSettings.Header.ColumnsLinked = true;
				customCsvSettings.Footer.ColumnsLinked = true;
				customCsvSettings.ColumnDelimiter = ",";
				customCsvSettings.ShowColumns = true;
				customCsvSettings.QuoteAllCells = true;
			}

			PlaceholderConverter placeholder_converter = PlaceholderConverterFactory.CreateLongFormatConverter(_kfiCopy, _logger);
			// Every area, line items included, first gets the general long-name conversion. Line
			// items then get a second pass below that can resolve names for the chosen grid field.
			customCsvSettings.Areas.ForEach(a => a.Format = placeholder_converter.Convert(a.Format));

			if (customCsvSettings.LineItemsItem > -1)
			{
				var lineitems_field = _kfiCopy.Fields
							.Cast<KfiFieldConfiguration>()
							.Where(f => f.IsGrid)
							.Skip(customCsvSettings.LineItemsItem)
							.FirstOrDefault();
				if (lineitems_field != null)
				{
					PlaceholderConverter itemConverter = placeholder_converter.Clone().RegisterConverter((n, u) => LineItemsPlaceholderNames.GetLongName(n, u, lineitems_field, 0, 0));
					customCsvSettings.LineItems.Format = itemConverter.Convert(customCsvSettings.LineItems.Format);
				}
			}

			CustomCsv_Editor.Settings = customCsvSettings;

			CustomXml_Editor.ReadOnly = !useCustomFormat;
			if (useCustomFormat)
			{
				CustomXml_Editor.PackedNodes = index_file.XmlFormat;
			}
			else
			{
				// Defaults are rebuilt from `_kfiCopy` each time, so they reflect the current
				// field list.
				CustomXml_Editor.PackedNodes = XmlIndexFileBuilder.GetDefaultXmlPackedNodes(_kfiCopy, _logger).ToList();
			}
		}

		/// <summary>
		/// Encoding is shown for any CSV file. The CSV options appear only for custom CSV, and
		/// exclude-blanks only for default XML.
		/// </summary>
		private void SetIndexFormatPropertiesVisible(IndexFileTypes file_type)
		{
			// Don't apply visibility changes if we are currently loading an index file, to prevent spurious firing of property grid change events
			if (!_isLoadingIndexFile)
			{
				bool useCustomFormat = (bool)Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;
				bool isCsv = useCustomFormat && file_type == IndexFileTypes.Csv;

				Output_PropertyGrid[FILE_ENCODING_ID].Visible = file_type is IndexFileTypes.Csv;

				Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Visible = isCsv;
				Output_PropertyGrid[CSV_SEPARATOR_ID].Visible = isCsv;
				Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Visible = isCsv;
				Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Visible = isCsv;
				// Legacy fixes and upload headers show only when already checked, so they can be
				// turned off but not newly turned on here.
				Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Visible = isCsv && (bool)Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked;
				Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Visible = isCsv && (bool)Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked;

				Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Visible = file_type == IndexFileTypes.Xml && !useCustomFormat;

				Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded = Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded; // To force refresh of property grid
			}
		}

		/// <summary>
		/// The enum value is the name's position in `INDEX_FILE_FORMATS`, so the enum order must
		/// match the array order. An unmatched name gives `(IndexFileTypes)-1`.
		/// </summary>
		private IndexFileTypes FileTypeFromName(string name)
		{
			return (IndexFileTypes)Array.FindIndex(INDEX_FILE_FORMATS, f => string.Equals(f, name, StringComparison.CurrentCultureIgnoreCase));
		}

		private string FileTypeToName(IndexFileTypes file_type)
		{
			// Inverse of `FileTypeFromName`. A value outside the array bounds throws
			// `IndexOutOfRangeException`.
			return INDEX_FILE_FORMATS[(int)file_type];
		}

		private void Main_TabControl_Selected(object sender, TabControlEventArgs e)
		{
			if (e.TabPage == Output_TapPage)
			{
				// Placeholders are refreshed before loading, so fields renamed on other tabs
				// appear in both editors.
				RefreshIndexFileProperties();
			}
		}

		private void RefreshIndexFileProperties()
		{
			CustomCsv_Editor.UpdateKfiPlaceholders();
			CustomXml_Editor.UpdateKfiPlaceholders();
			LoadCurrentIndexFileProperties();
		}

		private void Main_TabControl_Deselected(object sender, TabControlEventArgs e)
		{
			if (e.TabPage == Output_TapPage)
			{
				// Saves the output settings when the tab is left, before other tabs can change the
				// fields they refer to.
				ExtractCurrentIndexFileProperties();
			}
		}

		private void Fields_DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// The row bound skips grid rows with no matching field in the configuration. Only the
			// name column is synced back.
			if (!_isLoading && !_resettingFields && e.ColumnIndex == Fields_DataGridView.Columns[FIELD_NAME_COLUMN_INDEX].Index && e.RowIndex < _kfiCopy.Fields.Count)
			{
				// Check for changes to name column, and update configuration accordingly
				if (_kfiCopy.Fields[e.RowIndex].Name != Fields_DataGridView[e.ColumnIndex, e.RowIndex].Value.ToNonNullString())
				{
					// A null cell becomes a non-null string, and the changed flag is set only when
					// the name actually differs.
					_kfiCopy.Fields[e.RowIndex].Name = Fields_DataGridView[e.ColumnIndex, e.RowIndex].Value.ToNonNullString();
					_kfiSettingsChanged = true;
				}
			}
		}

		private void IndexFile_DropDownButton_DropDownOpening(object sender, EventArgs e)
		{
			// Extract saved property values in case something was changed just before the menu was clicked, but before focus was lost from the property grid
			ExtractCurrentIndexFileProperties();
			// Delete is disabled at one file, so at least one index file always remains. Every
			// menu entry's name is then refreshed.
			_deleteIndexFileMenuItem.Enabled = _kfiCopy.IndexFiles.Count > 1;
			Enumerable.Range(0, _kfiCopy.IndexFiles.Count).ToList().ForEach(i => SetIndexFileMenuName(i));
		}

		private void AddIndexFile_Clicked(object sender, EventArgs e)
		{
			var newIndexFile = new KfiIndexFileConfiguration();
			_kfiCopy.IndexFiles.Add(newIndexFile);
			// The new file is appended, so its index is the last one.
			int iFile = _kfiCopy.IndexFiles.Count - 1;
			AddIndexFileMenu(iFile);
			SelectIndexFile(iFile);
		}

		private void AddIndexFileMenu(int file_index)
		{
			// The menu item's position is the file index plus one, and the same offset is used
			// when removing it. `Tag` carries the file index.
			var newMenu = new ToolStripMenuItem(string.Empty, null, SelectIndexFile_Click) { Tag = file_index };
			IndexFile_DropDownButton.InsertItem(file_index + 1, newMenu);
		}

		private void DeleteIndexFile_Clicked(object sender, EventArgs e)
		{
			// Remove selected item
			_kfiCopy.IndexFiles.RemoveAt(_selectedIndexFile);
			IndexFile_DropDownButton.RemoveItem(_selectedIndexFile + 1);

			// Select last item if deleted item was the last one
			int selectedItem = _selectedIndexFile;
			// Selection moves back only when the last file was deleted. For example, with 3 files,
			// deleting index 2 leaves 2 files, so index 1 is selected.
			if (selectedItem >= _kfiCopy.IndexFiles.Count)
				--selectedItem;
			// Cleared because the old index now points to a different file, or to none.
			_selectedIndexFile = -1;
			SelectIndexFile(selectedItem);
		}

		private void EditIndexFileNotes_Button_Click(object sender, EventArgs e)
		{
			using (var notesEditor = new NotesEditor_Dialog(_appContext, _logger))
			{
				string notes = _kfiCopy.IndexFiles[_selectedIndexFile].Notes;
				// The notes are passed by ref and written back only on OK.
				if (notesEditor.ShowNotesEditor(this, GetNumberedIndexFileName(_selectedIndexFile), ref notes) == DialogResult.OK)
				{
					_kfiCopy.IndexFiles[_selectedIndexFile].Notes = notes;
				}
			}
		}

		private new IntegrationContext CreateIntegrationContext()
		{
			IWrappedWindowReference formRef = new WrappedWindowReference(this);
			// Hides the base method. The placeholder replacer is built from `_kfiCopy`, so
			// integrations see the unsaved working copy.
			return new IntegrationContext(_appContext, formRef, _itemProgressFactory, GetPlaceholderReplacer(_kfiCopy), false);
		}

		private void OMRGroups_ListView_DoubleClick(object sender, EventArgs e)
		{
			EditSelectedGroup();
		}

		private void FillGroupColumnWidth()
		{
			// Stretches the first column to the list's client width unless resize events are being
			// ignored.
			if (!_ignoreColumnResizeEvents)
				OMRGroups_ListView.Columns[0].Width = OMRGroups_ListView.ClientSize.Width;
		}

		private void OMRGroups_ListView_SizeChanged(object sender, EventArgs e)
		{
			// Skipped while minimized, when the client size would shrink the column.
			if (WindowState != FormWindowState.Minimized)
				FillGroupColumnWidth();
		}

		protected override void Dispose(bool disposing)
		{
			// Standard designer cleanup: owned components are disposed only on an explicit
			// dispose, and base cleanup always runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
