/*
 * Handles the field grid, copying and pasting of fields, and the output (index file) settings of
 * the dialog; all edits land on _kfiCopy. Index file settings move both ways between the model and
 * two editors. ExtractOutputFormat reads the CSV and XML editors back into the selected
 * KfiIndexFileConfiguration, converting placeholders with the short-format converter.
 * ApplyOutputFormat pushes a configuration into the editors, converting with the long-format
 * converter or showing defaults when custom format is off. Tab switches and the index-file
 * drop-down trigger these transfers, while the flags _isLoading, _isLoadingIndexFile and
 * _resettingFields stop handlers from reacting when the form fills controls itself.
 */
namespace PriraTor.Desktop.Dialogs
{
    using PriraTor.Configuration.Models;
    using PriraTor.Core.Common.Identity;
    using PriraTor.Core.Integrations;
    using PriraTor.Core.Kfis;
    using PriraTor.Core.Routing;
    using PriraTor.Core.Text.Placeholders;
    using PriraTor.Desktop.Common;
    using PriraTor.Desktop.Controls;
    using PriraTor.Desktop.Kfis.UI;
    using PriraTor.Desktop.Kfis.UI.Wpf.KfiIndexFileConditionEditor;
    using PriraTor.Desktop.UI.WinForms;
    using PriraTor.Desktop.UI.Wpf;
    using PriraTor.Drawing;
    using PriraTor.Kfis.Output;
    using PriraTor.LineItems.Text.Placeholders;
    using PriraTor.Placeholders;
    using PriraTor.Primitives;
    using PriraTor.Scanning;
    using PriraTor.Windows.WinForms.Controls.DataGridViews;
    using Microsoft.Extensions.Logging;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    internal partial class KFI_Form : FenveTia
    {
        private void EditNotes_Button_Click(object sender, EventArgs e)
        {
            // The notes are passed by ref, and only an OK result writes the edited text back, so
            // cancelling leaves _kfiCopy.Notes unchanged; the using block disposes the dialog
            // either way.
            using (NotesEditor_Dialog editor = new NotesEditor_Dialog(_appContext, _logger))
            {
                string notes = _kfiCopy.Notes;

                if (editor.ShowNotesEditor(this, _kfiCopy.Name, ref notes) == DialogResult.OK)
                {
                    _kfiCopy.Notes = notes;
                }
            }
        }

        private void Fields_DataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // Each new grid row starts with "No" in the mandatory column before the user edits it.
            e.Row.Cells[MANDATORY_COLUMN_INDEX].Value = "No";
        }

