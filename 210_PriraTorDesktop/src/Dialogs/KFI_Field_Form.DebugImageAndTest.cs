/*
 * Handles the field dialog's debug image, zone definition, test recognition and display list
 * actions. A chosen debug image is converted to one multi-page TIFF when needed and shown in the
 * template view. Its path is then stored in _templateImagePath and _debugImageFilePath, so the
 * zone editor and the test run use it in place of the template. TestField saves the settings, runs
 * recognition on the current field's zone and fills the Test tab with the text, confidence, fill
 * percentage and validated value. The display list is kept in two stores, the combo box items and
 * _displayListArray, and the add, delete, clear, import and ODBC handlers change both together.
 * LoadDebugImage, DefineFieldArea, TestField and the add, delete and import list handlers catch
 * exceptions and log them instead of rethrowing.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Validation;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Data.Odbc;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.Images;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.FieldZoneGeometry;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Kfis.Data;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Dialogs.FieldProperties;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Environment.Logging;
using PriraTor.IO;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Primitives.IO;
using PriraTor.Recognition.Barcode;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using PriraTor.Configuration;
using PriraTor.Desktop.Commands;
using PriraTor.Desktop.Documents;
using PriraTor.Desktop.Environment;
using PriraTor.Desktop.Images;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Kfis.Extensions;
using PriraTor.PersistedValues;
using PriraTor.Primitives.Regexes;
using PriraTor.Recognition.Ocr;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        #region LoadDebugImage()
        /// <summary>
        /// Lets the user pick a debug image, converts any non-TIFF file into one multi-page TIFF,
        /// and shows it in the template view in place of the template. On success,
        /// _templateImagePath and _debugImageFilePath both point at the shown file, so TestField
        /// and DefineFieldArea then work on the debug image. Every failure path ends with
        /// continue_loading set to false, and exceptions are only logged.
        /// </summary>
        private void LoadDebugImage()
        {
            // The dialog is disposed when the method returns, including after a logged exception.
            using (OpenFileDialog browse_dialog = new OpenFileDialog())
            {
                // Stays empty if the user cancels; otherwise it holds either the picked TIFF path
                // or the path of the converted TIFF.
                string convertedImageFile = string.Empty;
                // Each check below may clear this flag, and every later step tests it, so the
                // first failure skips all remaining steps.
                bool continue_loading = true;
                LoadOptions loadOptions = new LoadOptions();
                try
                {
                    // Debug images are kept per KFI, in a subfolder of the debug folder named
                    // after the KFI; it is created first so the dialog can open in an existing
                    // folder.
                    var debugFolder = Path.Combine(AppFolderPaths.Debug(_appContext), _kfi.Name);

                    if (!Directory.Exists(debugFolder)) Directory.CreateDirectory(debugFolder);
                    browse_dialog.Title = "Browse and select the Debug Image";
                    browse_dialog.DefaultExt = ".tif";
                    // The first filter entry groups all supported formats, and FilterIndex is
                    // 1-based, so that entry is the one preselected.
                    browse_dialog.Filter = "All Documents|*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png|TIFF Images|*.tif|PDF Images|*.pdf|BMP Images|*.bmp|GIF Images|*.gif|JPEG Images|*.jpg|JPEG 2000 Images|*.jp2|PNG Images|*.png";
                    browse_dialog.FilterIndex = 1;
                    browse_dialog.RestoreDirectory = true;
                    browse_dialog.Multiselect = false;
                    browse_dialog.CheckFileExists = true;
                    browse_dialog.InitialDirectory = debugFolder;

                    if (browse_dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Convert PDF or other images formats into TIFF
                        if (!PathUtil.FileHasExtension(browse_dialog.FileName, ".tif"))
                        {
                            // Scratch folder for the per-page files written by the import
                            // renderer; the finally block deletes it whether or not conversion
                            // succeeds.
                            var renderTempFolder = PathUtil.Combine(new[] { ApplicationInstance.TempFolder, "kfi_import_render" });

                            try
                            {
                                // The combined TIFF is written to the temp folder under the KFI
                                // name, outside the scratch folder, so it survives the cleanup in
                                // the finally block.
                                convertedImageFile = Path.Combine(ApplicationInstance.TempFolder, _kfi.Name + ".tif");

                                ImportRenderer renderer = FallbackImportRendererFactory.Create(_appContext.License, _logger);

                                var importRenderOptions = new ImportRenderOptions
                                {
                                    TargetFolderPath = renderTempFolder
                                };

                                var browseFilePath = browse_dialog.FileName;

                                // The picked file is wrapped as an input document with its size
                                // and creation time, so the import renderer can process it the
                                // same way as an imported file.
                                var docToRender = new InputDocument()
                                {
                                    SourceFile = SourceFile.CreateNew(
                                        new PriraTor.Core.Documents.SourceDetailsFileSystem
                                        {
                                            OriginalLocation = browseFilePath,
                                        },
                                        PriraTor.Documents.FileSources.Unspecified,
                                        FileUtil.GetFileSize(browseFilePath),
                                        FileUtil.GetCreationDateTime(browseFilePath),
                                        null)
                                };

                                // First stage: renders the source document into one output file
                                // per page inside renderTempFolder, with no cancellation.
                                var renderPageResults = renderer.RenderDocument(
                                    docToRender,
                                    importRenderOptions,
                                    cancellationMonitor: false,
                                    _itemProgressFactory,
                                    cancellationToken: CancellationToken.None);

                                // Page outputs keep the order in which the renderer returned them,
                                // and that order becomes the page order of the combined TIFF.
                                var renderedFilesInOrder = renderPageResults.Select(rr => rr.OutputFile).ToArray();

                                // With no rendered pages there is nothing to combine, so loading
                                // stops.
                                if (renderedFilesInOrder != null && renderedFilesInOrder.Any())
                                {
                                    var renderSaveImageOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                                    var renderRenderPdfOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                                    var renderRenderImageOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                                    var renderDocOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions(); //Using Image doc render options for image document so OCRing is not invoked.

                                    // Second stage: the factory, built with fallback PDF, image
                                    // and TIFF save options, is passed to DocumentRenderer to
                                    // merge the page files into convertedImageFile, and it is
                                    // disposed once that merge returns.
                                    using (var buildImageDocumentRendererFactory = new ImageDocumentRendererFactory(renderRenderPdfOptions, renderRenderImageOptions,
                                            renderSaveImageOptions, _logger))
                                    {
                                        //ensure temp build folder exists
                                        if (DirectoryUtil.Create(renderTempFolder, _logger) != PriraTor.IO.FileSystemResult.Success)
                                        {
                                            throw new DirectoryNotFoundException("Unable to create directory '" + renderTempFolder + "'");
                                        }

                                        renderDocOptions.TempBuildFolder = renderTempFolder;

                                        var multipageRenderOutcome = DocumentRenderer.Render(
                                            renderedFilesInOrder,
                                            convertedImageFile,
                                            buildImageDocumentRendererFactory,
                                            renderDocOptions,
                                            CancellationToken.None,
                                            _logger);

                                        // Loading continues only if the merge reports success.
                                        continue_loading = multipageRenderOutcome.Success;
                                    }
                                }
                                else
                                {
                                    continue_loading = false;
                                }
                            }
                            finally
                            {
                                new LoggedSafeDirectoryDeleter(_logger).Delete(renderTempFolder);
                            }

                            // One warning covers both an empty render and a failed merge.
                            if (!continue_loading)
                                LoggingNotification.LogWarningAndShowUser("Failed to convert the debug image to TIF format. Please try a TIF file instead.", "Failed to Load Debug Image");
                        }
                        else
                            convertedImageFile = browse_dialog.FileName;
                    }
                    else
                        continue_loading = false;

                    // Stops loading if a reported success left no file on disk.
                    if (continue_loading && !string.IsNullOrWhiteSpace(convertedImageFile) && !File.Exists(convertedImageFile))
                    {
                        MessageBox.Show("Unable to display image, missing file " + convertedImageFile);
                        continue_loading = false;
                    }

                    // A page count that differs from the template's is accepted only if the user
                    // confirms. For example, a 3-page image against a 2-page template raises the
                    // prompt, and answering No stops loading.
                    if (continue_loading && ImageX.NumPages(ImagXpress_Control, convertedImageFile) != _kfi.TemplatePages.Count)
                    {
                        if (MessageBox.Show(string.Format("The number of pages in the debug image does not match the number of pages ({0}) in the template.\nDo you still want to load this image for debug purposes?", _kfi.TemplatePages.Count), "Continue Loading?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            continue_loading = false;
                    }

                    if (continue_loading)
                    {
                        for (int pageNo = 1; pageNo <= ImageX.NumPages(ImagXpress_Control, convertedImageFile); pageNo++)
                        {
                            _templateImagePath = _kfi.GetTemplatePath(_appContext);
                            var templateImageInfo = ImageInfoQuery.GetImageInfo(ImagXpress_Control, _templateImagePath, pageNo, _logger);
                            var debugImageInfo = ImageInfoQuery.GetImageInfo(ImagXpress_Control, convertedImageFile, pageNo, _logger);
                        }
                    }

                    if (continue_loading)
                    {
                        // The old template image is disposed before the new one replaces it.
                        CloseViewedImage(Template_ImageXView);
                        // Loads the image scaled to fit eight times the view's size, keeping its
                        // aspect ratio and using anti-aliasing; for a 400 by 300 view the load
                        // target is 3200 by 2400.
                        loadOptions.Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8);
                        loadOptions.MaintainAspectRatio = true;
                        loadOptions.LoadResizeAntiAlias = true;
                        // From here on, the debug image stands in for the template, so TestField
                        // counts its pages through _templateImagePath.
                        _templateImagePath = convertedImageFile;
                        // Only the page that holds the current field's zone is shown.
                        Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, convertedImageFile, CurrentField.ZonePageNumber, loadOptions);
                        Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                        ImagePath_Label.Text = Path.GetFileName(convertedImageFile);
                        TemplateImage_Label.Text = "Debug Image";
                        // A non-empty _debugImageFilePath makes DefineFieldArea draw zones on this
                        // image and makes TestField load the file for recognition.
                        _debugImageFilePath = convertedImageFile;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the dialog, the conversion or the loading are logged and not
                    // shown to the user.
                    _logger.LogError(ex, ex.ToString());
                }
            }
        }
        #endregion LoadDebugImage()

        #region CloseViewedImage()
        /// <summary>
        /// Disposes the image held by a view and clears the reference, so the view never keeps a
        /// disposed image; a null view or a view with no image is left as it is.
        /// </summary>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }
        #endregion

        #region DefineZone_Button_Click()
        private void DefineZone_Button_Click(object sender, EventArgs e)
        {
            DefineFieldArea();
        }
        #endregion DefineZone_Button_Click()

        #region DefineFieldArea()
        /// <summary>
        /// Picks the image to draw zones on, then opens the zone editor for the page number in
        /// Page_TextBox. A template must be chosen first. If its file is gone, the user browses for
        /// a replacement, which is copied into the KFI templates folder under the KFI name.
        /// Otherwise a loaded debug image takes precedence over the template.
        /// </summary>
        private void DefineFieldArea()
        {
            try
            {
                // Passing false closes the zone previews but keeps Template_ImageXView.
                CloseImageControls(false);

                using (OpenFileDialog browse_dialog = new OpenFileDialog())
                {
                    string templateName = _kfi.GetTemplatePath(_appContext);

                    if (string.IsNullOrEmpty(templateName))
                    {
                        MessageBox.Show("Please use the Template tab to choose the template first", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    if (!File.Exists(templateName))
                    {
                        MessageBox.Show("The template file " + templateName + " can no longer be found.\nPlease browse to find the template file");
                        browse_dialog.Title = "Browse and select the KFI Master Form";
                        browse_dialog.DefaultExt = ".tif";
                        browse_dialog.Filter = "TIFF Images|*.tif";
                        browse_dialog.FilterIndex = 0;
                        browse_dialog.Multiselect = false;
                        browse_dialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);
                        if (browse_dialog.ShowDialog() == DialogResult.OK)
                        {
                            // The replacement always ends up as the KFI name plus .tif in the
                            // templates folder; if the picked file already has that path, no copy
                            // is made.
                            templateName = Path.Combine(AppFolderPaths.KfiTemplates(_appContext), _kfi.Name + ".tif");
                            if (browse_dialog.FileName != templateName)
                            {
                                // File.Copy without overwrite throws if the target already exists;
                                // the outer catch logs it, and the zone editor is not opened.
                                File.Copy(browse_dialog.FileName, templateName);
                                MessageBox.Show("The file has been copied to " + templateName);
                            }
                            // A re-chosen template is used for zoning even when a debug image is
                            // loaded.
                            _zoneFileName = templateName;
                            TemplateName_Label.Text = templateName;
                        }
                        else return;
                    }
                    else if (string.IsNullOrEmpty(_debugImageFilePath))
                        _zoneFileName = _kfi.GetTemplatePath(_appContext);
                    else
                        _zoneFileName = _debugImageFilePath ?? String.Empty;

                    // int.Parse throws on a blank or non-numeric page number; the catch below logs
                    // it, and the editor does not open.
                    _zonePageNumber = int.Parse(Page_TextBox.Text);
                    // The zone file, page and current locations are set before OpenDefineZonesForm
                    // runs, and SetZoneLocations is called only after it returns, so this order
                    // must be kept.
                    _zoneLocations = GetZoneLocations();
                    OpenDefineZonesForm();
                    SetZoneLocations();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                // Restores the cursor on every exit path, including the early returns.
                Cursor = Cursors.Default;
            }
        }
        #endregion DefineFieldArea()

        #region EnableDisableTestButton()
        /// <summary>
        /// Enables the Test button and group only when a field is selected, it has a real
        /// recognition type and a valid index, its right and bottom values are non-zero, and data
        /// grid mode is off. The zone checks compare text, so only the exact string "0" disables
        /// testing.
        /// </summary>
        private void EnableDisableTestButton()
        {
            var disableTest = CurrentField == null
                              || string.IsNullOrEmpty(RecognitionType_ComboBox.Text)
                              || RecognitionType_ComboBox.Text == "(None)"
                              || CurrentField.Index <= -1
                              || Right_TextBox.Text == "0"
                              || Bottom_TextBox.Text == "0"
                              || DataGrid_RadioButton.Checked;

            var shouldEnableTest = !disableTest;

            Test_Button.Enabled = shouldEnableTest;
            Test_GroupBox.Enabled = shouldEnableTest;
        }
        #endregion EnableDisableTestButton()

        #region Test_Button_Click()
        private void Test_Button_Click(object sender, EventArgs e)
        {
            TestField();
        }
        #endregion Test_Button_Click()

        #region CloseImageControls()
        /// <summary>
        /// Disposes the two zone preview images and the scratch view; the template view is disposed
        /// only when close_template is true.
        /// </summary>
        private void CloseImageControls(bool close_template)
        {
            _logger.LogDebug("Closing image controls");

            CloseViewedImage(ZoneAfterEnhancement_ImageXView);
            CloseViewedImage(ZoneBeforeEnhancement_ImageXView);
            CloseViewedImage(Temp_ImageXView);

            if (close_template)
                CloseViewedImage(Template_ImageXView);
        }
        #endregion CloseImageControls()

        #region TestField()
        /// <summary>
        /// Saves the current settings, then runs recognition on the current field's zone and shows
        /// the outcome on the Test tab. The test stops if saving fails, the template file is
        /// missing, the recognition type is None, or all four zone values are zero. The wait cursor
        /// is reset after the try block, so it is also cleared when an exception has been logged.
        /// </summary>
        private void TestField()
        {
            bool continue_test = true;
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                CloseImageControls(false);
                // Recognition runs on the saved KFI state, so a failed save skips the whole test.
                if (SaveSettings())
                {
                    if (Main_TabControl.SelectedTab != Test_TabPage)
                        SelectTab(SelectedTabBackwardsCompatibility_Enum.Test_Tab);
                    // Old results are cleared and the previews hidden first, so a stopped or
                    // failed test never shows stale values.
                    RecognitionResult_TextBox.Text = string.Empty;
                    TestConfidence_TextBox.Text = string.Empty;
                    TestFill_TextBox.Text = string.Empty;
                    AfterValidation_TextBox.Text = string.Empty;
                    TestBarcodeType_Label.Text = string.Empty;
                    TestBarcodeType_Label.Visible = false;
                    ZoneBeforeEnhancement_ImageXView.Visible = false;
                    ZoneAfterEnhancement_ImageXView.Visible = false;

                    // The template file must exist even when a debug image is loaded.
                    if (!File.Exists(_kfi.GetTemplatePath(_appContext)))
                    {
                        LoggingNotification.LogWarningAndShowUser("Missing template file. Please re-choose your template first", String.Empty);
                        continue_test = false;
                    }

                    if (continue_test && CurrentField.RecognitionType == RecognitionTypes.None)
                        continue_test = false;

                    if (continue_test)
                    {
                        // Blank zone boxes count as 0 so that int.Parse below gets a number;
                        // non-numeric text still throws, and the catch logs it.
                        FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
                        FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
                        FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
                        FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");

                        var left = int.Parse(Left_TextBox.Text);
                        var top = int.Parse(Top_TextBox.Text);
                        var right = int.Parse(Right_TextBox.Text);
                        var bottom = int.Parse(Bottom_TextBox.Text);
                        // The sum is zero when all four values are 0; any non-zero value, such as
                        // a left of 10 with the rest 0, gives 10, and the test goes on.
                        var totalSize = left + top + right + bottom;
                        
                        if (totalSize == 0)
                        {
                            LoggingNotification.LogWarningAndShowUser("Please define a zone location first.", String.Empty);
                            continue_test = false;
                        }
                    }
                    
                    if (continue_test)
                    {
                        // After LoadDebugImage succeeds, _templateImagePath points at the debug
                        // image, so the page count comes from whichever image is shown.
                        var pageCount = ImageX.NumPages(ImagXpress_Control, _templateImagePath);

                        var documentSummaryInfo = KfiManager.CreateBasicDocumentInfo(_templateImagePath, pageCount);
                        // A fresh context is built from the KFI, and the field's context is looked
                        // up by CurrentField.Index.
                        var kfiContext = BasicKfiContext.FromKfi(_kfi);
                        var kfiFieldContext = kfiContext.Fields[CurrentField.Index];

                        var discoveryProfileRepositoryFactory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);

                        // The connector UI context uses this form as its owner, and the lookup
                        // handler factory built from it is passed to recognition.
                        var connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _itemProgressFactory);
                        var dataSourceLookupHandler = _appContext.ConnectorServices
                                                                 .CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext);

                        FieldRecognitionResult recognitionOutcome;

                        const bool performExtraVerificationThatRecognitionParametersMatch = true;
                        const bool useLegacyMarkRecognitionCode = false;

                        // Recognition fills these through ref parameters, and they are then given
                        // to the preview views.
                        ImageX recognizedImage = null;
                        ImageX enhancedImage = null;
                        // The processor is disposed as soon as recognition returns; the images
                        // passed out by ref are used after that.
                        using (var recognitionProcessingImageProcessor = new ImageProcessor_Class(ImagXpress_Control, _logger))
                        {
                            // True only when a debug image is loaded, which tells recognition to
                            // load that file.
                            var loadFileForRecognition = !string.IsNullOrEmpty(_debugImageFilePath);

                            _logger.LogDebug("Executing PerformRecognitionOnField");
                            recognitionOutcome = FieldRecognition.PerformRecognitionOnField(recognitionProcessingImageProcessor, kfiContext, kfiFieldContext,
                                documentSummaryInfo, _appContext, discoveryProfileRepositoryFactory, _placeholderReplacer,
                                performExtraVerificationThatRecognitionParametersMatch, useLegacyMarkRecognitionCode, loadFileForRecognition,
                                dataSourceLookupHandler, _eventNotifier,
                                ref recognizedImage, ref enhancedImage, _memoryServices, _logger);
                        }

                        _lastTestKfiContext = kfiContext;

                        // CloseImageControls disposed the previous previews at the start of the
                        // test, so these assignments replace no live image.
                        ZoneBeforeEnhancement_ImageXView.Image = recognizedImage;
                        ZoneBeforeEnhancement_ImageXView.Visible = true;

                        ZoneAfterEnhancement_ImageXView.Image = enhancedImage;
                        ZoneAfterEnhancement_ImageXView.Visible = true;

                        // Outside OMR mode, the fill percentage from recognition is replaced by
                        // the share of pure black pixels in the enhanced image.
                        if (enhancedImage != null && _recognitionMode != RecognitionMode_Enum.OMR_Mode)
                        {
                            using (var processor = new Drarivan.ImagXpressSdk.Processor(ImagXpress_Control, enhancedImage))
                            {
                                _logger.LogInformation("Getting black fill percentage of enhanced image");
                                recognitionOutcome.FillPercentage = GetBlackPixelPercentage(processor);
                            }

                        }

                        RecognitionResult_TextBox.Text = recognitionOutcome.Text;
                        BrowseDiscoveryOCRWorkList_Button.Visible = (CurrentField.RecognitionType == RecognitionTypes.Discovery && CurrentField.BrowseOcrWordList);
                        // OMR and line mark modes show n/a; other modes show the confidence
                        // rounded to a whole number, so 87.6 shows as 88.
                        if (_recognitionMode == RecognitionMode_Enum.OMR_Mode || _recognitionMode == RecognitionMode_Enum.LineMark_Mode)
                            TestConfidence_TextBox.Text = "n/a";
                        else
                            TestConfidence_TextBox.Text = string.Format("{0:#0}", recognitionOutcome.Confidence);
                        // Runs the field's validation on the raw text and shows the cleansed
                        // result beside it for comparison.
                        var afterValidation = FieldValidation.ValidateRecognitionValue(kfiContext, kfiFieldContext, _placeholderReplacer, recognitionOutcome.Text, null, _logger)
                                              .CleansedText;
                        // Shown with two decimals, so 12.5 appears as 12.50.
                        TestFill_TextBox.Text = string.Format("{0:#0.00}", recognitionOutcome.FillPercentage);
                        AfterValidation_TextBox.Text = afterValidation;
                        // The barcode type label appears only in BCR mode, and only when a barcode
                        // style was detected.
                        if (_recognitionMode == RecognitionMode_Enum.BCR_Mode && recognitionOutcome.BarcodeStyle != BarcodeTypes.None)
                        {
                            TestBarcodeType_Label.Text = "Barcode Type = " + recognitionOutcome.BarcodeName;
                            TestBarcodeType_Label.Visible = true;
                        }

                        // An empty result is only logged as a warning; the other values are still
                        // shown.
                        if (string.IsNullOrEmpty(recognitionOutcome.Text))
                        {
                            _logger.LogWarning("No recognition result found.");
                        }

                        // The ruler is enabled once a test has run to this point.
                        RulerButton_CheckBox.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }
        #endregion

        #region GetBlackPixelPercentage()
        /// <summary>
        /// Returns the percentage of pixels in the processor's image that are exactly black
        /// (0,0,0). Width and height are widened to long before multiplying, so the area of a large
        /// image cannot overflow int. Example: a 200 by 50 image with 2500 black pixels gives 2500
        /// / 10000 * 100 = 25.0. With a zero-area image the double division does not throw.
        /// </summary>
        private static double GetBlackPixelPercentage(Processor processor)
        {
            long blacktotal = processor.ColorCount(Color.FromArgb(0x00, 0x00, 0x00));
            long imagearea = System.Convert.ToInt64(processor.Image.Width) * System.Convert.ToInt64(processor.Image.Height);
            return ((System.Convert.ToDouble(blacktotal) / System.Convert.ToDouble(imagearea)) * 100.00);
        }
        #endregion

        #region DisplayAdd_Button_Click()
        private void DisplayAdd_Button_Click(object sender, EventArgs e)
        {
            AddListItem();
        }
        #endregion DisplayAdd_Button_Click()

        #region AddListItem()
        /// <summary>
        /// Adds the combo box text as a new list entry unless the combo already contains exactly
        /// that text, keeping Items and _displayListArray in step. DataMaximumLength_TextBox is
        /// raised to fit the longest entry: with a maximum of 5, adding "ABCDEFG" sets it to 7. The
        /// text is cleared only after a successful add, so a duplicate stays in the box.
        /// DisplayImport_Button_Click calls this method for every imported line.
        /// </summary>
        private void AddListItem()
        {
            try
            {
                if (!string.IsNullOrEmpty(DisplayList_ComboBox.Text))
                {
                    // Only an exactly equal entry counts as a duplicate and is skipped.
                    if (!DisplayList_ComboBox.Items.Contains(DisplayList_ComboBox.Text))
                    {
                        _displayListArray.Add(DisplayList_ComboBox.Text);
                        DisplayList_ComboBox.Items.Add(DisplayList_ComboBox.Text);
                        // A blank maximum length is treated as 0 so that the comparison below can
                        // parse it.
                        FormUtil.SetTextBoxIfBlank(DataMaximumLength_TextBox, "0");
                        if (int.Parse(DataMaximumLength_TextBox.Text) < DisplayList_ComboBox.Text.Length)
                            DataMaximumLength_TextBox.Text = DisplayList_ComboBox.Text.Length.ToString();
                        DisplayList_ComboBox.Text = string.Empty;
                    }
                    DisplayList_ComboBox.Refresh();
                    DisplayList_ComboBox.Focus();
                }
                else
                    LoggingNotification.LogWarningAndShowUser("Please enter a value to be added to the list", String.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
        #endregion AddListItem()

        #region DisplayDelete_Button_Click()
        /// <summary>
        /// Removes the typed or selected text from both the combo items and _displayListArray; if
        /// the text is not in the list, nothing is removed. The box is cleared either way.
        /// </summary>
        private void DisplayDelete_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(DisplayList_ComboBox.Text))
                {
                    _displayListArray.Remove(DisplayList_ComboBox.Text);
                    DisplayList_ComboBox.Items.Remove(DisplayList_ComboBox.Text);
                }
                DisplayList_ComboBox.Text = string.Empty;
                DisplayList_ComboBox.Refresh();
                DisplayList_ComboBox.Focus();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
        #endregion DisplayDelete_Button_Click()

        #region DisplayClear_Button_Click()
        private void DisplayClear_Button_Click(object sender, EventArgs e)
        {
            // Both stores are cleared only after the user confirms; answering No leaves the list
            // unchanged.
            if (MessageBox.Show("Are you sure you want to clear the list?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DisplayList_ComboBox.Items.Clear();
                _displayListArray.Clear();
            }
        }
        #endregion DisplayClear_Button_Click()

        #region DisplayPopulateUsingODBC_CheckBox_CheckedChanged()
        private void DisplayPopulateUsingODBC_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The ODBC button can be used only while list population by ODBC is checked.
            DisplayODBC_Button.Enabled = DisplayPopulateUsingODBC_CheckBox.Checked;
            EnableDisableOdbcAutomationOptions();
        }
        #endregion DisplayPopulateUsingODBC_CheckBox_CheckedChanged()

        #region DisplayImport_Button_Click()
        /// <summary>
        /// Imports list entries from a text file, one per line, after asking whether to clear an
        /// existing list. No keeps the current entries, Yes clears both stores, and Cancel stops
        /// before the file dialog opens. Each non-blank line goes through AddListItem, which
        /// handles duplicates and the maximum length update.
        /// </summary>
        private void DisplayImport_Button_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog browse_dialog = new OpenFileDialog())
            {
                bool proceed = true;
                try
                {
                    if (DisplayList_ComboBox.Items.Count > 0)
                    {
                        switch (MessageBox.Show("Do you want to clear the existing list?", "", MessageBoxButtons.YesNoCancel))
                        {
                            case DialogResult.No:
                                break;
                            case DialogResult.Yes:
                                // Yes clears both the combo items and _displayListArray.
                                DisplayList_ComboBox.Items.Clear();
                                _displayListArray.Clear();
                                break;
                            case DialogResult.Cancel:
                                proceed = false;
                                break;
                        }
                    }
                    if (proceed)
                    {
                        browse_dialog.Title = "Browse and select the List input file";
                        browse_dialog.DefaultExt = ".txt";
                        browse_dialog.Filter = "Text Files|*.txt";
                        browse_dialog.FilterIndex = 0;
                        browse_dialog.RestoreDirectory = true;
                        browse_dialog.Multiselect = false;
                        browse_dialog.CheckFileExists = true;
                        browse_dialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext);

                        if (browse_dialog.ShowDialog() == DialogResult.OK)
                        {
                            Cursor = Cursors.WaitCursor;

                            // The starting count lets the final message report only the entries
                            // actually added. With 3 existing items and a 5-line file that holds 2
                            // duplicates, the list ends with 6 items, and 3 are reported.
                            int start = DisplayList_ComboBox.Items.Count;

                            // Semicolons and carriage returns are stripped and the text is split
                            // on newline.
                            string[] input_array = File.ReadAllText(browse_dialog.FileName)?.Replace("\"", "\"").Replace(";", String.Empty).Replace("\r", String.Empty).Split('\n') ?? Array.Empty<string>() ;

                            for (int input_index = 0; input_index < input_array.Length; input_index++)
                            {
                                // Whitespace-only lines are skipped, but each kept line is added
                                // untrimmed, so leading or trailing spaces stay part of the entry.
                                if (!string.IsNullOrEmpty(input_array[input_index].Trim()))
                                {
                                    DisplayList_ComboBox.Text = input_array[input_index];
                                    // AddListItem reads its value from DisplayList_ComboBox.Text,
                                    // so the line is placed there first.
                                    AddListItem();
                                }
                            }

                            LoggingNotification.LogInformationAndShowUser(String.Format("{0} list entries imported.", DisplayList_ComboBox.Items.Count - start), String.Empty);
                            Cursor = Cursors.Default;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
                finally
                {
                    // Restores the cursor even if reading the file throws.
                    Cursor = Cursors.Default;
                }
            }
        }
        #endregion DisplayImport_Button_Click()

        #region DisplayODBC_Button_Click()
        /// <summary>
        /// Opens the ODBC settings form for the current field and, if it is confirmed, copies the
        /// settings back onto CurrentField. For the three selection and list population lookup
        /// types, it then runs the query, and the results can replace or extend the display list.
        /// </summary>
        private async void DisplayODBC_Button_Click(object sender, EventArgs e)
        {
            var lookup_settings = KfiOdbc.CreateFieldOdbcLookupSettings(CurrentField, false, null);
            
            var form_settings = new KFI_ODBC_Form.FormSettings()
            {
                FormTitle = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Field {CurrentField.Index + 1} ({CurrentField.Name})",
                EnableLookupTypes = (OdbcLookupTypes[])Enum.GetValues(typeof(OdbcLookupTypes)),
                EnableOutputParameter = true,
                AllowFallbackSearch = true,
                EnableFieldValueOverride = true,
            };

            // Nothing is written back unless the form returns true.
            if (ShowKFIODBCForm(lookup_settings, form_settings))
            {
                // The data source is deep-cloned so the field does not share the instance held by
                // lookup_settings; a null source stays null.
                CurrentField.LookupDataSource = lookup_settings.DataSource?.DeepClone();
                CurrentField.RebuildOdbcLookupList = lookup_settings.LookupType;
                CurrentField.OdbcSQLStatement = lookup_settings.SqlStatement;
                CurrentField.OdbcFallbackSearch = lookup_settings.FallbackSearch;
                CurrentField.OdbcImageRetrievalOption = lookup_settings.ImageReturnType;

                CurrentField.UseOdbcOutputParameter = lookup_settings.UseOutputParameter;
                CurrentField.OdbcOutputParameterName = lookup_settings.OutputParameterName;
                CurrentField.OdbcOutputParameterSize = lookup_settings.OutputParameterSize;
                CurrentField.OdbcOutputParameterType = lookup_settings.OutputParameterType;

                CurrentField.OdbcFieldValue = lookup_settings.FieldValueOverride;

                // The query runs only for these three lookup types; the other types only store
                // their settings.
                if (lookup_settings.LookupType == OdbcLookupTypes.StandardSelection
                    || lookup_settings.LookupType == OdbcLookupTypes.DynamicSelection
                    || lookup_settings.LookupType == OdbcLookupTypes.ListPopulationQuery)
                {
                    var connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _itemProgressFactory);

                    var odbcQueryResults = await KfiOdbc.GetFieldValuesViaOdbc(
                                               _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext),
                                               lookup_settings, CancellationToken.None, _logger);

                    // When the query fails, this block is skipped and the list is left alone.
                    if (!odbcQueryResults.queryFailed)
                    {
                        if (MessageBox.Show("Do you want to clear the current list before adding the results of the SQL Query?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Clearing here empties both the combo box and _displayListArray;
                            // query results are added to both without duplicate checks.
                            DisplayList_ComboBox.Items.Clear();
                            _displayListArray.Clear();
                        }

                        // A null or empty result adds nothing.
                        if (odbcQueryResults.fieldValues?.Any() == true)
                        {
                            DisplayList_ComboBox.Items.AddRange(odbcQueryResults.fieldValues.ToArray());
                            _displayListArray.AddRange(odbcQueryResults.fieldValues);
                            MessageBox.Show("List has been updated. Please verify that the list contents are okay.");
                        }
                        else
                        {
                            MessageBox.Show("List contents remain unchanged. SQL Query failed to return a result.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

                // When ListImages is chosen, the subfolder name option is unchecked with a
                // warning.
                if (lookup_settings.LookupType == OdbcLookupTypes.ListImages && UseSubfolderName_CheckBox.Checked)
                {
                    MessageBox.Show("Disabling 'Use Sub Directory Name' option.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    UseSubfolderName_CheckBox.Checked = false;
                }

                // Refreshes the automation options for the new lookup settings, whether or not a
                // query ran.
                EnableDisableOdbcAutomationOptions();
            }
        }
        #endregion
    }
}
