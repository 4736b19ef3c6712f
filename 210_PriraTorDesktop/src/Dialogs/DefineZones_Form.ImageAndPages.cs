/*
 * Manages the template image behind the zone definition dialog. It loads the image into the
 * ImagXpress viewer, rotates pages through temporary TIFF copies, deskews it, and prepares the
 * NotateXpress layer that holds the zones. It also handles zone creation and rubberband selection,
 * and inserts, appends or deletes pages while keeping the KFI page configurations and zone
 * elements in step. The methods share form state: _imageFilePath, _tempImageFilePath (non-empty
 * while a rotated working copy is being viewed), _pageNumber, _templateImageModified and
 * CurrentLayer. Most methods log exceptions instead of passing them to the caller.
 */
namespace PriraTor.Desktop.Dialogs;

using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using FluentResults;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration.Serialisation.Kfi;
using PriraTor.Core.Documents.FileType;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.PageConversions;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.IO;
using PriraTor.Core.Pdf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using PriraTor.Primitives;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

internal partial class DefineZones_Form : FenveTia, IMoveZones {
    /// <summary>
    /// Result value that LoadImageToViewer checks on an ImageXException to show the memory message
    /// instead of the generic load error.
    /// </summary>
    private const int ImageLoadNoMemoryErrorCode = 1004;
    /// <summary>
    /// Result value that DeskewImage checks on an ImagXpressException to show the user a deskew
    /// warning instead of only logging an error.
    /// </summary>
    private const int DeskewImageErrorCode = 1007;