        private void Fields_DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Rows added while the grid is being filled by code are ignored; a row added by the
            // user creates a matching field, so grid rows and _kfiCopy.Fields stay index-aligned.
            if (!_isLoading && !_resettingFields)
            {
                // FieldDefaults is deep-cloned so the new field shares no state with the defaults
                // template.
                KfiFieldConfiguration kfi_field_def = _kfiCopy.FieldDefaults.DeepClone();
                kfi_field_def.Name = DEFAULT_FIELD_NAME;

                _kfiCopy.AddField(kfi_field_def);
                _kfiSettingsChanged = true;
            }
        }

        private void Fields_DataGridView_Resize(object sender, EventArgs e)
        {
            if (!_isLoading && _fieldNameColumn != null)
            {
                // Keeps the name column at a fifth of the grid width, e.g. a 503 px grid gives
                // 100.6, truncated to 100 px.
                _fieldNameColumn.Width = (int)(Fields_DataGridView.Width * 0.2);
            }
        }

        private void CopyFields_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopySelectedFieldsToClipboard();
        }

        private void CopySelectedFieldsToClipboard()
        {
            try
            {
                // The clipboard is cleared first, so each copy replaces earlier contents instead
                // of appending to them.
                KfiClipboardData.Instance.Clear();

                foreach (DataGridViewRow row in Fields_DataGridView.SelectedRows.Cast<DataGridViewRow>().Reverse())
                {
                    // Rows map to fields by row index; the field objects themselves are stored,
                    // and cloning happens only when pasting.
                    KfiClipboardData.Instance.KfiFields.Add(_kfiCopy.Fields[row.Index]);
                }

                // With no rows selected, the field at _currentField is copied instead, so a copy
                // with nothing selected still takes the current field.
                if (!KfiClipboardData.Instance.KfiFields.Any())
                {
                    KfiClipboardData.Instance.KfiFields.Add(_kfiCopy.Fields[_currentField]);
                }
            }
            catch (Exception ex)
            {
                // Errors such as an out-of-range index are logged and swallowed, which can leave
                // the clipboard partly filled or empty.
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void PasteFields_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Pasting does nothing while the clipboard holds no fields.
                if (KfiClipboardData.Instance.KfiFields.Any())
                {
                    SaveAll(false, false);

                    KfiConfiguration kfi = _kfiCopy;
                    // Insertion starts at the first selected row and the index moves on after each
                    // field, keeping clipboard order, e.g. three fields pasted at 4 land at 4, 5
                    // and 6.
                    int paste_index = GetFirstSelectedRowIndex();

                    foreach (KfiFieldConfiguration kfi_field in KfiClipboardData.Instance.KfiFields)
                    {
                        // Each field is deep-cloned, so the same clipboard can be pasted many
                        // times without two fields sharing one object.
                        kfi.InsertField(kfi_field.DeepClone(), paste_index, _logger);
                        paste_index++;
                    }

                    // After the insert, both grids are redrawn with their scroll position kept and
                    // the current row is selected again.
                    _kfiFieldPositionsAltered = true;

                    RefreshFieldsGridMaintainingScroll();
                    RefreshOmrGridMaintainingScroll();
                    SelectCurrentRow();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private PlaceholderReplacer GetPlaceholderReplacer(KfiConfiguration kfi)
        {
            // Builds a session replacer from the user session and the server identity in settings,
            // then registers a KFI handler for the given kfi so KFI-specific placeholders resolve
            // too.
            IUserSessionDetails user_details = new UserSessionDetailsAdaptor(_appContext);
            var server_id = ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings);

            return PlaceholderReplacerFactory.CreateSession(user_details, server_id, _logger).RegisterHandler(new PriraTor.Kfis.Text.Placeholders.KfiPlaceholderHandler(kfi));
        }

        private string GetDefaultCombinedIndexNameSource()
        {
            // Maps three flags onto one entry of COMBINED_FILENAME_SOURCES: prompting wins over
            // import-file naming, choosing entry 2 with the batch suffix and entry 1 without it;
            // import-file naming gives 3 and no flag gives 0.
            if (_kfiCopy.PromptForKfiOutputFileName)
            {
                if (_kfiCopy.DefaultKfiIndexToBatchSuffix)
                {
                    return COMBINED_FILENAME_SOURCES[2];
                }
                else
                {
                    return COMBINED_FILENAME_SOURCES[1];
                }
            }
            else
            if (_kfiCopy.UseImportFileNameAsKfiOutputFileName)
            {
                return COMBINED_FILENAME_SOURCES[3];
            }
            else
            {
                return COMBINED_FILENAME_SOURCES[0];
            }
        }

        private bool SetDefaultCombinedIndexNameSource(string source)
        {
            try
            {
                // An unknown source makes FindIndex return -1, which is clamped to 0 and clears
                // all three flags; matching ignores case. Index 2 sets prompting and batch suffix,
                // and GetDefaultCombinedIndexNameSource then returns entry 2 again, so entries 0
                // to 3 round-trip.
                int index = Math.Max(0, Array.FindIndex(COMBINED_FILENAME_SOURCES, (f) => string.Equals(f, source, StringComparison.CurrentCultureIgnoreCase)));

                _kfiCopy.PromptForKfiOutputFileName = (index == 1 || index == 2);
                _kfiCopy.DefaultKfiIndexToBatchSuffix = (index == 2);
                _kfiCopy.UseImportFileNameAsKfiOutputFileName = (index == 3);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // False is returned only when an exception was caught and logged.
            return false;
        }

        private void Name_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Name edits reach the selected index file only when it is not being loaded and one is
            // selected, with -1 meaning none.
            if (!_isLoadingIndexFile)
            {
                if (_selectedIndexFile > -1)
                {
                    _kfiCopy.IndexFiles[_selectedIndexFile].Name = Name_TextBox.Text;
                }
            }
        }

        private void Output_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            // Changes made while loading are ignored; each case keeps the editors and the selected
            // index file of _kfiCopy in step.
            if (!_isLoading && !_isLoadingIndexFile)
            {
                switch (property_id)
                {
                    case FILE_FORMAT_ID:
                        {
                            IndexFileTypes file_type = FileTypeFromName(new_value);
                            // Only the other format's default extension is swapped, so a custom
                            // extension such as "dat" is kept when the format changes.
                            string current_ext = Output_PropertyGrid[FILE_EXTENSION_ID].Value;

                            //switch between csv and xml output sensibly
                            if (file_type == IndexFileTypes.Txt && current_ext.Equals("xml", StringComparison.CurrentCultureIgnoreCase))
                            {
                                Output_PropertyGrid[FILE_EXTENSION_ID].Value = "txt";
                            }
                            else if (file_type == IndexFileTypes.Xml && current_ext.Equals("txt", StringComparison.CurrentCultureIgnoreCase))
                            {
                                Output_PropertyGrid[FILE_EXTENSION_ID].Value = "xml";
                            }

                            SetOutputControlsVisible(file_type);
                            SetIndexFormatPropertiesVisible(file_type);
                            break;
                        }
                    case USE_CUSTOM_FORMAT_ID:
                        {
                            IndexFileTypes file_type = FileTypeFromName(Output_PropertyGrid[FILE_FORMAT_ID].Value);

                            SetIndexFormatPropertiesVisible(file_type);
                            // The editors are saved only when the box now reads unchecked, so the
                            // custom formats being left are stored before ApplyOutputFormat shows
                            // defaults; when it reads checked, the stored custom formats are
                            // loaded instead.
                            ExtractPreviousOutputFormat();
                            ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
                            break;
                        }
                    case CSV_APPLY_QUOTES_ID:
                        {
                            // Editor contents are saved first, because ApplyOutputFormat rebuilds
                            // the editor settings from the index file and would otherwise drop
                            // unsaved edits.
                            ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);

                            _kfiCopy.IndexFiles[_selectedIndexFile].CsvApplyQuotes = Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Checked;

                            ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
                            break;
                        }
                    case CSV_SEPARATOR_ID:
                        {
                            // Same save, set and reapply order as for quotes, so the editor shows
                            // the new separator without losing edits.
                            ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);

                            _kfiCopy.IndexFiles[_selectedIndexFile].CsvSeparator = new_value;

                            ApplyOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
                            break;
                        }
                    case COMBINED_OUTPUT_ID:
                        {
                            // Combined output switches the XML editor between single and
                            // multi-document structure.
                            CustomXml_Editor.UseMultiDocumentStructure = Output_PropertyGrid[COMBINED_OUTPUT_ID].Checked;
                            break;
                        }
                }
            }
        }

        private void Output_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                // Only the file condition property opens an editor; current_value and
                // cancel_change are left untouched.
                if (property_id == FILE_CONDITION_ID)
                {
                    ShowIndexFileConditionEditor();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void ShowIndexFileConditionEditor()
        {
            KfiIndexFileConfiguration index_file = _kfiCopy.IndexFiles[_selectedIndexFile];
            // The condition is edited on a deep clone and assigned back only when the WPF dialog
            // returns true; cancel or null leaves the original condition in place.
            KfiIndexFileConditionConfiguration kfi_condition_copy = index_file.Condition.DeepClone();
            WindowPositionFromSettings reference_point = new(_appContext.ConfigFile, Handle, _logger);
            KfiIndexFileConditionPresenter presenter = new(reference_point, kfi_condition_copy, _logger);

            if (presenter.ShowDialog() == true)
            {
                index_file.Condition = kfi_condition_copy;
            }
        }

        private void SetOutputControlsVisible(IndexFileTypes format)
        {
            // Exactly one editor is shown: Xml uses the XML tab, and any other type, Txt included,
            // uses the CSV tab.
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

        private void ExtractPreviousOutputFormat()
        {
            // Reads the custom-format box to decide whether the editors currently hold custom
            // formats worth saving.
            if (!Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked)
            {
                ExtractOutputFormat(_kfiCopy.IndexFiles[_selectedIndexFile]);
            }
        }

        private void ExtractOutputFormat(KfiIndexFileConfiguration index_file)
        {
            // The inverse of ApplyOutputFormat: CSV area flags and formats, link and show-column
            // flags, and XML packed nodes are copied into index_file, with formats converted by
            // the short-format converter. CsvSeparator and CsvApplyQuotes are not read here; the
            // property grid cases write them.
            CustomCsvEditor.CustomCsvSettings csv = CustomCsv_Editor.Settings;
            PlaceholderConverter long_converter = PlaceholderConverterFactory.CreateShortFormatConverter(_kfiCopy, _logger);

            index_file.CsvOutputHeader = csv.Header.Enabled;
            index_file.CsvHeaderFormat = long_converter.Convert(csv.Header.Format);
            index_file.CsvOutputData = csv.Data.Enabled;
            index_file.CsvDataFormat = long_converter.Convert(csv.Data.Format);
            index_file.CsvOutputLineItems = csv.LineItems.Enabled;
            index_file.CsvLineItemsItem = csv.LineItemsItem;

            // The line-items converter is a clone, so the field-specific rule registered below
            // does not affect header, data or footer conversion.
            PlaceholderConverter converter = long_converter.Clone();

            if (csv.LineItemsItem > -1)
            {
                // CsvLineItemsItem counts only grid fields, e.g. 1 picks the second field whose
                // IsGrid is true; a value past the last grid field yields null, and line items
                // then convert without field-specific names.
                KfiFieldConfiguration? lineitems_field = _kfiCopy.Fields.Cast<KfiFieldConfiguration>().Where(f => f.IsGrid).Skip(csv.LineItemsItem).FirstOrDefault();

                if (lineitems_field != null)
                {
                    converter.RegisterConverter((string name, string uppercase_placeholder) => LineItemsPlaceholderNames.GetShortName(name, uppercase_placeholder, lineitems_field));
                }
            }

            index_file.CsvLineItemsFormat = converter.Convert(csv.LineItems.Format);

            index_file.CsvOutputFooter = csv.Footer.Enabled;
            index_file.CsvFooterFormat = long_converter.Convert(csv.Footer.Format);
            index_file.CsvLinkHeader = csv.Header.ColumnsLinked;
            index_file.CsvLinkLineItems = csv.LineItems.ColumnsLinked;
            index_file.CsvLinkFooter = csv.Footer.ColumnsLinked;
            index_file.CsvShowColumns = csv.ShowColumns;
            index_file.XmlFormat = CustomXml_Editor.PackedNodes;
        }

        private void ApplyOutputFormat(KfiIndexFileConfiguration index_file)
        {
            // Each call builds a fresh settings object; with custom format off, both editors are
            // read-only.
            bool custom_format = Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;

            CustomCsv_Editor.ReadOnly = !custom_format;

            CustomCsvEditor.CustomCsvSettings csv_options = new CustomCsvEditor.CustomCsvSettings();
            csv_options.Kfi = _kfiCopy;

            if (custom_format)
            {
                csv_options.Header.Enabled = index_file.CsvOutputHeader;
                csv_options.Header.Format = index_file.CsvHeaderFormat;
                csv_options.Data.Enabled = index_file.CsvOutputData;
                csv_options.Data.Format = index_file.CsvDataFormat;
                csv_options.LineItems.Enabled = index_file.CsvOutputLineItems;
                csv_options.LineItemsItem = index_file.CsvLineItemsItem;
                csv_options.LineItems.Format = index_file.CsvLineItemsFormat;
                csv_options.Footer.Enabled = index_file.CsvOutputFooter;
                csv_options.Footer.Format = index_file.CsvFooterFormat;
                csv_options.Header.ColumnsLinked = index_file.CsvLinkHeader;
                csv_options.LineItems.ColumnsLinked = index_file.CsvLinkLineItems;
                csv_options.Footer.ColumnsLinked = index_file.CsvLinkFooter;
                csv_options.ColumnDelimiter = index_file.CsvSeparator;
                csv_options.ShowColumns = index_file.CsvShowColumns;
                csv_options.QuoteAllCells = index_file.CsvApplyQuotes;
            }
            else
            {
                // Defaults are data only, comma-separated, every cell quoted and columns shown,
                // with line items off (-1). The custom formats stored on index_file are not
                // overwritten, so turning custom back on restores them.
                csv_options.Header.Enabled = false;
                csv_options.Header.Format = string.Empty;
                csv_options.Data.Enabled = true;
                csv_options.Data.Format = DefaultCsvFormat.DataFormatForKfi(_kfiCopy);
                csv_options.LineItems.Enabled = false;
                csv_options.LineItemsItem = -1;
                csv_options.LineItems.Format = string.Empty;
                csv_options.Footer.Enabled = false;
                csv_options.Footer.Format = string.Empty;
                csv_options.Header.ColumnsLinked = true;
                csv_options.Footer.ColumnsLinked = true;
                csv_options.ColumnDelimiter = ",";
                csv_options.ShowColumns = true;
                csv_options.QuoteAllCells = true;
            }

            PlaceholderConverter converter = PlaceholderConverterFactory.CreateLongFormatConverter(_kfiCopy, _logger);

            // Every area, line items included, is converted to long form before display.
            csv_options.Areas.ForEach(a => a.Format = converter.Convert(a.Format));

            if (csv_options.LineItemsItem > -1)
            {
                KfiFieldConfiguration? lineitems_field = _kfiCopy.Fields.Cast<KfiFieldConfiguration>().Where(f => f.IsGrid).Skip(csv_options.LineItemsItem).FirstOrDefault();

                if (lineitems_field != null)
                {
                    // Line items get a second pass with a clone that adds names for the selected
                    // grid field, so the extra rule touches only that area.
                    PlaceholderConverter lineitems_converter = converter.Clone().RegisterConverter((string name, string uppercase_placeholder) => LineItemsPlaceholderNames.GetLongName(name, uppercase_placeholder, lineitems_field));

                    csv_options.LineItems.Format = lineitems_converter.Convert(csv_options.LineItems.Format);
                }
            }

            CustomCsv_Editor.Settings = csv_options;

            CustomXml_Editor.ReadOnly = !custom_format;

            // The XML editor shows the stored packed nodes for custom format, otherwise nodes
            // generated from the KFI fields by XmlIndexFileBuilder.
            if (custom_format)
            {
                CustomXml_Editor.PackedNodes = index_file.XmlFormat;
            }
            else
            {
                CustomXml_Editor.PackedNodes = XmlIndexFileBuilder.GetDefaultXmlPackedNodes(_kfiCopy, _logger).ToList();
            }
        }

        private void SetIndexFormatPropertiesVisible(IndexFileTypes file_type)
        {
            // Skipped while an index file is loading. Encoding shows for any Txt file; CSV options
            // only for custom Txt; legacy fixes and upload headers also need to be already
            // checked, so once unchecked they stay hidden; exclude-blanks shows only for
            // non-custom Xml.
            if (!_isLoadingIndexFile)
            {
                bool custom_format = Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Checked;
                bool csv_type = custom_format && file_type == IndexFileTypes.Txt;

                Output_PropertyGrid[FILE_ENCODING_ID].Visible = (file_type == IndexFileTypes.Txt);
                Output_PropertyGrid[CSV_GROUP_SEPARATOR_ID].Visible = csv_type;
                Output_PropertyGrid[CSV_SEPARATOR_ID].Visible = csv_type;
                Output_PropertyGrid[CSV_APPLY_QUOTES_ID].Visible = csv_type;
                Output_PropertyGrid[CSV_FIXED_WIDTH_ID].Visible = csv_type;
                Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Visible = csv_type && Output_PropertyGrid[CSV_LEGACY_FIXES_ID].Checked;
                Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Visible = csv_type && Output_PropertyGrid[CSV_USE_UPLOAD_HEADERS_ID].Checked;
                Output_PropertyGrid[XML_EXCLUDE_BLANKS_ID].Visible = (file_type == IndexFileTypes.Xml && !custom_format);

                var expanded = Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded;
                Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded = expanded; // to refresh the properties view
            }
        }

        private IndexFileTypes FileTypeFromName(string name)
        {
            // Relies on INDEX_FILE_FORMATS order matching the IndexFileTypes values; an unknown
            // name gives (IndexFileTypes)(-1). FileTypeToName below is the inverse lookup.
            return (IndexFileTypes)Array.FindIndex(INDEX_FILE_FORMATS, f => string.Equals(f, name, StringComparison.CurrentCultureIgnoreCase));
        }

        private string FileTypeToName(IndexFileTypes file_type)
        {
            return INDEX_FILE_FORMATS[(int)file_type];
        }

        private void Main_TabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Entering the output tab refreshes the editors' placeholder lists before loading
            // properties, so fields renamed on other tabs show up.
            if (e.TabPage == Output_TapPage)
            {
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
            // Leaving the output tab saves editor contents to _kfiCopy before other tabs change
            // the fields.
            if (e.TabPage == Output_TapPage)
            {
                ExtractCurrentIndexFileProperties();
            }
        }

        private void Fields_DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (!_isLoading && !_resettingFields)
            {
                if (e.ColumnIndex == Fields_DataGridView.Columns[FIELD_NAME_COLUMN_INDEX].Index)
                {
                    // Only rows backed by a field are handled; the grid's new-row entry has index
                    // Fields.Count and is skipped.
                    if (e.RowIndex < _kfiCopy.Fields.Count)
                    {
                        // A null field name compares as empty, and the changed flag is set only
                        // when the text really differs.
                        if ((_kfiCopy.Fields[e.RowIndex].Name ?? string.Empty) != Fields_DataGridView[e.ColumnIndex, e.RowIndex].Value.ToNonNullString())
                        {
                            _kfiCopy.Fields[e.RowIndex].Name = Fields_DataGridView[e.ColumnIndex, e.RowIndex].Value.ToNonNullString();
                            _kfiSettingsChanged = true;
                        }
                    }
                }
            }
        }

        private void IndexFile_DropDownButton_DropDownOpening(object sender, EventArgs e)
        {
            // The current index file is saved before the menu opens, so item names reflect its
            // latest edits; delete is disabled with one file left, so at least one index file
            // remains.
            ExtractCurrentIndexFileProperties();

            _deleteIndexFileMenuItem.Enabled = (_kfiCopy.IndexFiles.Count > 1);

            Enumerable.Range(0, _kfiCopy.IndexFiles.Count).ToList().ForEach(i => SetIndexFileMenuName(i));
        }

        private void AddIndexFile_Clicked(object sender, EventArgs e)
        {
            KfiIndexFileConfiguration file = new KfiIndexFileConfiguration();

            _kfiCopy.IndexFiles.Add(file);

            // The new file is appended, so its index is Count - 1, and it is selected at once.
            int file_index = _kfiCopy.IndexFiles.Count - 1;

            AddIndexFileMenu(file_index);
            SelectIndexFile(file_index);
        }

        private void AddIndexFileMenu(int file_index)
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(string.Empty, null, SelectIndexFile_Click);

            mi.Tag = file_index;

            // Menu items sit one place after their index file, e.g. index file 0 is item 1, and
            // Tag carries the index file position.
            IndexFile_DropDownButton.InsertItem(file_index + 1, mi);
        }

        private void DeleteIndexFile_Clicked(object sender, EventArgs e)
        {
            // The index file and its menu item are removed at the same position, keeping the
            // offset of one.
            _kfiCopy.IndexFiles.RemoveAt(_selectedIndexFile);
            IndexFile_DropDownButton.RemoveItem(_selectedIndexFile + 1);

            int new_selection = _selectedIndexFile;

            // The selection stays at the same position, or moves back one when the last file was
            // removed, e.g. deleting 2 of 3 selects 1.
            if (new_selection >= _kfiCopy.IndexFiles.Count)
            {
                new_selection--;
            }

            // Clearing _selectedIndexFile first means SelectIndexFile sees no current file, since
            // the old position now refers to a different file or to none.
            _selectedIndexFile = -1;
            SelectIndexFile(new_selection);
        }

        private void EditIndexFileNotes_Button_Click(object sender, EventArgs e)
        {
            using (NotesEditor_Dialog editor = new NotesEditor_Dialog(_appContext, _logger))
            {
                string notes = _kfiCopy.IndexFiles[_selectedIndexFile].Notes;

                // The dialog title uses the numbered index file name, and only an OK result writes
                // the notes back.
                if (editor.ShowNotesEditor(this, GetNumberedIndexFileName(_selectedIndexFile), ref notes) == DialogResult.OK)
                {
                    _kfiCopy.IndexFiles[_selectedIndexFile].Notes = notes;
                }
            }
        }

        private IntegrationContext CreateIntegrationContext()
        {
            // Each call builds a fresh placeholder replacer bound to _kfiCopy, so it sees the
            // current edits.
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, GetPlaceholderReplacer(_kfiCopy), false);
        }

        private void OMRGroups_ListView_DoubleClick(object sender, EventArgs e)
        {
            EditSelectedGroup();
        }

        private void FillGroupColumnWidth()
        {
            if (!_ignoreColumnResizeEvents)
            {
                // Column 0 is stretched to the list's client width unless resize events are being
                // ignored.
                OMRGroups_ListView.Columns[0].Width = OMRGroups_ListView.ClientSize.Width;
            }
        }

        private void OMRGroups_ListView_SizeChanged(object sender, EventArgs e)
        {
            // Skipped while minimized, so the column is not shrunk to the minimized client size.
            if (WindowState != FormWindowState.Minimized)
            {
                FillGroupColumnWidth();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is released only on explicit disposal, then the base class
            // disposes itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
