/*
 * Drives a template-zone editing form: it loads one page of a template image into a viewer, lays a
 * single annotation layer over it whose elements are the zones, and turns newly drawn or changed
 * elements into data, group, omit or registration zones according to the current template mode.
 * Image edits run on the viewer's image and are written back by SaveTemplatePageImageChanges.
 * Rotation instead builds a working copy whose path is kept in _tempImageFilePath, and a non-empty
 * value there changes how saving, reloading and rotation resetting behave. _pageNumber names the
 * page being edited throughout, and _templateImageModified is raised whenever rotation or deskew
 * changes the image.
 */
using System;

using System.Collections.Generic;


using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Imaging;
using PriraTor.Core.IO;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using Microsoft.Extensions.Logging;
using Element = Drarivan.NotateXpressSdk.Element;
using Layer = Drarivan.NotateXpressSdk.Layer;
using LoadOptions = Drarivan.ImagXpressSdk.LoadOptions;
using MenuType = Drarivan.NotateXpressSdk.MenuType;
using SaveOptions = Drarivan.ImagXpressSdk.SaveOptions;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        #region Methods

        /// <summary>
        /// Records the current view so it can be restored later. For KFI_Type it writes the
        /// template name, the zone type text, the zoom and the scroll position into the application
        /// config. For KFI_Field_Type it writes only zoom and scroll, onto the field being edited.
        /// Any other configuration type writes nothing. Exceptions are logged and swallowed, so a
        /// failure leaves whatever values were there before.
        /// </summary>
        private void SaveCurrentUserSettings()
        {
            try
            {
                switch (_configurationType)
                {
                    case TemplateConfigurationTypes.KFI_Type:
                    _logger.LogInformation("Saving Current User Settings");
                    _appContext.AppConfig.TemplatePreviousName = _kfi.Name;
                    _appContext.AppConfig.TemplatePreviousZoneType = ObjectType_ComboBox.Text;
                    _appContext.AppConfig.TemplatePreviousZoom = Main_ImageXView.ZoomFactor;
                    _appContext.AppConfig.TemplatePreviousLocationX = Main_ImageXView.ScrollPosition.X;
                    _appContext.AppConfig.TemplatePreviousLocationY = Main_ImageXView.ScrollPosition.Y;
                    break;
                    case TemplateConfigurationTypes.KFI_Field_Type:
                    _logger.LogInformation("Saving Current User Settings");
                    _kfiField.ViewerPreviousZoom = Main_ImageXView.ZoomFactor;
                    _kfiField.ViewerPositionX = Main_ImageXView.ScrollPosition.X;
                    _kfiField.ViewerPositionY = Main_ImageXView.ScrollPosition.Y;
                    break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Finds every field on the given page that lies within the group rectangle and stores them
        /// as the group's members. The member list is replaced, not appended to. Example: if the
        /// fields at list positions 0 and 2 qualify, Members becomes [1, 3]. If no field qualifies,
        /// the group is left untouched and false is returned, so the caller can reject an empty
        /// group.
        /// </summary>
        private bool SaveGroupMembers(int current_page_number, int current_group_index, Rectangle group_boundaries)
        {
            List<int> zone_list = new List<int>();
            for (int i = 0; i < _kfi.Fields.Count; i++)
            {
                KfiFieldConfiguration field = _kfi.Fields[i];
                if (field.ZonePageNumber == current_page_number && FieldIsWithinGroupZoneArea(field, group_boundaries))
                {
                    // Members are stored one-based, so each entry is the field's list position
                    // plus one.
                    zone_list.Add(i + 1);
                }
            }
            if (zone_list.Any())
            {
                KfiOmrGroupConfiguration group = _kfi.OmrGroups[current_group_index];
                group.Rectangle = group_boundaries;
                group.GroupZonePageNumber = _pageNumber;
                group.Members = zone_list;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the viewer's current page back to _imageFilePath along one of three paths. A
        /// single-page image is saved in place. A multi-page image with no rotation working copy
        /// has its edited page spliced into the file. If a working copy exists, that copy already
        /// holds every page, so it replaces the original outright. Only the first two paths call
        /// SerialiseAndSaveAppSettings. Every path except the missing-path warning ends by
        /// reloading the image from _imageFilePath.
        /// </summary>
        private void SaveTemplatePageImageChanges()
        {
            // One temp path serves both the saved page and, after it is deleted, the output of
            // CompactFile.
            string temp_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(".tif", _logger);
            try
            {
                _logger.LogInformation("Saving Template Image changes");
                if (!string.IsNullOrEmpty(_imageFilePath))
                {
                    // If there is a multi-page document being manipulated, extract the required page, delete it from the document
                    // and then reinsert it into the document at the original page position
                    if (Main_ImageXView.Image.PageCount == 1)
                    {
                        Main_ImageXView.Image.Save(_imageFilePath);
                        _logger.LogInformation("Saving Page Zones");
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    }
                    else if (string.IsNullOrEmpty(_tempImageFilePath))
                    {
                        // Save the changes as a temp copy for multi-page documents
                        File.Delete(temp_file_path);
                        // Only the page currently shown in the viewer is written, so the temp file
                        // holds a single page.
                        Main_ImageXView.Image.Save(temp_file_path);
                        // Remove modified page from stream
                        CloseViewedImage(Main_ImageXView);
                        ImageX.InsertPage(ImagXpress_Control, temp_file_path, _imageFilePath, _pageNumber);
                        // Inserting at _pageNumber pushes the old page down by one. Example: when
                        // page 3 is edited, the new copy becomes page 3, the old page becomes page
                        // 4, and that page 4 is deleted here.
                        ImageX.DeletePage(ImagXpress_Control, _imageFilePath, (_pageNumber + 1));
                        // The temp page is removed so the same path is free as the destination for
                        // CompactFile.
                        File.Delete(temp_file_path);
                        // Compact the saved image - prevents blank page appearing as page 1
                        ImageX.CompactFile(ImagXpress_Control, _imageFilePath, temp_file_path);
                        // Overwrite is true, so the compacted output replaces the original
                        // document.
                        File.Move(temp_file_path, _imageFilePath, true);

                        _logger.LogInformation("Saving Page Zones");
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    }
                    else
                    {
                        // Using _tempImageFilePath
                        CloseViewedImage(Main_ImageXView);
                        // The working copy was built page by page by RotateExternally, so moving
                        // it over the original carries every page, including the rotated one.
                        File.Move(_tempImageFilePath, _imageFilePath, true);
                    }
                    // The viewer is reloaded from the saved file, and the resolution units are set
                    // to inches, as they are after every load in this class.
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath);
                    Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                }
                else
                {
                    _logger.LogWarning("No Image File Path Found");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}",ex);
            }
        }

        /// <summary>
        /// Applies the licence unlock to the imaging control. A failure is only logged, so the form
        /// carries on either way.
        /// </summary>
        private void UnlockControls()
        {
            try
            {
                ExternalLicensingProxy.Instance.Unlock(ImagXpress_Control);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shows text on the dimensions label in the given colour. Each call builds a new Font from
        /// the label's current font with either bold or regular style. The label is made visible
        /// even if it was hidden before.
        /// </summary>
        private void UpdateDimensionsLabel(string label_text, Color label_colour, bool use_bold = true)
        {
            try
            {
                ResumeDrawing(Dimensions_Label);
                Dimensions_Label.Text = label_text;
                Dimensions_Label.ForeColor = label_colour;
                Dimensions_Label.Visible = true;
                if (use_bold)
                {
                    Dimensions_Label.Font = new Font(Dimensions_Label.Font, FontStyle.Bold);
                }
                else
                {
                    Dimensions_Label.Font = new Font(Dimensions_Label.Font, FontStyle.Regular);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Handles the element the user has just drawn or changed, taking the last element in the
        /// current layer as that element. A zone below the size limit is removed and given no
        /// configuration. A valid zone with no UserString is treated as new and sent to the
        /// configurator for the current template mode, but only for KFI_Type; for other
        /// configuration types nothing is configured. A zone that already has a UserString is
        /// passed to MoveOrResizeZone.
        /// </summary>
        private void AddZone()
        {
            bool zone_is_valid = true;
            try
            {
                // Validation:
                // 1. See if too small - remove
                // 2. If not too small, get index of new zone, then select corresponding select object type from combobox, select the object type in properties
                
                if (CurrentLayer.Elements.Count > 0)
                {
                    // Elements are appended as they are drawn, so the newest one sits at Count -
                    // 1.
                    int new_element_index = CurrentLayer.Elements.Count - 1;
                    Element new_element = CurrentLayer.Elements[new_element_index];
                    // The size is shown before validation, so the user sees the width and height
                    // even of a zone that is about to be rejected.
                    UpdateDimensionsLabel($"W={new_element.BoundingRectangle.Width}px, H={new_element.BoundingRectangle.Height}px", Color.DarkOrange);
                    // Check the size of the zone, if not within predefined limits then remove it before continuing to assign properties
                    if (!IsValidZoneSize(new_element.BoundingRectangle))
                    {
                        LoggingNotification.LogWarningAndShowUser("Specified zone is too small and will be removed. Please draw a larger zone.", "Invalid Zone Size");
                        // The zone is removed before any configuration runs, so a rejected zone
                        // never reaches the mode-specific configurators.
                        CurrentLayer.Elements.Remove(new_element);
                        zone_is_valid = false;
                    }

                    if (zone_is_valid && string.IsNullOrEmpty(new_element.UserString))
                    {
                        if (_configurationType == TemplateConfigurationTypes.KFI_Type)
                        {
                            switch (_currentTemplateMode)
                            {
                                case TemplateMode_Enum.Data_Mode:
                                _logger.LogInformation($"Data Mode: {ObjectType_ComboBox.SelectedIndex}");
                                ConfigureNewDataZone(new_element_index);
                                break;

                                case TemplateMode_Enum.Group_Mode:
                                _logger.LogInformation($"Group Mode: {ObjectType_ComboBox.SelectedIndex}");
                                ConfigureNewGroupZone(new_element_index);
                                break;

                                case TemplateMode_Enum.Omit_Mode:
                                _logger.LogInformation($"Omit Mode: {ObjectType_ComboBox.SelectedIndex}");
                                ConfigureNewOmitZone(new_element_index);
                                break;

                                case TemplateMode_Enum.Rego_Mode:
                                _logger.LogInformation($"Rego Mode: {ObjectType_ComboBox.SelectedIndex}");
                                ConfigureNewRegoPoint(new_element_index);
                                break;
                            }
                        }
                    }
                    else
                    {
                        MoveOrResizeZone(new_element);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Acts on a finished rubberband drag according to the tool mode. The label is cleared
        /// first, so stale dimensions never stay on screen. Zoom mode shows a wait cursor while
        /// zooming to the dragged area. Ruler mode shows the dragged width and height in pixels.
        /// Any other mode only logs the tool mode name.
        /// </summary>
        private void ApplyRubberbandAction(ToolMode_Enum tool_mode)
        {
            try
            {
                Dimensions_Label.Text = string.Empty;
                switch (tool_mode)
                {
                    case ToolMode_Enum.Zoom_Mode:
                    Cursor = Cursors.WaitCursor;
                    ZoomToRubberbandArea();
                    Cursor = Cursors.Default;
                    break;
                    case ToolMode_Enum.Ruler_Mode:
                    Dimensions_Label.ForeColor = Color.DarkOrange;
                    Dimensions_Label.Text = $"W={Main_ImageXView.Rubberband.Dimensions.Width}px, H={Main_ImageXView.Rubberband.Dimensions.Height}px";
                    break;
                    default:
                    _logger.LogInformation(Enum.GetName(typeof(ToolMode_Enum), _currentToolMode) ?? string.Empty);
                    break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void SelectRubberbandedZones()
        {
            try
            {
                // Selection uses the rubberband rectangle as it is, in the same pixel terms that
                // ruler mode reports.
                SelectZonesInArea(Main_ImageXView.Rubberband.Dimensions);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Reassigns Selected on every element, so anything outside the area is deselected rather
        /// than left as it was. An element is selected only when its bounding rectangle lies wholly
        /// inside the area and its type matches the current template mode. Example: with an area of
        /// (0,0,100,100), a zone at (10,10,50,50) can be selected, but a zone at (90,90,20,20)
        /// crosses the edge and cannot.
        /// </summary>
        private void SelectZonesInArea(Rectangle selection_area)
        {
            try
            {
                for (int index = 0; index < CurrentLayer.Elements.Count; index++)
                {
                    CurrentLayer.Elements[index].Selected =
                        selection_area.Contains(CurrentLayer.Elements[index].BoundingRectangle) &&
                        ElementIsTargetZoneType(CurrentLayer.Elements[index], _currentTemplateMode);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        // Remove any depenedencies from the zone computations when rotating
        private void ResetDocumentRotation(bool zones_only)
        {
            // Applies the inverse of _documentRotation: 90 is undone by 270, 270 by 90, and 180 by
            // 180 again. With no rotation, reset_rotation stays Rotate_None. In zones-only mode
            // the zone rotators are still called, just with Rotate_None.
            Rotations reset_rotation = Rotations.Rotate_None;
            _logger.LogInformation("Resetting document rotation");
            if (zones_only)
            {
                switch (_documentRotation)
                {
                    case Rotations.Rotate_90:
                    reset_rotation = Rotations.Rotate_270;
                    break;
                    case Rotations.Rotate_180:
                    reset_rotation = Rotations.Rotate_180;
                    break;
                    case Rotations.Rotate_270:
                    reset_rotation = Rotations.Rotate_90;
                    break;
                }
                RotateDataZones(reset_rotation);
                RotateGroupZones(reset_rotation);
                RotateOmitZones(reset_rotation);
                RotateRegoZones(reset_rotation);
            }
            else
            {
                // The image itself is turned back only when no working copy exists. When a
                // rotation working copy is in use, this branch does nothing.
                if (string.IsNullOrEmpty(_tempImageFilePath))
                {
                    switch (_documentRotation)
                    {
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
        /// Rebuilds the annotation layer from scratch. It loads the image first if the viewer has
        /// none, clears every element and layer, then adds one new layer attached to the viewer
        /// window. Afterwards it clears _reorderArray, refreshes the controls and restores the zoom
        /// and scroll position captured at the start.
        /// </summary>
        private void InitialiseZones()
        {
            try
            {
                // Scroll position and zoom are captured first because reloading the image and
                // rebuilding layers can reset the view.
                Point _current_position = Main_ImageXView.ScrollPosition;
                double _current_zoom = Main_ImageXView.ZoomFactor;

                Zone_Label.Text = string.Empty;

                // The image is loaded unrotated before any layer is made, because a layer is only
                // added when the viewer has an image.
                if (Main_ImageXView.Image == null)
                {
                    LoadImageToViewer(Rotations.Rotate_None);
                }

                foreach (Layer layer in NotateXpress_Control.Layers)
                {
                    // Elements are cleared from each layer before the collection itself is
                    // emptied.
                    layer.Elements.Clear();
                }
                if (NotateXpress_Control.Layers.Count > 0)
                {
                    NotateXpress_Control.Layers.Clear();
                }

                // The Layers collection owns the layer once it is added, so it is not disposed here.
                {
                    Layer layer = new Layer();
                    try
                    {
                        if (NotateXpress_Control.Layers.Count == 0 && Main_ImageXView.Image != null)
                        {
                            // The annotation control is pointed at the viewer's window handle, so
                            // the zones draw over the displayed page.
                            NotateXpress_Control.ClientWindow = Main_ImageXView.Handle;
                            NotateXpress_Control.Layers.Add(layer);
                            NotateXpress_Control.Layers[0].Select();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }
                    NotateXpress_Control.Layers[NotateXpress_Control.Layers.IndexOf(layer)].Select();
                }
                _reorderArray.Clear();
                UpdateControls();
                // The view is restored after UpdateControls, so any reset of the zoom or scroll
                // position made there is undone.
                Main_ImageXView.ScrollPosition = _current_position;
                Main_ImageXView.ZoomFactor = _current_zoom;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Loads _imageFilePath into the viewer with the viewer hidden, showing it again in the
        /// finally block. With no rotation, the original file is loaded directly and
        /// _tempImageFilePath is cleared, so no working copy remains in use. Any other rotation is
        /// handed to RotateExternally. Afterwards the viewer shows _pageNumber and the page box
        /// displays that number.
        /// </summary>
        private void LoadImageToViewer(Rotations rotation)
        {
            LoadOptions load_options = new LoadOptions();

            try
            {
                _logger.LogInformation("Loading Image: " + _imageFilePath);
                Main_ImageXView.Visible = false;
                try
                {
                    _logger.LogInformation("Loading Image to viewer");
                    switch (rotation)
                    {
                        case Rotations.Rotate_None:
                        _logger.LogInformation("Setting rotation = None");
                        load_options.Rotation = RotateAngle.NoRotation;
                        Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _imageFilePath, load_options);
                        Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                        _tempImageFilePath = string.Empty;
                        break;

                        case Rotations.Rotate_90:
                        _logger.LogInformation("Setting rotation = 90");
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
                catch (ImageXException exc)
                {
                    // An out-of-memory result gets advice about image size; any other load error
                    // shows the library's message.
                    if (exc.Result == Drarivan.ImagXpressSdk.ErrorCodes.NoMemory)
                    {
                        LoggingNotification.LogWarningAndShowUser("Unable to load the requested image, failed to allocate enough memory to display the image." +
                        " Define Zones requires that colour images must be no larger than A0 at 300 dpi. If possible try reducing the template image paper size, resolution or " +
                        "number of colours to solve this problem.", "Memory Error");
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("An error occurred while loading the image:\n" + exc.Message, "Load Error");
                    }
                }
                // The inner catch does not rethrow, so this page selection still runs after a
                // reported load error.
                Main_ImageXView.Image.Page = _pageNumber;
                PageNumber_TextBox.Text = _pageNumber.ToString();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // The viewer is always made visible again, even if loading failed.
                Main_ImageXView.Visible = true;
            }
        }

        /// <summary>
        /// Rotates only the current page, using a working copy so the original file is not touched.
        /// On the first rotation the original is copied to _tempImageFilePath. Every page is then
        /// written in order into temp_main_path as a multi-page TIFF, with the current page taken
        /// from a rotated reload of the working copy. The combined file then replaces the working
        /// copy, which is reloaded at _pageNumber.
        /// </summary>
        private void RotateExternally(Rotations rotation)
        {
            string temp_main_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
            string temp_alt_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
            SaveOptions save_options = new SaveOptions();
            LoadOptions load_options = new LoadOptions();
            try
            {
                if (string.IsNullOrEmpty(_tempImageFilePath))
                {
                    // Later rotations reuse the existing working copy, so their turns add up on
                    // top of earlier ones.
                    _tempImageFilePath = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
                    File.Copy(_imageFilePath, _tempImageFilePath, true);
                }
                if (File.Exists(temp_main_path)) { File.Delete(temp_main_path); }
                if (File.Exists(temp_alt_path)) { File.Delete(temp_alt_path); }

              
                save_options.Tiff.MultiPage = true;
                // Pages are numbered from one. With MultiPage set, each save adds a page to
                // temp_main_path in loop order.
                for (int i = 1; i <= Main_ImageXView.Image.PageCount; i++)
                {
                    Main_ImageXView.Image.Page = i;
                    if (i == _pageNumber)
                    {
                        Main_ImageXView.Image.Save(temp_alt_path, save_options);
                        CloseViewedImage(Main_ImageXView);
                        switch (rotation)
                        {
                            case Rotations.Rotate_None:
                            _logger.LogInformation("Setting rotation = None");
                            load_options.Rotation = RotateAngle.NoRotation;
                            _tempImageFilePath = string.Empty;
                            break;
                            case Rotations.Rotate_90:
                            // Rotations are applied at load time. Rotate_90 becomes
                            // counter-clockwise 270, which is a quarter turn clockwise, and
                            // Rotate_270 becomes counter-clockwise 90.
                            load_options.Rotation = RotateAngle.CounterClockwise270;
                            _templateImageModified = true;
                            break;
                            case Rotations.Rotate_180:
                            load_options.Rotation = RotateAngle.Clockwise180;
                            _templateImageModified = true;
                            break;
                            case Rotations.Rotate_270:
                            load_options.Rotation = RotateAngle.CounterClockwise90;
                            _templateImageModified = true;
                            break;
                        }
                        // The working copy is reloaded with the rotation applied, and page i of
                        // that rotated load is what gets added to the combined file.
                        Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath, load_options);
                        Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                        Main_ImageXView.Image.Page = i;
                        Main_ImageXView.Image.Save(temp_main_path, save_options);
                        CloseViewedImage(Main_ImageXView);
                        // The working copy is then reloaded without rotation, so the remaining
                        // pages are read unrotated.
                        Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath);
                        Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                    }
                    else
                    {
                        Main_ImageXView.Image.Save(temp_main_path, save_options);
                    }
                }

                // The working copy is overwritten only if the combined file was produced.
                // Otherwise the user is told, and the unchanged working copy is reloaded below.
                if (File.Exists(temp_main_path))
                {
                    File.Copy(temp_main_path, _tempImageFilePath, true);
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Error Rotating image - unable to read temp file at " + temp_main_path + ". \nRestoring original image.", string.Empty);
                }
                CloseViewedImage(Main_ImageXView);
                Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _tempImageFilePath);
                Main_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                JumpToPage(_pageNumber);

                // The temp files are deleted only after the viewer has been reloaded from the
                // working copy.
                File.Delete(temp_main_path);
                File.Delete(temp_alt_path);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Configures the annotation control for zone editing: the toolbar is off, the control is
        /// in edit mode, and a fixed set of tool context-menu items, identified by their numeric
        /// ids, are hidden. Item 1539 is the only one whose visibility depends on the form, shown
        /// just for KFI_Type.
        /// </summary>
        private void SetupNotateXpressControl()
        {
            try
            {
                NotateXpress_Control.ToolbarDefaults.ToolbarActivated = false;
                NotateXpress_Control.InteractMode = AnnotationMode.Edit;
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 5, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 4, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 16, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 38, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 39, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 19, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1000, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1001, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1536, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1537, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1538, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1539, 0, _configurationType == TemplateConfigurationTypes.KFI_Type, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 2176, 0, false, false);
                NotateXpress_Control.MenuSetItemVisible(MenuType.Tool, AnnotationTool.None, 1007, 0, false, false);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Sets 50-unit scroll steps in both directions, antialiasing, both scroll bars, best-fit
        /// auto resize and a starting zoom factor of 0.2.
        /// </summary>
        private void SetupMainImageXView()
        {
            try
            {
                Main_ImageXView.VerticalScroll.LargeChange = 50;
                Main_ImageXView.VerticalScroll.SmallChange = 50;
                Main_ImageXView.HorizontalScroll.LargeChange = 50;
                Main_ImageXView.HorizontalScroll.SmallChange = 50;
                Main_ImageXView.Antialias = true;
                Main_ImageXView.ScrollBars = ScrollBars.Both;
                Main_ImageXView.AutoResize = AutoResizeType.BestFit;
                Main_ImageXView.ZoomFactor = 0.2;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Runs a single deskew enhancement on the viewer's image with an always-apply condition, a
        /// minimum correctable angle of 0.1 and MaintainOriginalSize off. The image is marked as
        /// modified only when the first result reports an attempted enhancement and carries a
        /// rotation angle. A no-image error is shown to the user. Other imaging errors, and any
        /// other exception, are only logged.
        /// </summary>
        private void DeskewImage()
        {
            try
            {
                var deskew_options = ImageDeskewOptions.CreateDefault();
                deskew_options.MinimumCorrectableAngle = 0.1;
                deskew_options.MaintainOriginalSize = false;

                var results = EnhancementToolkitBroker.EnhanceImage(new ExistingImageAcquirer(ImagXpress_Control, Main_ImageXView.Image, _logger), _logger, new[]
                {
                    new ImageEnhancement()
                    {
                        Enhancement = new DeskewEnhancement(deskew_options, _logger),
                        Condition = AlwaysEnhanceCondition.Instance
                    }
                });

                if (results.FirstOrDefault()?.Outcome == EnhancementOutcome.EnhancementAttempted && results.First() is IRotationQuery rotation_results)
                {
                    _logger.LogDebug($"Deskewed image by {rotation_results.RotationAngle} degrees");
                    _templateImageModified = true;
                }
                else
                {
                    _logger.LogDebug($"Deskew not required");
                }
            }
            catch (ImagXpressException exc)
            {
                if (exc.Result == Drarivan.ImagXpressSdk.ErrorCodes.NoImage)
                {
                    LoggingNotification.LogWarningAndShowUser("Unable to Deskew image due to memory limitations or missing image.", "Deskew Failed");
                    _logger.LogWarning("Error in DeskewImage: " + exc.Message);
                }
                else
                {
                    _logger.LogError(exc, $"Error in DeskewImage: {exc}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Asks the user how to change the document's pages. The buttons return 0 to 3: insert
        /// calls AddPages(false), append calls AddPages(true), and delete removes the current page.
        /// Cancel, or any other returned value, changes nothing. The dialog is disposed when the
        /// using block ends.
        /// </summary>
        private void AddRemovePages()
        {
            using (CustomMessageBox_Dialog custom_message_dialog = new CustomMessageBox_Dialog(_appContext, _logger))
            {
                List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Insert", 0, "Insert a page at the current position"));
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Append", 1, "Append a page to the end of the document"));
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Delete", 2, "Delete the current page"));
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Cancel", 3, "Cancel without making changes"));
                var answer = custom_message_dialog.ShowCustomMessageBoxDialog(this, "How would you like to modify the pages in this document?",
                    buttons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, 3, "Modify Document Pages");
                switch (answer)
                {
                    case 0:
                    AddPages(false);
                    break;
                    case 1:
                    AddPages(true);
                    break;
                    case 2:
                    DeleteCurrentPage();
                    break;
                    case 3:
                    default:
                    break;
                }
            }
        }
        #endregion
    }
}
