/*
 * Keeps the form's field grid and OMR group list in step with the working copy `_kfiCopy`, runs
 * the KFI add, copy, rename, delete, OK and Apply buttons, and imports a new template image. Edits
 * are made on `_kfiCopy`, and both lists are rebuilt from it after each change.
 * `ApplyAndSaveCurrentKfi` pushes a clone of `_kfiCopy` into the application configuration and
 * writes the settings. The template import turns the chosen file into a temporary TIF, checks its
 * page count and resolution, and copies it into the KFI templates folder. It then resizes
 * `TemplatePages` to the new page count and drops zones that no longer fit.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Drarivan.ImagXpressSdk;

using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Configurables;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Kfis;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form : FenveTia
    {
        #region GUI

        /// <summary>
        /// Returns the index file's own name when it has one. Otherwise it builds a label from the
        /// format choice and the lower-cased type name; for example, an unnamed file with
        /// `UseCustomFormat` false whose `FileTypeToName` gives "CSV" becomes "(default csv)".
        /// `file_index` must be a valid index into `IndexFiles`.
        /// </summary>
        private string GetIndexFileName(int file_index)
        {
            if (!string.IsNullOrEmpty(_kfiCopy.IndexFiles[file_index].Name))
                return _kfiCopy.IndexFiles[file_index].Name;

            return $"({(_kfiCopy.IndexFiles[file_index].UseCustomFormat ? "custom" : "default")} {FileTypeToName(_kfiCopy.IndexFiles[file_index].FileType).ToLower()})";
        }

        /// <summary>
        /// Numbering is 1-based for display, so index 0 gives "1. " followed by the name or label.
        /// </summary>
        private string GetNumberedIndexFileName(int file_index)
        {
            return $"{(file_index + 1)}. {GetIndexFileName(file_index)}";
        }

        /// <summary>
        /// Remembers which item was at the top before the rebuild, then restores it after clamping
        /// it to the new item count. For example, if the top was item 12 and the rebuilt list has 5
        /// items, item 4 goes to the top. When the list is empty, 0 is stored and nothing is
        /// restored.
        /// </summary>
        private void RefreshOmrGridMaintainingScroll()
        {
            int firstDisplayedRow = OMRGroups_ListView.Items.Count > 0 ? OMRGroups_ListView.TopItem.Index : 0;
            RefreshOmrGrid();
            try
            {
                if (OMRGroups_ListView.Items.Count > 0)
                {
                    OMRGroups_ListView.TopItem = OMRGroups_ListView.Items[Math.Min(firstDisplayedRow, OMRGroups_ListView.Items.Count - 1)];
                }
            }
            catch (Exception ex)
            {
                // A failure to restore the scroll position is only logged and is not rethrown, so
                // the rebuilt list stays in place.
                _logger.LogError("{ex}", ex);
            }
        }
        /// <summary>
        /// Adds one list item per OMR group, in group order, so an item's index equals its group
        /// index. A group with members shows as "name - member, member". A group without members
        /// shows only its name and logs a warning with the 1-based group number. Any exception is
        /// logged, which can leave the list partly filled.
        /// </summary>
        private void RefreshOmrGrid()
        {
            try
            {
                OMRGroups_ListView.Items.Clear();
                for(int i = 0; i < _kfiCopy.OmrGroups.Count; i ++)
                {
                    var members = FormattedMembers(i, _kfiCopy);
                    if (members.Count > 0)
                    {
                        OMRGroups_ListView.Items.Add(_kfiCopy.GroupNameOrDefault(i) + " - " + string.Join(", ", members));
                    }
                    else
                    {
                        _logger.LogWarning($"No Group Members Detected for Group {i + 1}");
                        // The `?? ""` keeps a null group name from reaching `Items.Add`.
                        OMRGroups_ListView.Items.Add((_kfiCopy.GroupNameOrDefault(i)) ?? "");
                    }
                    
                }
                EnableGroupTabControls();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Group members are 1-based field numbers, so member 1 maps to `Fields[0]`. A member of 0
        /// or one above the field count throws an out-of-range exception. A group with no members
        /// gives an empty array.
        /// </summary>
        public static IReadOnlyList<string> FormattedMembers(int group_index, KfiConfiguration kfi)
        {
            return kfi.OmrGroups[group_index].Members
                              .Select(field_number => kfi.Fields[field_number - 1].Name)
                              .ToArray();
        }

        /// <summary>
        /// Works the same way as the OMR version, using the grid's first displayed scrolling row.
        /// For example, row 20 on top with 8 rows after the rebuild puts row 7 on top.
        /// </summary>
        private void RefreshFieldsGridMaintainingScroll()
        {
            int firstDisplayedRow = Fields_DataGridView.RowCount > 0 ? Fields_DataGridView.FirstDisplayedScrollingRowIndex : 0;
            RefreshFieldsGrid();
            try
            {
                if (Fields_DataGridView.RowCount > 0)
                {
                    Fields_DataGridView.FirstDisplayedScrollingRowIndex = Math.Min(firstDisplayedRow, Fields_DataGridView.RowCount - 1);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void RefreshFieldsGrid()
        {
            // Held true for the whole rebuild and cleared only at the end.
            _resettingFields = true;
            // Drawing and layout are suspended so that adding many rows does not repaint once per
            // row; both are resumed after the loop.
            Fields_DataGridView.SuspendDrawing();
            Fields_DataGridView.SuspendLayout();
            Fields_DataGridView.Rows.Clear();

            // Null entries in `Fields` get no row, so grid row indexes match field indexes only
            // while no entry is null.
            for (int i = 0; i < _kfiCopy.Fields.Count; i++)
            {
                var field = _kfiCopy.Fields[i];
                if (field!= null)
                    AddRow(field.Name ?? string.Empty, field.DefaultValue ?? string.Empty, field.IsMandatory);
            }

            Fields_DataGridView.ResumeLayout();
            Fields_DataGridView.ResumeDrawing();

            // Ends any pending edit and clears the current cell, so no cell is left selected or in
            // edit mode after the rebuild.
            Fields_DataGridView.EndEdit();
            Fields_DataGridView.CurrentCell = null;

            _resettingFields = false;
        }

        /// <summary>
        /// Writes one grid row for a field. Mandatory is stored as the text "Yes" or "No", and
        /// `EditCurrentField` reads it back by comparing with "Yes". The properties column always
        /// shows "Edit" as its text.
        /// </summary>
        private void AddRow(string field_name, string field_default, bool is_mandatory)
        {
            var rowIndex = Fields_DataGridView.Rows.Add();
            var row = Fields_DataGridView.Rows[rowIndex];

            row.Cells[FIELD_NAME_COLUMN_INDEX].Value = field_name;
            row.Cells[DEFAULT_VALUE_COLUMN_INDEX].Value = field_default;
            row.Cells[MANDATORY_COLUMN_INDEX].Value = is_mandatory ? "Yes" : "No";
            row.Cells[PROPERTIES_COLUMN_INDEX].Value = "Edit";
        }

        #region Grid Events

        private void Fields_DataGridView_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The clicked row is recorded before the column is checked, so any content click
                // moves `_currentField`. A header click gives row -1, which `EditCurrentField`
                // rejects.
                _currentField = e.RowIndex;
                if (IsEditColumn(e.ColumnIndex))
                {
                    EditCurrentField();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private static bool IsEditColumn(int column_index)
        {
            // Column 3 is treated as the Edit column.
            return (column_index == 3);
        }

        #endregion Grid Events

        #endregion GUI

        #region Form Action Buttons

        private void EditCurrentField()
        {
            // The grid's last row is not counted as a field, so only rows 0 to RowCount-2 can be
            // edited, and clicking Edit on the last row does nothing.
            int row_count = Fields_DataGridView.RowCount - 1;
            if ((_currentField > -1) && (_currentField < row_count))
            {
                //Make sure something isn't screwing up the number of fields
                while (_kfiCopy.Fields.Count > row_count)
                {
                    // Trims extra fields from the end. For example, with 6 grid rows (`row_count`
                    // 5) and 7 fields, the last two fields are removed.
                    _kfiCopy.Fields.RemoveAt(_kfiCopy.Fields.Count - 1);
                }

                //Adding a new feild, add a default set of properties
                while (_kfiCopy.Fields.Count < row_count)
                {
                    // Pads with deep clones of the field defaults, so new fields do not share
                    // objects with `FieldDefaults` or with each other. For example, 3 fields and
                    // `row_count` 5 adds two.
                    var newField = _kfiCopy.FieldDefaults.DeepClone();
                    _kfiCopy.AddField(newField);
                }

                _kfiCopy.Fields[_currentField].DefaultValue = Fields_DataGridView.Rows[_currentField].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue?.ToString() ?? string.Empty;
                // Mandatory is true only when the cell's formatted text is exactly "Yes".
                _kfiCopy.Fields[_currentField].IsMandatory = Fields_DataGridView.Rows[_currentField].Cells[MANDATORY_COLUMN_INDEX].FormattedValue?.ToString() == "Yes";

                SaveAll(false, false);  //Save the new name and field count

                ShowKFIFieldForm();
            }
        }

        /// <summary>
        /// The dialog works on a deep clone of `_kfiCopy`, so Cancel throws its changes away. On OK
        /// the result is cloned again into `_kfiCopy`, so the form keeps no objects shared with the
        /// dialog's copy. Both lists are then rebuilt with their scroll kept, and the current row
        /// is selected again. The window effect stays in place only while the dialog is open.
        /// </summary>
        internal void ShowKFIFieldForm()
        {
            var loadNewTemplate = false;
            SaveKFI(false);

            using (var _ = new TransparentWindowEffect(Handle, 0))
            {
                using (var frmKfiField = new KfiField_Form(_appContext, _eventNotifier, _memoryServices, _logger))
                {
                    var clonedKfiCopy = _kfiCopy.DeepClone();
                    PlaceholderReplacer placeholderReplacer = GetPlaceholderReplacer(clonedKfiCopy);

                    // `_debugImageFilePath` and `loadNewTemplate` are passed by reference, so the
                    // dialog can change them. The `loadNewTemplate` value is thrown away when the
                    // dialog is not closed with OK.
                    if (frmKfiField.ShowKfiFieldSettings(this, false, clonedKfiCopy, _currentField, ref _debugImageFilePath, ref loadNewTemplate, placeholderReplacer, _itemProgressFactory, _activeViewerDocument) == DialogResult.OK)
                    {
                        _kfiCopy = clonedKfiCopy.DeepClone();

                        RefreshFieldsGridMaintainingScroll();
                        RefreshOmrGridMaintainingScroll();
                        SelectCurrentRow();
                    }
                    else
                        loadNewTemplate = false;
                }
            }
            // An OR is used so that a new template can set `_kfiChanged` but can never clear a
            // change recorded earlier.
            _kfiChanged |= loadNewTemplate;
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void New_Button_Click(object sender, EventArgs e)
        {
            AddKFI(string.Empty);
        }

        /// <summary>
        /// Goes on only when `SavedKFIChanges` returns true and the user enters a name not already
        /// in `Kfis.Names`. When no KFI matches `copy_from_name`, a new blank `KfiConfiguration` is
        /// cloned under the new name. The new item is added to both the configuration and the combo
        /// box, and then the combo text is switched to it.
        /// </summary>
        private void AddKFI(string copy_from_name)
        {
            string new_name = string.Empty;
            try
            {
                if (SavedKFIChanges())
                {
                    if (SettingsItemNameUIUtil.PromptForNewName("Enter a KFI name for these settings", "Save KFI As", "The KFI name '{0}' is already in use. Please try another name.", copy_from_name, ref new_name, _appContext.AppConfig.Kfis.Names, false))
                    {
                        Cursor = Cursors.WaitCursor;

                        var newKfi = (_appContext.AppConfig.Kfis.ItemOrNullByName(copy_from_name) ?? new KfiConfiguration()).CloneAsNew(new_name);
                        _appContext.AppConfig.Kfis.Add(newKfi);
                        KFI_ComboBox.Items.Add(new_name);
                        // `_addingNewKFI` is true only while the combo text is being set to the
                        // new name.
                        _addingNewKFI = true;
                        KFI_ComboBox.Text = new_name;
                        _addingNewKFI = false;

                        // When the template image copy succeeds, `_kfiCopy` gets a template path
                        // of the new name plus the source template's extension. The text box shows
                        // that path joined to the KFI templates folder.
                        if (TemplateImage.Copy(_appContext, newKfi, new_name, _logger) && !string.IsNullOrEmpty(newKfi.GetTemplatePath(_appContext)))
                        {
                            _kfiCopy.TemplatePath = new PathSetting(new_name + Path.GetExtension(newKfi.GetTemplatePath(_appContext)!));
                            TemplateName_TextBox.Text = System.IO.Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfiCopy.GetTemplatePath(_appContext));
                            ImagePath_Label.Text = Path.GetFileName(TemplateName_TextBox.Text);
                        }

                        SaveKFI(true);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // Always puts the cursor back, including after an exception or a refused prompt.
                Cursor = Cursors.Default;
            }
        }

        private void Copy_Button_Click(object sender, EventArgs e)
        {
            // Copy reuses `AddKFI` and passes the current KFI's name as the source to clone.
            AddKFI(_kfiCopy.Name ?? string.Empty);
        }

        private void Rename_Button_Click(object sender, EventArgs e)
        {
            string current_name = KFI_ComboBox.Text;
            // The default entry cannot be renamed; the user is warned and nothing changes.
            if (current_name == ApplicationConstants.DEFAULT_ITEM)
            {
                LoggingNotification.LogWarningAndShowUser("You are not allowed to rename the default entry from the list.", string.Empty);
                return;
            }

            RenameKFI(current_name);
        }

        /// <summary>
        /// The old template file name is read from the text box before anything is renamed. The
        /// configuration item is found by `Uid`, because the name is what changes. The current KFI
        /// name and all references in the configuration are updated to the new name.
        /// `_kfiCopy.Name` is set before `ApplyAndSaveCurrentKfi`, so the stored clone carries the
        /// new name. Last, the combo box is refilled in natural, case-insensitive order and set to
        /// the new name.
        /// </summary>
        private void RenameKFI(string current_name)
        {
            string new_name = string.Empty;
            string old_image_path;

            try
            {
                old_image_path = System.IO.Path.GetFileName(TemplateName_TextBox.Text);

                if (SettingsItemNameUIUtil.PromptForNewName("Enter a KFI name for these settings", "Rename KFI as", "The KFI name '{0}' is already in use. Please try another name.", current_name, ref new_name, _appContext.AppConfig.Kfis.Names, true))
                {
                    Cursor = Cursors.WaitCursor;

                    string uid = _kfiCopy.Meta.Uid;
                    _appContext.AppConfig.Kfis.UpdateName(_appContext.AppConfig.Kfis.ItemByUid(uid), new_name);
                    _appContext.AppConfig.CurrentKfiName = new_name;

                    ConfigurationReferenceRenamer.RenameKfiReferences(_appContext.AppConfig, current_name, new_name, uid, _logger);

                    //Rename the KFI template if it's also named after the KFI
                    if (!string.IsNullOrEmpty(old_image_path) && TemplateImage.Rename(AppFolderPaths.KfiTemplates(_appContext), old_image_path, new_name, _logger))
                    {
                        // The template path is changed only when `TemplateImage.Rename` reports
                        // success. The new path keeps the old file's extension under the new name.
                        _kfiCopy.TemplatePath = new PathSetting(new_name + Path.GetExtension(old_image_path));
                        TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext);
                    }

                    _kfiCopy.Name = new_name;
                    ApplyAndSaveCurrentKfi();

                    Common.FormUtil.FillComboBox(KFI_ComboBox, _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase), true, false);
                    _addingNewKFI = true;
                    KFI_ComboBox.Text = new_name;
                    _addingNewKFI = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ApplyAndSaveCurrentKfi()
        {
            _logger.LogInformation("Committing KFI changes");
            // A clone is stored, so later edits to `_kfiCopy` do not reach the configuration until
            // the next call.
            _appContext.AppConfig.Kfis.ReplaceWithClone(_kfiCopy);

            // Save after every change to KFI so that the sub-forms can see the new data
            _appContext.SerialiseAndSaveAppSettings(_logger);
        }

        private void Delete_Button_Click(object sender, EventArgs e)
        {
            DeleteCurrentKFI();
        }

        private void DeleteCurrentKFI()
        {
            try
            {
                var current_name = KFI_ComboBox.Text;
                // The default entry cannot be deleted; the user is warned and nothing is removed.
                if (current_name == ApplicationConstants.DEFAULT_ITEM)
                {
                    LoggingNotification.LogWarningAndShowUser("You are not allowed to delete the default entry from the list", string.Empty);
                    return;
                }
                if (MessageBox.Show("Are you sure you want to delete KFI " + current_name + "?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Cursor = Cursors.WaitCursor;

                    var image_file = TemplateName_TextBox.Text;
                    // The template file is deleted only if it exists and the user confirms a
                    // second prompt. The KFI itself is removed either way.
                    if (System.IO.File.Exists(image_file) && (MessageBox.Show("A template file is associated with this KFI.\n\nWould you like to delete it?", "Delete Template File?", MessageBoxButtons.YesNo) == DialogResult.Yes))
                        System.IO.File.Delete(image_file);

                    // The configuration entry is found by the working copy's `Uid`, not by the
                    // combo text.
                    _appContext.AppConfig.Kfis.Remove(_appContext.AppConfig.Kfis.ItemByUid(_kfiCopy.Meta.Uid));

                    var selectedIndex = KFI_ComboBox.SelectedIndex;
                    KFI_ComboBox.Items.RemoveAt(selectedIndex);
                    // Selects the entry before the deleted one, or index 0 when the first entry
                    // was deleted. For example, deleting index 3 selects index 2.
                    KFI_ComboBox.SelectedIndex = Math.Max(0, selectedIndex - 1);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // The form closes only when `SaveAll` reports success, and the field mapping warning
            // is shown before it closes.
            if (SaveAll(false, true))
            {
                ShowFieldMappingWarning();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void Apply_Button_Click(object sender, EventArgs e)
        {
            // Apply runs the same save and warning as OK but leaves the form open.
            if (SaveAll(false, true))
            {
                ShowFieldMappingWarning();
            }
        }

        #endregion Form Action Buttons

        #region Part2 - Template Fields

        private void ChooseTemplateBrowse_Button_Click(object sender, EventArgs e)
        {
            try
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "Browse and select the KFI Master Form";
                    openFileDialog.DefaultExt = ".tif";
                    openFileDialog.Filter = "All Documents|*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png|TIFF Images|*.tif|PDF Images|*.pdf|BMP Images|*.bmp|GIF Images|*.gif|JPEG Images|*.jpg|JPEG 2000 Images|*.jp2|PNG Images|*.png";
                    openFileDialog.FilterIndex = 0;
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.Multiselect = false;
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext) ?? string.Empty;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        Cursor = Cursors.WaitCursor;

                        // The target is always the KFI name with a .tif extension in the templates
                        // folder, whatever the chosen file's type.
                        var newTemplatePath = _kfiCopy.Name + ".tif";
                        var target = System.IO.Path.Combine(AppFolderPaths.KfiTemplates(_appContext) ?? string.Empty, newTemplatePath);
                        // If the user declines to overwrite an existing target, the import stops;
                        // the finally block still resets the cursor.
                        if (System.IO.File.Exists(target))
                            if (MessageBox.Show("The template file already exists, do you want to replace the file with this new image?", "Overwrite Existing Template", MessageBoxButtons.YesNo) != DialogResult.Yes)
                                return;

                        // Copy the file to the Temp directory
                        string source = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                        // A TIF that is not yet final is built in a temporary file (`source`). It
                        // is only copied to the target after the page count and resolution checks
                        // pass.
                        int pageCount;

                        //Check the document it's going to be copied to KfiTemplates isn't a TIF
                        if (!PathUtil.FileHasExtension(openFileDialog.FileName, ".tif"))
                        {
                            // We need to convert the file to a TIF
                            var renderTargetDirectory = PathUtil.Combine(ApplicationInstance.TempFolder, "kfi_import_render");

                            // A non-TIF file is first rendered into page files in a scratch
                            // folder. Those pages are then combined into the temporary TIF. The
                            // finally block deletes the scratch folder whether the conversion
                            // works or not.
                            try
                            {
                                ImportRenderer renderer = FallbackImportRendererFactory.Create(_appContext.License, _logger);

                                var importRenderOptions = new ImportRenderOptions
                                {
                                    TargetFolderPath = renderTargetDirectory,
                                };

                                var sourceFilePath = openFileDialog.FileName;
                                var inputDocument = new InputDocument
                                {
                                    SourceFile =
                                    SourceFile
                                    .CreateNew(new SourceDetailsFileSystem
                                    {
                                        OriginalLocation = sourceFilePath,
                                    },
                                    FileSources.FileSystem,
                                    FileUtil.GetFileSize(sourceFilePath),
                                    FileUtil.GetCreationDateTime(sourceFilePath),
                                    null),
                                };
                                // `CancellationToken.None` is passed, so this call is not
                                // cancelled through a token.
                                var renderResult = renderer.RenderDocument(inputDocument, importRenderOptions, false, _itemProgressFactory.WrapWinFormsOrPassThrough(Handle, _logger), CancellationToken.None);

                                var renderedPages = renderResult.Select(rr => rr.OutputFile).ToArray();


                                if (renderedPages != null && renderedPages.Any())
                                {
                                    // Render the specified OCR file to an image using the specified output options
                                    ImageSaveOptions imageSaveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                                    RenderPdfToImageOptions renderPdfToImageOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                                    RenderImageToImageOptions renderImageToImageOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                                    ImageDocumentRenderOptions outputOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
                                    using (var documentRendererFactory = new ImageDocumentRendererFactory(renderPdfToImageOptions, renderImageToImageOptions, imageSaveOptions, _logger))
                                    {
                                        // The scratch folder is created here before the combined
                                        // render, and a failure to create it throws.
                                        if (DirectoryUtil.Create(renderTargetDirectory, _logger) != FileSystemResult.Success)
                                            throw new DirectoryNotFoundException($"Unable to create directory '{renderTargetDirectory}'");
                                        
                                        outputOptions.TempBuildFolder = renderTargetDirectory;
                                        var rendered = DocumentRenderer.Render(renderedPages, source, documentRendererFactory, outputOptions, CancellationToken.None, _logger);

                                        if (!rendered.Success)
                                        {
                                            // When the conversion fails, the user is warned and
                                            // the import stops before the template or the page
                                            // settings are touched.
                                            LoggingNotification.LogWarningAndShowUser("Failed to convert the template image to TIF format. Please try a TIF file instead.", "Failed to KFI Template Image");
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    LoggingNotification.LogWarningAndShowUser("Failed to convert the template image to TIF format. Please try a TIF file instead.", "Failed to KFI Template Image");
                                    return;
                                }
                            }
                            finally
                            {
                                //Clean up the intermediary documents
                                new LoggedSafeDirectoryDeleter(_logger).Delete(renderTargetDirectory);
                            }
                        }
                        else
                        {
                            // We just need to copy the tif file temporarily, so that we can get the page count
                            new LoggedSafeFileDeleter(_logger).Delete(source);
                            // Any file already at the temporary path is deleted first, because
                            // `File.Copy` without overwrite throws when the target exists.
                            File.Copy(openFileDialog.FileName, source);
                        }

                        // When the new template has fewer pages than there are page settings, the
                        // user must confirm. Declining, or a failed resolution check, deletes the
                        // temporary file and stops the import.
                        pageCount = ImageX.NumPages(ImagXpress_Control, source);
                        if ((pageCount < _kfiCopy.TemplatePages.Count)//If new template is smaller than old
                         && (MessageBox.Show("The selected template has less pages than the previous template.\nContinuing will remove the extra page settings and cause fields located on these pages to be permanently deleted.\nContinue?", string.Empty, MessageBoxButtons.YesNo) != DialogResult.Yes))
                        {
                            new LoggedSafeFileDeleter(_logger).Delete(source);
                            return;
                        }
                        if (!MatchTemplateResolution(source, pageCount, false))
                        {
                            new LoggedSafeFileDeleter(_logger).Delete(source);
                            return;
                        }

                        // This is read before the copy, because after the copy the target always
                        // exists.
                        var wasOverwrite = File.Exists(target);
                        File.Copy(source, target, true);
                        new LoggedSafeFileDeleter(_logger).Delete(source);
                        LoggingNotification.LogInformationAndShowUser($"The file has been copied to {target}", string.Empty);

                        _kfiCopy.SetTemplatePath(_appContext, target);
                        TemplateName_TextBox.Text = target;
                        ResetTemplate_Button.Enabled = true;

                        var fieldsChanged = false;

                        // Page settings are grown or shrunk to the new page count. Before each
                        // trailing page setting is removed, `DeleteAllZonesOnPage` is called with
                        // the current page count. `fieldsChanged` records whether that deleted
                        // anything.
                        while (_kfiCopy.TemplatePages.Count < pageCount)
                        {
                            _kfiCopy.TemplatePages.Add(new KfiTemplatePageConfiguration());   // New pages are assumed to be clean
                        }
                        
                        while (_kfiCopy.TemplatePages.Count > pageCount)
                        {
                            //Zones could exist on deleted pages, clean these up
                            if (DeleteAllZonesOnPage(_kfiCopy.TemplatePages.Count))
                                fieldsChanged = true;

                            _kfiCopy.TemplatePages.RemoveAt(_kfiCopy.TemplatePages.Count - 1);
                        }

                        for (var page = _kfiCopy.TemplatePages.Count - 1; page >= 0 ; page--)    // Walk backwards, since any deleted zones reduce the count
                        {
                            Rectangle pageRect;
                            // Loads each page (1-based, hence page + 1) only to read its pixel
                            // size. Zones that fall outside that rectangle are then removed for
                            // that page index.
                            using (var ix = ImageX.FromFile(ImagXpress_Control, target, page + 1))
                            {
                                pageRect = new Rectangle(0, 0, ix.ImageXData.Width, ix.ImageXData.Height);
                            }

                            if (RemoveInvalidZones(pageRect, page))
                                fieldsChanged = true;
                        }

                        RefreshFieldsGridMaintainingScroll();
                        RefreshOmrGridMaintainingScroll();

                        ImagePath_Label.Text = target;
                        FillTemplatePageNumberComboBox(false);
                        //Update Alignment Controls
                        var page_num = int.Parse(TemplatePageNumber_ComboBox.Text) - 1;
                        HR_TextBox.Text = _kfiCopy.TemplatePages[page_num].HorizontalResolution.ToString();
                        VR_TextBox.Text = _kfiCopy.TemplatePages[page_num].VerticalResolution.ToString();

                        PageAlignmentOptions_GroupBox.Visible = true;
                        // Settings are saved right away only when an existing template was
                        // replaced and zones or fields were removed. In other cases the changes
                        // stay in `_kfiCopy` until a later save.
                        if (wasOverwrite && fieldsChanged)
                            ApplyAndSaveCurrentKfi();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled operation is logged as information rather than as an error.
                _logger.LogInformation("Load Template Image cancelled by the user");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion Part2 - Template Fields
    }
}