    /// <summary>
    /// Sets up and adds a new zone to the image
    /// </summary>
    private void AddZone() {
        // Cleared when the element just drawn fails the size check, so the zone configuration step
        // below is skipped.
        bool isValidZone = true;

        try {
            // The most recently drawn element is the last one in the current layer. An empty layer
            // means nothing was drawn, so the method does nothing.
            if (CurrentLayer.Elements.Count > 0) {
                var index = CurrentLayer.Elements.Count - 1;
                var element = CurrentLayer.Elements[index];

                UpdateDimensionsLabel($"W={element.BoundingRectangle.Width}px, H={element.BoundingRectangle.Height}px", Color.DarkOrange, true);

                // The last two arguments set the minimum size for a zone. An element that fails
                // this check is taken off the layer immediately, so undersized zones never reach
                // configuration.
                if (!IsValidZoneSize(element.BoundingRectangle, 10, 10)) {
                    LoggingNotification.LogWarningAndShowUser("Specified zone is too small and will be removed. Please draw a larger zone.", "Invalid Zone Size");
                    CurrentLayer.Elements.Remove(element);
                    isValidZone = false;
                }

                // A new element has no UserString yet, so only new zones are configured here.
                // Configuration happens only for KFI templates, and Grid mode deliberately
                // configures nothing. Each configure call receives the element's index in the
                // layer.
                if (isValidZone && string.IsNullOrEmpty(element.UserString)) {
                    if (_configurationType == TemplateConfigurationTypes.KFI_Type) {
                        switch (_currentTemplateMode) {
                        case TemplateMode_Enum.Grid_Mode:
                            break;

                        case TemplateMode_Enum.Data_Mode:
                            _logger.LogInformation($"Data Mode: {ObjectType_ComboBox.SelectedIndex}");
                            ConfigureNewDataZone(index);
                            break;

                        case TemplateMode_Enum.Group_Mode:
                            _logger.LogInformation($"Group Mode: {ObjectType_ComboBox.SelectedIndex}");
                            ConfigureNewGroupZone(index);
                            break;

                        case TemplateMode_Enum.Omit_Mode:
                            _logger.LogInformation($"Omit Mode: {ObjectType_ComboBox.SelectedIndex}");
                            ConfigureNewOmitZone(index);
                            break;

                        case TemplateMode_Enum.Rego_Mode:
                            _logger.LogInformation($"Rego Mode: {ObjectType_ComboBox.SelectedIndex}");
                            ConfigureNewRegoPoint(index);
                            break;
                        }
                    }
                }
                else {
                    // An element that already carries a UserString is an existing zone that was
                    // dragged, so it is handled as a move or resize rather than a new zone.
                    MoveOrResizeZone(element);
                }
            }
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Applies the rubberband action depending on the current tool mode.
    /// </summary>
    ///
    /// <param name="tool_mode">The current toolbox mode.</param>
    private void ApplyRubberbandAction(ToolMode_Enum tool_mode) {
        try {
            // The label is cleared first so modes other than Ruler leave no stale measurement
            // behind.
            Dimensions_Label.Text = string.Empty;

            if (tool_mode == ToolMode_Enum.Ruler_Mode) {
                Dimensions_Label.ForeColor = Color.DarkOrange;
                Dimensions_Label.Text = $"W={Main_ImageXView.Rubberband.Dimensions.Width}px, H={Main_ImageXView.Rubberband.Dimensions.Height}px";
            }
            else if (tool_mode == ToolMode_Enum.Select_Mode) {
                // Zooming can take a while on large images, so the wait cursor is shown around it.
                Cursor = Cursors.WaitCursor;
                ZoomToRubberbandArea();
                Cursor = Cursors.Default;
            }
            else {
                // Any other tool mode only logs the name of the form's current tool mode.
                _logger.LogInformation(Enum.GetName(typeof(ToolMode_Enum), _currentToolMode) ?? "");
            }
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Selects the annotations which have been rubberbanded.
    /// </summary>
    private void SelectRubberbandedZones() {
        try {
            // The rubberband dimensions are in the same coordinate space as the element bounding
            // rectangles that SelectZonesInArea compares them against.
            SelectZonesInArea(Main_ImageXView.Rubberband.Dimensions);
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Selects the zones in area.
    /// </summary>
    /// <param name="selection_area">The selection area.</param>
    private void SelectZonesInArea(Rectangle selection_area) {
        try {
            for (int i = 0; i < CurrentLayer.Elements.Count; i++) {
                // Every element's Selected flag is overwritten, so zones outside the area are
                // deselected. Rectangle.Contains needs the whole bounding rectangle inside the
                // area, and the element must also match the current template mode. For example, a
                // zone that only half overlaps the rubberband stays unselected.
                CurrentLayer.Elements[i].Selected = selection_area.Contains(CurrentLayer.Elements[i].BoundingRectangle) && ElementIsTargetZoneType(CurrentLayer.Elements[i], _currentTemplateMode);
            }
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Resets the document rotation.
    /// </summary>
    ///
    /// <param name="zones_only">
    ///   if set to <c>true</c> only the zone allocations will be rotated.
    /// </param>
    private void ResetDocumentRotation(bool zones_only) {
        // Stays Rotate_None when _documentRotation is already unrotated, so the zone rotations
        // below then use Rotate_None.
        var zoneRotation = Rotations.Rotate_None;

        _logger.LogInformation("Resetting document rotation");

        if (zones_only) {
            // Applies the opposite turn to undo _documentRotation: 90 is undone by 270, 270 by 90,
            // and 180 by another 180, which brings everything back to 0/360 degrees.
            switch (_documentRotation) {
            case Rotations.Rotate_90:
                zoneRotation = Rotations.Rotate_270;
                break;

            case Rotations.Rotate_180:
                zoneRotation = Rotations.Rotate_180;
                break;

            case Rotations.Rotate_270:
                zoneRotation = Rotations.Rotate_90;
                break;
            }

            // All four zone kinds are rotated by the same amount, so they keep their positions
            // relative to each other.
            RotateDataZones(zoneRotation);
            RotateGroupZones(zoneRotation);
            RotateOmitZones(zoneRotation);
            RotateRegoZones(zoneRotation);
        }
        else {
            // The image is turned back only when no rotated temporary working copy is active.
            if (string.IsNullOrEmpty(_tempImageFilePath)) {
                switch (_documentRotation) {
                case Rotations.Rotate_90:
                    RotateImage(Rotations.Rotate_270);
                    break;

                case Rotations.Rotate_180:
                    RotateImage(Rotations.Rotate_180);
                    break;

                case Rotations.Rotate_270:
                    RotateImage(Rotations.Rotate_90);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Initialises all on screen zone elements.
    /// </summary>
    private void InitialiseZones() {
        try {
            // Scroll position and zoom are captured first and restored at the end, because
            // reloading the image and rebuilding the layers would otherwise reset the view.
            Point currentPosition = Main_ImageXView.ScrollPosition;
            double currentZoom = Main_ImageXView.ZoomFactor;
            Zone_Label.Text = string.Empty;

            if (Main_ImageXView.Image == null) {
                LoadImageToViewer(Rotations.Rotate_None);
            }

            // Elements are cleared from each layer before the layers themselves are removed, so
            // all zones are discarded.
            foreach (Layer currentLayer in NotateXpress_Control.Layers) {
                currentLayer.Elements.Clear();
            }

            if (NotateXpress_Control.Layers.Count > 0) {
                NotateXpress_Control.Layers.Clear();
            }

            // The Layers collection owns the layer once it is added, so it is not disposed here.
            {
                var elementLayer = new Layer();
                try {
                    if (NotateXpress_Control.Layers.Count == 0 && Main_ImageXView.Image != null) {
                        // The annotation control draws over the viewer's window, so it is attached
                        // to that handle before the layer is added.
                        NotateXpress_Control.ClientWindow = Main_ImageXView.Handle;
                        NotateXpress_Control.Layers.Add(elementLayer);
                        NotateXpress_Control.Layers[0].Select();
                    }
                }
                catch (Exception ex) {
                    _logger.LogError(ex, ex.ToString());
                }

                // Looks the layer up by reference and selects it, so new annotations go into this
                // fresh layer.
                NotateXpress_Control.Layers[NotateXpress_Control.Layers.IndexOf(elementLayer)].Select();
            }

            // The reorder list is cleared along with the zones so it does not refer to elements
            // that have just been removed.
            _reorderArray.Clear();
            UpdateControls();
            Main_ImageXView.ScrollPosition = currentPosition;
            Main_ImageXView.ZoomFactor = currentZoom;
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Loads the image to viewer.
    /// </summary>
    /// <param name="rotation">The rotation.</param>
    private void LoadImageToViewer(Rotations rotation) {
        // Only the unrotated branch uses these options. Rotated loads build their own options in
        // RotateExternally.
        var displayOptions = new LoadOptions();

        try {
            _logger.LogInformation("Loading Image: " + _imageFilePath);
            // The viewer is hidden while the image is swapped and shown again in the finally
            // block, even when loading fails.
            Main_ImageXView.Visible = false;

            try {
                _logger.LogInformation("Loading Image to viewer");

                switch (rotation) {
                case Rotations.Rotate_None:
                    _logger.LogInformation("Setting rotation = None");
                    displayOptions.Rotation = RotateAngle.RotateNone;
                    // Loads the original file directly and clears _tempImageFilePath, which marks
                    // the viewer as showing the original rather than a rotated working copy.
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath, displayOptions);
                    // Resolution units are set to inches after every load in this file, so
                    // DPI-based measurements stay consistent.
                    Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                    _tempImageFilePath = string.Empty;
                    break;

                case Rotations.Rotate_90:
                    _logger.LogInformation("Setting rotation = 90");
                    // Rotations are not applied as a load option on the original. RotateExternally
                    // writes a rotated working TIFF instead.
                    RotateExternally(rotation);
                    break;

                case Rotations.Rotate_180:
                    _logger.LogInformation("Setting rotation = 180");
                    RotateExternally(rotation);
                    break;

                case Rotations.Rotate_270:
                    _logger.LogInformation("Setting rotation = 270");
                    RotateExternally(rotation);
                    break;
                }
            }
            catch (ImageXException ex) {
                // A memory failure gets an explanation of the image size limit. Any other load
                // failure shows the library message.
                if ((int)ex.Result == ImageLoadNoMemoryErrorCode) {
                    LoggingNotification.LogWarningAndShowUser("Unable to load the requested image, failed to allocate enough memory to display the image. Define Zones requires that colour images must be no larger than A0 at 300 dpi. If possible try reducing the template image paper size, resolution or number of colours to solve this problem.", "Memory Error");
                }
                else {
                    LoggingNotification.LogWarningAndShowUser("An error occurred while loading the image:\n" + ex.Message, "Load Error");
                }
            }

            // ImagXpress pages are numbered from 1. After any load, the viewer is moved to the
            // form's current page and the page box is updated to match.
            Main_ImageXView.Image.Page = _pageNumber;
            PageNumber_TextBox.Text = _pageNumber.ToString();
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
        finally {
            Main_ImageXView.Visible = true;
        }
    }

    /// <summary>
    /// Rotates the image using an external Tiff toolkit.
    /// </summary>
    /// <param name="rotation">The rotation.</param>
    private void RotateExternally(Rotations rotation) {
        // Each page is written to this file in turn to build the rotated document, which is then
        // copied over the working copy.
        var tempFileName = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
        // Receives the target page before it is rotated. It is deleted at the end and is not read
        // back.
        var tempMultiPageFileName = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
        var saveOptions = new SaveOptions();
        var loadOptions = new LoadOptions();

        try {
            // On the first rotation the original file is copied to a temporary working file, and
            // every later edit changes only that copy.
            if (string.IsNullOrEmpty(_tempImageFilePath)) {
                _tempImageFilePath = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
                File.Copy(_imageFilePath, _tempImageFilePath, true);
            }

            // Stale files at the generated paths are removed so the multipage saves below start
            // from an empty file.
            if (File.Exists(tempFileName)) {
                File.Delete(tempFileName);
            }

            if (File.Exists(tempMultiPageFileName)) {
                File.Delete(tempMultiPageFileName);
            }

            // With MultiPage set, each Save adds the viewer's current page to the target TIFF.
            // That lets the loop build a document page by page.
            saveOptions.Tiff.MultiPage = true;

            // PageCount is read on every pass, and the viewer image is reloaded inside the loop.
            // Example: with 3 pages and _pageNumber 2, the output gets page 1 unchanged, page 2
            // rotated, then page 3 unchanged.
            for (int i = 1; i <= Main_ImageXView.Image.PageCount; i++) {
                Main_ImageXView.Image.Page = i;

                if (i == _pageNumber) {
                    Main_ImageXView.Image.Save(tempMultiPageFileName, saveOptions);
                    // The viewed image is closed before the working file is opened again with
                    // rotation options.
                    CloseViewedImage(Main_ImageXView);

                    switch (rotation) {
                    case Rotations.Rotate_None:
                        _logger.LogInformation("Setting rotation = None");
                        loadOptions.Rotation = RotateAngle.RotateNone;
                        _tempImageFilePath = string.Empty;
                        break;

                    case Rotations.Rotate_90:
                        // Rotation names map to the library's turns in reverse: Rotate_90 loads as
                        // Rotate270FlipNone, Rotate_270 as Rotate90FlipNone, and 180 stays 180.
                        // Every non-zero rotation marks the template as modified.
                        loadOptions.Rotation = RotateAngle.Rotate270FlipNone;
                        _templateImageModified = true;
                        break;

                    case Rotations.Rotate_180:
                        loadOptions.Rotation = RotateAngle.Rotate180FlipNone;
                        _templateImageModified = true;
                        break;

                    case Rotations.Rotate_270:
                        loadOptions.Rotation = RotateAngle.Rotate90FlipNone;
                        _templateImageModified = true;
                        break;
                    }

                    // Reloads the working copy with the rotation applied, then saves only page i
                    // from it into the output file.
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath, loadOptions);
                    Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                    Main_ImageXView.Image.Page = i;
                    Main_ImageXView.Image.Save(tempFileName, saveOptions);
                    CloseViewedImage(Main_ImageXView);
                    // Reopens the working copy without rotation, so the remaining pages are saved
                    // unchanged.
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath);
                    Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                }
                else {
                    Main_ImageXView.Image.Save(tempFileName, saveOptions);
                }
            }

            // The assembled file replaces the working copy. If it is missing, the user is warned
            // and the working copy keeps its earlier content.
            if (File.Exists(tempFileName)) {
                File.Copy(tempFileName, _tempImageFilePath, true);
            }
            else {
                LoggingNotification.LogWarningAndShowUser($"Error Rotating image - unable to read temp file at {tempFileName}. \nRestoring original image.", string.Empty);
            }

            CloseViewedImage(Main_ImageXView);
            // Shows the updated working copy and returns to the page that was rotated before the
            // temp files are deleted.
            Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath);
            Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
            JumpToPage(_pageNumber);
            File.Delete(tempFileName);
            File.Delete(tempMultiPageFileName);
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Switches off the built-in annotation toolbar and puts the control in Edit mode. It then
    /// hides a fixed set of toolbar items, each identified by a numeric id.
    /// </summary>
    private void SetupNotateXpressControl() {
        try {
            NotateXpress_Control.ToolbarDefaults.ToolbarActivated = false;
            NotateXpress_Control.InteractMode = AnnotationMode.Edit;

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 5, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 4, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 16, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 38, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 39, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 19, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1000, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1001, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1536, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1537, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1538, 0, false, false);

            // The fifth argument is false for every listed item except 1539, where it depends on
            // whether the template is a KFI configuration.
            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1539, 0, _configurationType == TemplateConfigurationTypes.KFI_Type, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 2176, 0, false, false);

            NotateXpress_Control.MenuSetItemVisible(
                MenuType.Toolbar, AnnotationTool.NoTool, 1007, 0, false, false);
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Setups the main image x view.
    /// </summary>
    private void SetupMainImageXView() {
        try {
            // Scrolling moves 50 units per step for both small and large changes, on both axes.
            Main_ImageXView.VerticalScroll.LargeChange = 50;
            Main_ImageXView.VerticalScroll.SmallChange = 50;
            Main_ImageXView.HorizontalScroll.LargeChange = 50;
            Main_ImageXView.HorizontalScroll.SmallChange = 50;
            Main_ImageXView.Antialias = true;
            Main_ImageXView.ScrollBars = ScrollBars.Both;
            // The image starts at best fit, and 0.2 is the initial zoom factor.
            Main_ImageXView.AutoResize = AutoResizeType.BestFit;
            Main_ImageXView.ZoomFactor = 0.2;
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Straightens the image in the viewer and marks the template as modified only when a rotation
    /// was actually applied.
    /// </summary>
    private void DeskewImage() {
        try {
            var deskewOptions = ImageDeskewOptions.CreateDefault();
            // Skew angles below 0.1 degrees are left uncorrected. MaintainOriginalSize is off, so
            // the canvas size may change when the image is rotated.
            deskewOptions.MinimumCorrectableAngle = 0.1;
            deskewOptions.MaintainOriginalSize = false;

            // The acquirer wraps the image already loaded in the viewer, so the enhancement runs
            // on that image rather than on a file.
            var acquirer = new ExistingImageAcquirer(ImagXpress_Control, Main_ImageXView.Image, _logger);

            // A single deskew enhancement with a condition that always holds, so the broker always
            // attempts it.
            var enhancements = new[] { new ImageEnhancement {
                Enhancement = new DeskewEnhancement(deskewOptions, _logger),
                Condition = AlwaysEnhanceCondition.Instance
            } };

            var results = EnhancementToolkitBroker.EnhanceImage(acquirer, _logger, enhancements);
            // True when there is no result or the first outcome is not Success. Because of this,
            // First() below runs only when at least one result exists.
            bool hasNoRotation = results.FirstOrDefault()?.Outcome is not EnhancementOutcome.Success;

            // A successful result that does not report a rotation angle is treated the same as no
            // deskew, and the modified flag stays unchanged.
            if (hasNoRotation || results.First() is not IRotationQuery rotationResult) {
                _logger.LogDebug("Deskew not required");
                return;
            }

            _logger.LogDebug($"Deskewed image by {rotationResult.RotationAngle} degrees");
            _templateImageModified = true;
        }
        catch (ImagXpressException ex) {
            // The deskew error code gets a user warning. Any other ImagXpress error is only
            // logged.
            if ((int)ex.Result == DeskewImageErrorCode) {
                LoggingNotification.LogWarningAndShowUser("Unable to Deskew image due to memory limitations or missing image.", "Deskew Failed");
                _logger.LogWarning("Error in DeskewImage: " + ex.Message);
            }
            else {
                _logger.LogError(ex, $"Error in DeskewImage: {ex}");
            }
        }
        catch (Exception ex) {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Asks how to change the pages and dispatches the choice. Each button's integer value is what
    /// the dialog returns.
    /// </summary>
    private void AddRemovePages() {
        using var select_dialog = new CustomMessageBox_Dialog(_appContext, _logger);

        // Values 0 to 2 map to insert, append and delete below. Cancel (3), and any other value,
        // falls through to the default case and changes nothing.
        var buttons = new System.Collections.Generic.List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> {
            new("&Insert", 0, "Insert a page at the current position", true),
            new("&Append", 1, "Append a page to the end of the document", true),
            new("&Delete", 2, "Delete the current page", true),
            new("&Cancel", 3, "Cancel without making changes", true)
        };

        int result = select_dialog.ShowCustomMessageBoxDialog(this,
            "How would you like to modify the pages in this document?",
            buttons,
            CustomMessageBox_Dialog.CustomMessageBoxIcons.Question,
            0,
            3,
            "Modify Document Pages");

        switch (result) {
        case 0:
            AddPages(false);
            break;

        case 1:
            AddPages(true);
            break;

        case 2:
            DeleteCurrentPage();
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Opens a file dialog and adds the chosen pages to template.
    /// </summary>
    ///
    /// <param name="append_pages">If true the pages will be appended to the document.</param>
    private void AddPages(bool append_pages) {
        // The wait cursor is reset at the end of the successful add path.
        Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        using (var select_file_dialog = new OpenFileDialog()) {
            select_file_dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            select_file_dialog.Title = @"Select document";
            // Only PDF and TIFF files can be picked, with the combined filter selected first.
            select_file_dialog.Filter = "Documents (*.pdf; *.tif; *.tiff)|*.pdf;*.tif;*.tiff|PDF (*.pdf)|*.pdf|TIF (*.tif; *.tiff)|*.tif;*.tiff";
            select_file_dialog.FilterIndex = 1;
            select_file_dialog.Multiselect = false;

            if (select_file_dialog.ShowDialog() == DialogResult.OK) {
                string file_path;

                if (select_file_dialog.FileName.FileHasExtension(".pdf")) {
                    // PDF have to be converted to tif before being added as InsertPages does not
                    // support PDF files.

                    int pdf_page_count = PdfPageCount(select_file_dialog.FileName);
                    // The converted TIFF ends up here, outside the build folder, so it survives
                    // the cleanup in the finally block.
                    string pdf_converted_file_path = PathUtil.GenerateTempFilePathInTempFolder(".tif");

                    var saveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                    var renderPdfOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                    var renderImageOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                    var documentRenderOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();

                    var rendererFactory = new ImageDocumentRendererFactory(
                        imagePdfRenderOptions: renderPdfOptions,
                        imageImageRenderOptions: renderImageOptions,
                        imageSaveOptions: saveOptions,
                        logger: _logger);

                    // Rendering uses a fixed subfolder of the application temp folder. If the
                    // folder cannot be created, an exception is thrown and is not caught in this
                    // method.
                    string tempBuildFolder = PathUtil.Combine(ApplicationInstance.TempFolder, "TemplateRender");

                    if (DirectoryUtil.Create(tempBuildFolder, _logger) != FileSystemResult.Success) {
                        throw new DirectoryNotFoundException("Unable to create directory '" + tempBuildFolder + "'");
                    }

                    try {
                        documentRenderOptions.TempBuildFolder = tempBuildFolder;
                        string tempFilePath = PathUtil.GenerateTempFilePath(tempBuildFolder, "tif");
                        // One file reference is built for each PDF page, numbered from 1, all
                        // pointing at the same PDF. For example, a 3-page PDF yields pages 1, 2
                        // and 3.
                        var pdfFiles = Enumerable.Range(1, pdf_page_count).Select(page_number => new FilePageReference {
                            PageNumber = page_number,
                            Path = select_file_dialog.FileName
                        }).ToArray();

                        var result = DocumentRenderer.Render(
                            fileReferences: pdfFiles,
                            destinationPath: tempFilePath,
                            rendererFactory:rendererFactory,
                            renderOptions: documentRenderOptions,
                            cancellationToken: CancellationToken.None,
                            logger: _logger);

                        // A failed render returns without adding pages. The finally block still
                        // deletes the build folder.
                        if (!result.Success) {
                            return;
                        }

                        File.Move(tempFilePath, pdf_converted_file_path);
                        file_path = pdf_converted_file_path;
                    }
                    finally {
                        // The build folder is deleted whether rendering succeeded, failed or
                        // threw.
                        new DebugLoggedSafeDirectoryDeleter(_logger).Delete(tempBuildFolder);
                    }
                }
                else {
                    file_path = select_file_dialog.FileName;
                }

                // The page count of the chosen or converted file decides how many pages and KFI
                // page configurations are added.
                int numPages = ImageX.NumPages(ImagXpress_Control, file_path);

                if (append_pages) {
                    _logger.LogInformation($"Appending {numPages} pages to template image");
                    // Pages go straight into the file the viewer has open, at position PageCount +
                    // 1, which is after the last page.
                    ImageX.InsertPages(ImagXpress_Control, file_path, 1, numPages, Main_ImageXView.Image.Filename, Main_ImageXView.Image.PageCount + 1);

                    // Each inserted image page gets a blank page configuration, so TemplatePages
                    // stays the same length as the image.
                    var pages = Enumerable.Range(1, numPages).Select(
                        _ => new KfiTemplatePageConfiguration());

                    _kfi.TemplatePages.AddRange(pages);
                }
                else {
                    _logger.LogInformation($"Inserting {numPages} pages into template image before page {_pageNumber}");

                    // Inserting at _pageNumber puts the new pages before the current page, which
                    // is then pushed back.
                    ImageX.InsertPages(ImagXpress_Control, file_path, 1, numPages, Main_ImageXView.Image.Filename, _pageNumber);

                    var pages = Enumerable.Range(1, numPages).Select(
                        _ => new KfiTemplatePageConfiguration());

                    // TemplatePages is zero-based while pages are numbered from 1, hence
                    // _pageNumber - 1.
                    _kfi.TemplatePages.InsertRange(_pageNumber - 1, pages);
                    // Zones are moved starting from the highest original page and working down, so
                    // no page receives elements before its own have moved on. Example: 5 pages
                    // with 2 inserted at page 3 moves page 5 to 7, then 4 to 6, then 3 to 5.
                    for (int page_number = _kfi.TemplatePages.Count - numPages; page_number >= _pageNumber; page_number--) {
                        ShiftAllElementsToPage(page_number, page_number + numPages, false);
                    }
                }

                _templateImageModified = true;
                _promptToSaveTemplate = false;
                // The template mode is captured before the page jump and control refresh, then
                // restored afterwards.
                var templateMode = _currentTemplateMode;
                JumpToPage(_pageNumber);
                UpdateControls();
                ChangeTemplateMode(templateMode);
                UseWaitCursor = false;
                Cursor = Cursors.Default;
            }
        }
    }

    /// <summary>
    /// Gets the PDF page count.
    /// </summary>
    /// <param name="file_path">The Pdf file path.</param>
    private int PdfPageCount(string file_path) {
        // Loads the PDF only to read its page count. The using declaration disposes the document
        // when the method returns.
        using var pdfDoc = PdfFactory.LoadAsposeDocument(file_path, _logger);

        return pdfDoc.Pages.Count;
    }

    /// <summary>
    /// Shifts all elements to page.
    /// </summary>
    ///
    /// <param name="from_page">From page.</param>
    /// <param name="to_page">To page.</param>
    /// <param name="knock_on">If set to true, knock on.</param>
    private void ShiftAllElementsToPage(int from_page, int to_page, bool knock_on) {
        // Groups are moved before fields, and knock_on is passed unchanged to both calls.
        ShiftGroupsToPage(from_page, to_page, knock_on);
        ShiftFieldsToPage(from_page, to_page, knock_on);
    }
}
