/*
 * Sets up the field editor's option lists and licence-dependent UI, moves between the template's
 * fields, loads a debug image in place of the template, and launches zone definition and field
 * testing. Navigation always saves the current field first and moves only if that save succeeds,
 * then clears the previous field's zone images and test results before loading the new index. A
 * loaded debug image is stored in _debugImageFilePath and _templateImagePath, so later zone
 * definition works on the debug image instead of the template. Every image view is emptied through
 * CloseViewedImage, which disposes the displayed image before clearing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Images;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Windows.WinForms.Extensions;
using ImageInfo = PriraTor.Images.ImageInfo;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form : FenveTia
    {
        private void FillFieldImageFileNameComboBox()
        {
            /*
             * Record the field index only when there is actually something selected.
             * Otherwise, the SelectedIndex will be changed to 0 regardless the real
             * initial value which will cause an unwanted change to the CurrentField.
            */
            int selected_index = FieldImageFileName_ComboBox.SelectedIndex;
            
			FormUtil.FillComboBox(FieldImageFileName_ComboBox, NONE_ARRAY, true, false);
			FormUtil.FillComboBox(FieldImageFileName_ComboBox, FieldNameFormatter.GetNumberedFieldNames(_kfi).ToArray(), false, false);

            // Falls back to the first entry when nothing was selected (-1) or the refilled list is
            // now too short for the old index, e.g. old index 6 with only 5 items becomes 0.
            if (selected_index < 0 || selected_index >= FieldImageFileName_ComboBox.Items.Count)
            {
                selected_index = 0;
            }
			
            FieldImageFileName_ComboBox.SelectedIndex = selected_index;
        }

        private void CheckBCRLicense()
        {
            // Without a BCR licence, a field that was set to barcode recognition is downgraded to
            // None, so the form never shows a barcode type the user cannot run.
            if (_appContext.License.LicensedForBcr)
            {
                // Evaluation licences keep the feature but mark the BCR group red and show the
                // evaluation label.
                if (_appContext.License.IsProEvaluation)
                {
                    BCR_GroupBox.ForeColor = Color.Red;
                    BCREvaluation_Label.Visible = true;
                }
            }
            else
            {
                // Not licensed for BCR
                if (CurrentField.RecognitionType == RecognitionTypes.Barcode)
                {
                    CurrentField.RecognitionType = RecognitionTypes.None;
                }
            }
        }

        private void CheckKFILicense()
        {
            // Any one of the ICR KFI, Discover KFI or OMR licences is enough to keep the ICR/OCR
            // options.
            if (_appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForDiscoverKfi || _appContext.License.LicensedForOmr)
            {
                if (_appContext.License.IsProEvaluation)
                {
                    ICROCR_GroupBox.ForeColor = Color.Red;
                    ICROCREvaluation_Label.Visible = true;
                    KFIICREvalutation_Label.Visible = true;
                    KFIOCREvaluation_Label.Visible = true;
                }
            }
            else
            {
                // Not licensed for ICR/OCR
                if (RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME))
                {
                    RecognitionType_ComboBox.Items.Remove(ICR_TAB_NAME);
                }

                // Only the Ocr recognition type is reset here; other types on the field are left
                // as they are.
                if (CurrentField.RecognitionType == RecognitionTypes.Ocr)
                {
                    CurrentField.RecognitionType = RecognitionTypes.None;
                }
            }
        }

        private void FillComboBoxesAndListViews()
        {
            FillGlobalVariablesComboBox(ReadGlobalVariable_ComboBox);
            FormUtil.FillComboBox(ReadVariableType_ComboBox, VARIABLE_TYPES, true, false);
            FillGlobalVariablesComboBox(WriteGlobalVariable_ComboBox);
            FormUtil.FillComboBox(WriteVariableType_ComboBox, VARIABLE_TYPES, true, false);

            // The OCR list view and the Discovery language combo are filled from the same OCR
            // language name list, while the ICR/OCR language combo uses the separate SmartZone
            // list.
            OCRLanguages_ListView.Fill(OcrLanguageNames.OCR_LANGUAGE_NAMES, true);
            FormUtil.FillComboBox(ICROCRLanguage_ComboBox, OcrLanguageNames.SMARTZONE_LANGUAGE_NAMES, true, false);

            FillICRRecognitionFieldTypesComboBox();

            FormUtil.FillComboBox(DiscoveryLanguage_ComboBox, OcrLanguageNames.OCR_LANGUAGE_NAMES, true, false);

            FormUtil.FillComboBox(DiscoverySkipPagesLargerThan_ComboBox, DISCOVERY_PAPER_SIZE_OPTIONS.Values.ToArray(), true, false);

            // The mapper turns each DiscoveryMatchReturnMode value into its display text, so the
            // combo lists every value of the enum in declaration order.
            FormUtil.FillComboBox(DiscoveryMatchReturnMode_ComboBox, _discoveryMatchReturnModeMapper.Lookup(Enum.GetValues<DiscoveryMatchReturnMode>()), true, false);

            FormUtil.FillComboBox(NegateZoneImage_ComboBox, NEGATE_OPTIONS, true, false);

            // One option array feeds both the input and barcode checksum combos, so the two lists
            // always hold the same entries in the same order.
            string[] checksumValidationOptions = [
                NEGATE_NONE,
                "Mod N",
                "Luhn",
                "Australian Business Number (ABN)",
                "New Zealand GST Number (IRD)"
            ];

            FormUtil.FillComboBox(InputChecksumValidationType_ComboBox, checksumValidationOptions, true, false);
            FormUtil.FillComboBox(BarcodeChecksumValidationType_ComboBox, checksumValidationOptions, true, false);
            
            FormUtil.FillComboBox(OutputOriginalFileCondition_ComboBox, FIELD_CONDITIONS, true, false);
            FormUtil.FillComboBox(FieldProcessAction_ComboBox, FIELD_PROCESS_ACTIONS, true, false);
            // These items are bound through DataSource rather than added as text, so the combo's
            // SelectedValue yields the AutoBrowseIntegrationWhen value itself.
            List<ValueBackedComboBoxItem<AutoBrowseIntegrationWhen>> comboBoosours =
                
            [
                new ValueBackedComboBoxItem<AutoBrowseIntegrationWhen>("Never", AutoBrowseIntegrationWhen.Off),
                new ValueBackedComboBoxItem<AutoBrowseIntegrationWhen>("Only on First Pass", AutoBrowseIntegrationWhen.OnFirstPass),
                new ValueBackedComboBoxItem<AutoBrowseIntegrationWhen>("Always", AutoBrowseIntegrationWhen.Always)
            ];
                
                    AutoBrowseIntegration_ComboBox.DataSource = comboBoosours;
            // DisplayMember and ValueMember name the item's Name and Value properties; the display
            // text comes from Name and SelectedValue from Value.
            AutoBrowseIntegration_ComboBox.DisplayMember = "Name";
            AutoBrowseIntegration_ComboBox.ValueMember = "Value";

            // The auto-submit combo is filled the same way as the Discovery match mode combo:
            // every AutoSubmitDocumentWhen value, mapped to its display text.
            FormUtil.FillComboBox(AutoSubmitWhen_ComboBox, _autoSubmitWhenMapper.Lookup(Enum.GetValues<AutoSubmitDocumentWhen>()), true, false);

        }

        private void FillICRRecognitionFieldTypesComboBox()
        {
            // Clearing first lets this run again without duplicating entries.
            RecognitionFieldType_ComboBox.Items.Clear();
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_CURRENCY);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_CURRENCY_PLUS);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_DATE);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_EMAIL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_GENERAL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_REGEX);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_TIME);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_URL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_USA_PHONE);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_USA_SSN);
            // Sorted is switched on after the items are added, so the list shows them
            // alphabetically rather than in the order added here.
            RecognitionFieldType_ComboBox.Sorted = true;
            // Selecting by Text picks the entry whose name matches the current field's ICR field
            // type.
            RecognitionFieldType_ComboBox.Text = IcrOcrFieldTypeToName(CurrentField.IcrFieldType);
        }

        private void FillFieldImageOutputTypeComboBox()
        {
            // The list is not sorted, so the entries keep this order and each format's index is
            // fixed by its position here, e.g. "PDF (TS)" is index 6.
            FieldImageOutputType_ComboBox.Items.Clear();
            FieldImageOutputType_ComboBox.Items.Add("BMP");
            FieldImageOutputType_ComboBox.Items.Add("GIF");
            FieldImageOutputType_ComboBox.Items.Add("JPG");
            FieldImageOutputType_ComboBox.Items.Add("JP2");
            FieldImageOutputType_ComboBox.Items.Add("TIF");
            FieldImageOutputType_ComboBox.Items.Add("PDF");
            FieldImageOutputType_ComboBox.Items.Add("PDF (TS)");
            FieldImageOutputType_ComboBox.Items.Add("PNG");
        }

        private void FillGlobalVariablesComboBox(ComboBox global_variable_combobox)
        {
			global_variable_combobox.Items.Clear();
			
			// "(none)" at index 0 followed by "1" to "50" means each item's index equals its
			// variable number, e.g. index 7 holds "7".
			global_variable_combobox.Items.Add("(none)");
            
            for (int index = 1; index <= 50; index++)
            {
                global_variable_combobox.Items.Add(index.ToString());
            }
        }

        private void UnlockRuntimes()
        {
            try
            {
                // Licensing failures are logged and swallowed, so the form still opens even when
                // the image runtime cannot be unlocked.
                ExternalLicensingProxy.Instance.Unlock(ImagXpress_Control);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void DisplaySortList_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Sorted to true sorts the combo's items in place.
            DisplayList_ComboBox.Sorted = DisplaySortList_CheckBox.Checked;

            // Turning sorting off does not restore the original order, so the list is refilled
            // from _displayListArray to get it back.
            if (!DisplaySortList_CheckBox.Checked)
            {
                FormUtil.FillComboBox(DisplayList_ComboBox, _displayListArray, true, false);
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // A failed save keeps the dialog open with no result set, so the user can correct the
            // field.
            if (SaveSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void JumpToField(int field_index)
        {
            // The current field is saved before switching; if the save fails the form stays on the
            // same field and nothing below runs.
            if (SaveSettings())
            {
                try
                {
                    FormUtil.SetWaitCursor(this);

                    // Passing false empties the zone views but keeps the template or debug image
                    // shown while moving between fields.
                    CloseImageControls(false);

                    RecognitionResult_Label.Text = "Recognition Result";
                    ZoneBeforeEnhancement_ImageXView.Visible = false;
                    ZoneAfterEnhancement_ImageXView.Visible = false;
                    RecognitionResult_TextBox.Text = string.Empty;
                    TestConfidence_TextBox.Text = string.Empty;
                    TestFill_TextBox.Text = string.Empty;
                    AfterValidation_TextBox.Text = string.Empty;

                    // The index is set before LoadIndex, which loads whichever field
                    // _currentFieldIndex points to.
                    _currentFieldIndex = field_index;

                    RulerButton_CheckBox.Enabled = false;

                    LoadIndex();
                }
                finally
                {
                    FormUtil.SetDefaultCursor(this);
                }
            }
        }

        private void Next_Button_Click(object sender, EventArgs e)
        {
            // Stops at the last field: with 5 fields, index 4 is the end and the click only
            // refocuses.
            if (_currentFieldIndex < _kfi.Fields.Count -1)
            {
                JumpToField(_currentFieldIndex + 1);
            }

            FocusOnPreviouslyActiveControl();
        }

        private void Previous_Button_Click(object sender, EventArgs e)
        {
            // Stops at the first field, index 0, in the same way.
            if (_currentFieldIndex > 0)
            {
                JumpToField(_currentFieldIndex - 1);
            }

            FocusOnPreviouslyActiveControl();
        }
        
        private void FocusOnPreviouslyActiveControl()
        {
            try
            {
                // Focus on previously active control
                if (_currentControl != null && !(_currentControl is RadioButton))
                {
                    _currentControl.Focus();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void LoadDebug_Button_Click(object sender, EventArgs e)
        {
            try
            {
                LoadDebugImage();
            }
            catch (OperationCanceledException)
            {
                _logger.LogInformation("Load Debug Image cancelled by the user");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Load Debug Image Failed with error - " + ex.Message,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Load Debug Image Failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadDebugImage()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                string TemporaryTIFF = string.Empty;

                bool ok = true;
                LoadOptions loadOption = new LoadOptions();
                try
                {
                    // The dialog opens in a debug folder named after the KFI, which is created
                    // first if it does not exist.
                    var debugPath = Path.Combine(AppFolderPaths.Debug(_appContext), _kfi.Name);

                    if (!Directory.Exists(debugPath))
                    {
                        Directory.CreateDirectory(debugPath);
                    }

                    dlg.Title = "Browse and select the Debug Image";
                    dlg.DefaultExt = ".tif";
                    dlg.Filter = "All Documents|*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png|TIFF Images|*.tif|PDF Images|*.pdf|BMP Images|*.bmp|GIF Images|*.gif|JPEG Images|*.jpg|JPEG 2000 Images|*.jp2|PNG Images|*.png";
                    // FilterIndex is 1-based, so 1 selects the combined "All Documents" filter.
                    dlg.FilterIndex = 1;
                    dlg.RestoreDirectory = true;
                    dlg.Multiselect = false;
                    dlg.CheckFileExists = true;
                    dlg.InitialDirectory = debugPath;

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // Non-TIF files go through a two-step conversion: import rendering into a
                        // temporary folder, then combining the rendered outputs into one TIFF.
                        if (!PathUtil.FileHasExtension(dlg.FileName, ".tif"))
                        {
                            // If a non-tif file has been given - convert originally and create a tiff
                            string conversionTempFolder = PathUtil.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, "kfi_import_render");

                            try
                            {
                                // The combined TIFF is written to the temp folder under the KFI
                                // name, outside the conversion folder, so it survives that
                                // folder's deletion below.
                                TemporaryTIFF = Path.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, _kfi.Name + ".tif");

                                var renderer = FallbackImportRendererFactory.Create(_appContext.License, _logger);
                                var options = new ImportRenderOptions
                                {
                                    TargetFolderPath = conversionTempFolder,
                                };

                                // The chosen file is wrapped as a new file-system source document,
                                // with its size and creation time read from disk.
                                var inputDoc = new InputDocument
                                {
                                    SourceFile = SourceFile.CreateNew(
                                    new SourceDetailsFileSystem
                                    {
                                        OriginalLocation = dlg.FileName,
                                    },
                                    PriraTor.Documents.FileSources.FileSystem,
                                    FileUtil.GetFileSize(dlg.FileName),
                                    FileUtil.GetCreationDateTime(dlg.FileName), null)
                                };

                                // Only the output file of each render result is kept; these files
                                // are the input to the TIFF build step.
                                var convertedFiles = renderer.RenderDocument(inputDoc, options, false, _itemProgressFactory, CancellationToken.None).Select(rr => rr.OutputFile).ToArray();

                                // If the import produced no files, the load is treated as failed
                                // and the user sees the conversion warning.
                                if (convertedFiles != null && convertedFiles.Any())
                                {
                                    var imageSaveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                                    var pdfRenderOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                                    var imageRenderOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                                    var renderOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();

                                    using (ImageDocumentRendererFactory rendererFactory = new ImageDocumentRendererFactory(pdfRenderOptions, imageRenderOptions, imageSaveOptions, _logger))
                                    {
                                        // The conversion folder is created, if needed, before the
                                        // build step uses it as its temporary build folder.
                                        if (DirectoryUtil.Create(conversionTempFolder, _logger) != FileSystemResult.Ok)
                                        {
                                            throw new DirectoryNotFoundException($"Unable to create directory '" + conversionTempFolder + "'");
                                        }

                                        renderOptions.TempBuildFolder = conversionTempFolder;

                                        // The load continues only if combining the converted files
                                        // into the single TIFF reports success.
                                        ok = DocumentRenderer.Render(convertedFiles, TemporaryTIFF, rendererFactory, renderOptions, CancellationToken.None, _logger).Success;
                                    }
                                }
                                else
                                {
                                    ok = false;
                                }
                            }
                            finally
                            {
                                // The conversion folder is deleted whether the conversion
                                // succeeded or threw.
                                new LoggedSafeDirectoryDeleter(_logger).Delete(conversionTempFolder);
                            }

                            if (!ok)
                            {
                                LoggingNotification.LogWarningAndShowUser($"Failed to convert the debug image to TIF format. Please try a TIF file instead.", "Failed to Load Debug Image");
                            }
                        }
                        else
                        {
                            // If a TIF has been given - just load it
                            TemporaryTIFF = dlg.FileName;
                        }
                    }
                    else
                    {
                        // Cancelling the dialog stops the load without any message.
                        ok = false;
                    }



                    if (ok && !string.IsNullOrWhiteSpace(TemporaryTIFF))
                    {
                        // Checks that the file was really written or still exists before the
                        // viewer tries to open it.
                        if (TemporaryTIFF != null && !File.Exists(TemporaryTIFF))
                        {
                            MessageBox.Show("Unable to display image, missing file " + TemporaryTIFF);
                            ok = false;
                        }
                    }                    

                    if (ok)
                    {
                        // Check the number of pages in the debug tiff and the number of pages in the template
                        if (ImageX.NumPages(ImagXpress_Control, TemporaryTIFF) != _kfi.TemplatePages.Count)
                        {
                            var msg = $"The number of pages in the debug image does not match the number of pages ({_kfi.TemplatePages.Count}) in the template.\nDo you still want to load this image for debug purposes?";
                            if (MessageBox.Show(msg, "Continue Loading?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                ok = false;
                            }
                        }
                    }

                    if (ok)
                    {
                        for (int pageNo = 1;
                            pageNo <= ImageX.NumPages(ImagXpress_Control, TemporaryTIFF);
                            pageNo++)
                        {
                            _templateImagePath = _kfi.GetTemplatePath(_appContext);
                            
                            ImageInfo templateImageInfo =
                                ImageInfoQuery.GetImageInfo(ImagXpress_Control, _templateImagePath, pageNo, _logger);
                            ImageInfo debugImageInfo =
                                ImageInfoQuery.GetImageInfo(ImagXpress_Control, TemporaryTIFF, pageNo, _logger);
                        }
                    }

                    if (ok)
                    {
                        CloseViewedImage(Template_ImageXView);

                        // The image is decoded at up to eight times the viewer's size with the
                        // aspect ratio kept, e.g. a 400x300 view loads at most 3200x2400.
                        loadOption.Resize = new Size(Template_ImageXView.Width * 8,
                            Template_ImageXView.Height * 8);

                        loadOption.MaintainAspectRatio = true;
                        loadOption.LoadResizeAntiAlias = true;

                        // Both paths are pointed at the debug image so that later template lookups
                        // and DefineFieldArea use it instead of the template.
                        _templateImagePath = TemporaryTIFF;

                        Template_ImageXView.Image =
                            ImageX.FromFile(ImagXpress_Control, TemporaryTIFF, CurrentField.ZonePageNumber, loadOption);

                        // Resolution units are set to inches on the loaded image.
                        Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

                        ImagePath_Label.Text = Path.GetFileName(TemporaryTIFF);
                        TemplateImage_Label.Text = "Debug Image";
                        _debugImageFilePath = TemporaryTIFF;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        private static void CloseViewedImage(ImageXView image_control)
        {
            // The null-conditional also handles a null control; an empty view needs nothing
            // closed.
            if (image_control?.Image != null)
            {
                // The image is disposed before the reference is cleared, which frees it rather
                // than leaving it to the garbage collector.
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        private void DefineZone_Button_Click(object sender, EventArgs e)
        {
            DefineFieldArea();
        }

        private void DefineFieldArea()
        {
            try
            {
                // Zone images are cleared but the template view is kept.
                CloseImageControls(false);

                // Check the path exists. If it does not already exist then copy the file into the templates directory
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    string templatePath = _kfi.GetTemplatePath(_appContext);

                    // Zones cannot be drawn without a template, so an empty template path stops
                    // here with a warning.
                    if (string.IsNullOrEmpty(templatePath))
                    {
                        MessageBox.Show("Please use the Template tab to choose the template first", string.Empty,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    if (!File.Exists(templatePath))
                    {
                        MessageBox.Show("The template file " + templatePath + " can no longer be found.\nPlease browse to find the template file");

                        // Display file browser here
                        dlg.Title = "Browse and select the KFI Master Form";
                        dlg.DefaultExt = ".tif";
                        dlg.Filter = "TIFF Images|*.tif";
                        dlg.FilterIndex = 0;
                        dlg.Multiselect = false;
                        dlg.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // Copy the image file into the correct directory if it's not already there
                            templatePath = Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfi.Name + ".tif");

                            // The copy is skipped when the picked file already is that destination
                            // path.
                            if (dlg.FileName != templatePath)
                            {
                                File.Copy(dlg.FileName, templatePath);

                                MessageBox.Show("The file has been copied to " + templatePath);
                            }

                            _zoneFileName = templatePath;
                            TemplateName_Label.Text = templatePath;
                        }
                        else
                        {
                            // Cancelling the browse abandons zone definition without opening the
                            // zone form.
                            return;
                        }
                    }
                    else if (string.IsNullOrEmpty(_debugImageFilePath))
                    {
                        _zoneFileName = _kfi.GetTemplatePath(_appContext);
                    }
                    else
                    {
                        _zoneFileName = _debugImageFilePath ?? string.Empty;
                    }

                    // int.Parse throws on a non-numeric page number; the catch below logs it and
                    // no zone form opens.
                    _zonePageNumber = int.Parse(Page_TextBox.Text);

                    // The current zones are read before the zone form opens and written back from
                    // it afterwards, so this order matters.
                    _zoneLocations = GetZoneLocations();

                    OpenDefineZonesForm();

                    SetZoneLocations();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // The cursor is reset in finally so that an early return or a failure still
                // restores it.
                Cursor = Cursors.Default;
            }
        }

        private void EnableDisableTestButton()
        {
            // Testing needs a chosen recognition type other than "(None)", a field with an index
            // of 0 or more, right and bottom values other than "0", and the data-grid option not
            // selected; failing any one disables both the button and the group.
            var enable_button = (CurrentField is not null && !string.IsNullOrEmpty(RecognitionType_ComboBox.Text) && RecognitionType_ComboBox.Text != "(None)" && CurrentField.Index > -1 && Right_TextBox.Text != "0" && Bottom_TextBox.Text != "0" && !DataGrid_RadioButton.Checked);

            Test_Button.Enabled = enable_button;
            Test_GroupBox.Enabled = enable_button;
        }

        private void Test_Button_Click(object sender, EventArgs e)
        {
            TestField();
        }

        private void CloseImageControls(bool close_template)
        {
            _logger.LogDebug("Closing image controls");

            CloseViewedImage(ZoneAfterEnhancement_ImageXView);
            CloseViewedImage(ZoneBeforeEnhancement_ImageXView);
            CloseViewedImage(Temp_ImageXView);

            // Only callers passing true also drop the template or debug image; JumpToField and
            // DefineFieldArea pass false.
            if (close_template)
            {
                CloseViewedImage(Template_ImageXView);
            }
        }
    }
}
