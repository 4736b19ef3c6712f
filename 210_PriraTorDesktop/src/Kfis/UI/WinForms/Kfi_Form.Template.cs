/*
 * Keeps the template pages, zones, registration points, omit zones and OMR groups of the working
 * configuration _kfiCopy in step with the template image shown on the Template tab. An imported
 * image can be checked page by page against the stored dpi and rewritten in place, and zones lying
 * outside a page image can be dropped one by one after a prompt. Resizing scales every coordinate
 * and pixel setting on the chosen pages by the new-to-old dpi ratio, then resamples those page
 * images inside the template file. Choosing a page in the selector loads that page's image into
 * the view and fills the alignment and resolution controls from the model. CurrentPageIndex is
 * 0-based, while page numbers stored on fields and groups are 1-based. Zone definition works on a
 * deep clone passed to a modal dialog and replaces _kfiCopy only when that dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form : FenveTia
    {
        /// <summary>
        /// Checks every omit zone, registration point, OMR group zone and field zone on one page
        /// against the image rectangle, and asks about each one that does not lie fully inside it.
        /// page_index is 0-based, while group and field page numbers are 1-based, hence the
        /// page_index + 1 comparisons. The return value becomes true only when a field is deleted;
        /// removed omit zones, registration points and groups leave it false.
        /// </summary>
        private bool RemoveInvalidZones(Rectangle image_boundaries, int page_index)
        {
            try
            {
                int count;
                var results = false;
                // Check Omit Zones
                count = _kfiCopy.TemplatePages[page_index].OmitZones.Count - 1;
                // Walks from the last index down, so RemoveAt(i) only shifts items that have
                // already been checked.
                for (var i = count; i >= 0; i--)
                {
                    var omit = _kfiCopy.TemplatePages[page_index].OmitZones[i];
                    // Zones store edges, so width is right minus left and height is bottom minus
                    // top. For example, against a 2480 x 3508 image rectangle at the origin, a
                    // zone with left 2400 and right 2600 reaches x 2600 and fails Contains, which
                    // needs the whole rectangle inside.
                    var zone_boundaries = new Rectangle(omit.Left, omit.Top, omit.Right - omit.Left, omit.Bottom - omit.Top);
                    if (!image_boundaries.Contains(zone_boundaries))
                    {
                        // The number shown to the user is the 1-based position in the page's list.
                        if (MessageBox.Show(DeleteZonePromptText("Omit Zone", $"{i + 1}", zone_boundaries, image_boundaries), "Invalid Zone Location", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            _kfiCopy.TemplatePages[page_index].OmitZones.RemoveAt(i);
                        }
                    }
                }

                // Check Rego Points
                count = _kfiCopy.TemplatePages[page_index].RegistrationPoints.Count - 1;
                // Same backward scan as for omit zones, here over the page's registration points.
                for (var i = count; i >= 0; i--)
                {
                    var point = _kfiCopy.TemplatePages[page_index].RegistrationPoints[i];
                    var zone_boundaries = new Rectangle(point.Left, point.Top, point.Right - point.Left, point.Bottom - point.Top);
                    if (!image_boundaries.Contains(zone_boundaries))
                    {
                        if (MessageBox.Show(DeleteZonePromptText("Rego Point", $"{i + 1}", zone_boundaries, image_boundaries), "Invalid Zone Location", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            _kfiCopy.TemplatePages[page_index].RegistrationPoints.RemoveAt(i);
                        }
                    }
                }

                // Check OMR Groups
                count = _kfiCopy.OmrGroups.Count - 1;
                // OMR groups are held for the whole template rather than per page, so each one is
                // filtered by its 1-based page number.
                for (var i = count; i >= 0; i--)
                {
                    var group = _kfiCopy.OmrGroups[i];
                    if (group.GroupZonePageNumber == page_index + 1)
                    {
                        var zone_boundaries = new Rectangle(group.GroupZoneLeft, group.GroupZoneTop, group.GroupZoneRight - group.GroupZoneLeft, group.GroupZoneBottom - group.GroupZoneTop);
                        if (!image_boundaries.Contains(zone_boundaries))
                        {
                            // The group is named through GroupNameOrDefault using its index in the
                            // template-wide list, not a position on the page.
                            if (MessageBox.Show(DeleteZonePromptText("Group Zone", _kfiCopy.GroupNameOrDefault(i), zone_boundaries, image_boundaries), "Invalid Zone Location", MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                // This second question comes up only once the user has chosen to
                                // delete the group itself.
                                if (MessageBox.Show("Delete group members as well?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // A null member list counts as empty. Members are 1-based field
                                    // numbers, deleted from the highest down so the others keep their
                                    // indexes.
                                    foreach (var j in (group.Members ?? []).Select(member => member - 1).OrderByDescending(member_index => member_index).ToList())
                                    {
                                        _kfiCopy.DeleteField(j, _logger);
                                    }
                                }

                                // The group is deleted only after the member question, so a group
                                // is removed whether or not its members are. It is found again by
                                // reference, since deleting all its members may have removed it.
                                var group_index = _kfiCopy.OmrGroups.IndexOf(group);
                                if (group_index > -1)
                                {
                                    _kfiCopy.DeleteGroup(group_index, _logger);
                                }
                            }
                        }
                    }
                }

                // Check Zones
                count = _kfiCopy.Fields.Count - 1;
                // The field scan runs after the group scan, so fields already deleted as group
                // members are gone and Count reflects that.
                for (var i = count; i >= 0; i--)
                {
                    // Standard Data Zones
                    var field = _kfiCopy.Fields[i];
                    if (field.ZonePageNumber == page_index + 1)
                    {
                        var zone_boundaries = new Rectangle(field.ZoneLeft, field.ZoneTop, field.ZoneRight - field.ZoneLeft, field.ZoneBottom - field.ZoneTop);
                        if (!image_boundaries.Contains(zone_boundaries))
                        {
                            if (MessageBox.Show(DeleteZonePromptText("Field", field.Name, zone_boundaries, image_boundaries), "Invalid Zone Location", MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                _kfiCopy.DeleteField(i, _logger);
                                results = true;
                            }
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false, and deletions made before it stay
                // in _kfiCopy.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the multi-line prompt for one out-of-bounds zone, listing its four edges and the
        /// image size. The closing question asks whether to keep the zone, which is why callers
        /// delete it on No.
        /// </summary>
        private string DeleteZonePromptText(string zone_type, string zone_name, Rectangle zone_boundaries, Rectangle image_boundaries)
        {
            return $"{zone_type} '{zone_name}' is outside the image boundaries:\n\nZone:\n\tLeft: {zone_boundaries.Left}\n\tTop: {zone_boundaries.Top}\n\tRight: {zone_boundaries.Right}\n\tBottom: {zone_boundaries.Bottom}\n\nImage:\n\tWidth: {image_boundaries.Width}\n\tHeight: {image_boundaries.Height}\n\nDo you want to keep it?";
        }

        /// <summary>
        /// Removes every omit zone, registration point, OMR group and field that belongs to the
        /// 1-based page_number, without asking. Omit zones and registration points live on the page
        /// itself and are cleared outright. Groups and fields are template-wide, and only those
        /// whose page number matches are deleted. Returns true if anything was removed, and false
        /// for an empty page or on an exception, even if some items were already gone by then.
        /// </summary>
        private bool DeleteAllZonesOnPage(int page_number)
        {
            var results = false;
            try
            {
                // Omit Zones
                int count = _kfiCopy.TemplatePages[page_number - 1].OmitZones.Count;
                if (count > 0)
                {
                    // Removing from the end one at a time empties the list. The count check only
                    // decides whether the result flag is set.
                    for (var i = count - 1; i >= 0; i -= 1)
                    {
                        _kfiCopy.TemplatePages[page_number - 1].OmitZones.RemoveAt(i);
                    }

                    results = true;
                }

                // Rego Points
                count = _kfiCopy.TemplatePages[page_number - 1].RegistrationPoints.Count;
                if (count > 0)
                {
                    for (var i = count - 1; i >= 0; i -= 1)
                    {
                        _kfiCopy.TemplatePages[page_number - 1].RegistrationPoints.RemoveAt(i);
                    }

                    results = true;
                }

                // Groups
                count = _kfiCopy.OmrGroups.Count;
                if (count > 0)
                {
                    // Scans downward so that deleting group i leaves the indexes still to be
                    // visited unchanged. As in RemoveInvalidZones, groups are handled before
                    // fields.
                    for (var i = count - 1; i >= 0; i -= 1)
                    {
                        if (_kfiCopy.OmrGroups[i].GroupZonePageNumber == page_number)
                        {
                            _kfiCopy.DeleteGroup(i, _logger);
                            results = true;
                        }
                    }
                }

                // Zones
                count = _kfiCopy.Fields.Count;
                if (count > 0)
                {
                    for (var i = count - 1; i >= 0; i -= 1)
                    {
                        if (_kfiCopy.Fields[i].ZonePageNumber == page_number)
                        {
                            _kfiCopy.DeleteField(i, _logger);
                            results = true;
                        }
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Compares the dpi of each page of an imported file with the stored dpi of the matching
        /// template page. If any page differs and the change is allowed, it rewrites the whole file
        /// at the template resolutions in place. Nothing is checked unless an image is shown, the
        /// template has pages, the file exists and at least one field is defined. Returns true to
        /// go on with the import, and false when the user refuses the conversion or an exception
        /// occurs.
        /// </summary>
        private bool MatchTemplateResolution(string imported_file_path, int page_count, bool is_debug_image)
        {
            try
            {
                var results = false;
                var continue_import = true;
                if (Template_ImageXView.Image != null && _kfiCopy.TemplatePages.Count > 0)
                {
                    if (File.Exists(imported_file_path) && _kfiCopy.Fields.Count > 0)
                    {
                        using (var import = ImageX.FromFile(ImagXpress_Control, imported_file_path))
                        {
                            // Check that the import image resolution matches the existing template
                            import.Resolution.Units = GraphicsUnit.Inch;
                            // page_count is counted from 1. Import pages beyond the template's
                            // page count are read but never compared.
                            for (var i = 1; i <= page_count; i++)
                            {
                                import.Page = i;
                                // Each pass reads page i's dpi. Rounding turns a value such as
                                // 299.7 into 300 before it is compared with the whole-number
                                // template values.
                                var horizontal_dpi = (Int32)Math.Round((Double)import.Resolution.Dimensions.Width);
                                var vertical_dpi = (Int32)Math.Round((Double)import.Resolution.Dimensions.Height);

                                if (i <= _kfiCopy.TemplatePages.Count)
                                {
                                    var index = i - 1;
                                    var page = _kfiCopy.TemplatePages[index];
                                    // A template page with a zero resolution has no stored dpi to
                                    // match, so it is not compared.
                                    if (page.HorizontalResolution != 0 && page.VerticalResolution != 0)
                                    {
                                        if (horizontal_dpi != page.HorizontalResolution || vertical_dpi != page.VerticalResolution)
                                        {
                                            // With an empty template name no question is asked and
                                            // the conversion is set up directly.
                                            if (!string.IsNullOrEmpty(TemplateName_TextBox.Text))
                                            {
                                                // Yes marks the file for conversion. No ends the
                                                // import entirely, so continue_import goes false and
                                                // the page loop stops at once.
                                                if (MessageBox.Show($"{(is_debug_image ? "The Debug" : "The new Template")} image cannot be loaded as is. Its resolution ({horizontal_dpi}x{vertical_dpi} dpi) is different to the existing template image resolution ({page.HorizontalResolution}x{page.VerticalResolution} dpi).\n\nIf you want to convert the new template image resolution during the import process to match the existing template image ({page.HorizontalResolution}x{page.VerticalResolution} dpi) then click YES.\n\nOtherwise press NO to stop the import of the new template image. You could then use the Resize button on the KFI admin form, Template tab to resize the existing template resolution to {horizontal_dpi}x{vertical_dpi} dpi, and then try re-importing the new template image again.", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                                {
                                                    results = true;
                                                }
                                                else
                                                {
                                                    results = false;
                                                    continue_import = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                results = true;
                                            }
                                        }
                                    }
                                }

                                // One accepted mismatch is enough, because the conversion below
                                // rewrites every page. For example, a 3-page import at 200 x 200
                                // dpi checked against a 300 x 300 template stops after page 1.
                                if (results)
                                {
                                    break;
                                }
                            }
                        }

                        if (results)
                        {
                            // Apply the new resolution across the whole file
                            var new_import_path = PathUtil.GenerateTempFilePathInTempFolder("tif");
                            new LoggedSafeFileDeleter(_logger).Delete(new_import_path);

                            // The viewed image is closed before the import file is read and later
                            // replaced, and this method does not load it back into the view.
                            CloseViewedImage(Template_ImageXView);
                            var load_options = new LoadOptions();
                            using (var import = ImageX.FromFile(ImagXpress_Control, imported_file_path, load_options))
                            {
                                // DPI Resolution values not carried across so no need for resize
                                import.Resolution.Units = GraphicsUnit.Inch;

                                using (var import_processor = new Processor(ImagXpress_Control, import))
                                {
                                    for (var i = 1; i <= page_count; i++)
                                    {
                                        var index = i - 1;
                                        import.Page = i;

                                        // Import pages beyond the template's page count keep their
                                        // own resolution but are still saved to the new file.
                                        if (i <= _kfiCopy.TemplatePages.Count)
                                        {
                                            var page = _kfiCopy.TemplatePages[index];
                                            var resolution = new Dpi
                                            {
                                                Horizontal = page.HorizontalResolution,
                                                Vertical = page.VerticalResolution,
                                            };

                                            // The same Dpi value is passed for both range
                                            // arguments, so the allowed range is the single
                                            // resolution of the matching template page.
                                            ResolutionChanger.EnsureImageResolutionIsWithinRange(import_processor,
                                                resolution, resolution, _logger);
                                        }

                                        // Save options are picked for each page from that page's
                                        // own bit depth, and every page is saved to the same temp
                                        // path.
                                        var save_options = ImageDocumentRenderUtil.FallbackMultipageTiffSaveOptions();
                                        
                                        var bitDepthForSaving = new BitDepthForSaving(import);
                                        var selected_save = save_options.SelectSaveOptions(bitDepthForSaving.Query());

                                        import.Save(new_import_path, selected_save);
                                    }
                                }
                            }

                            // The original is replaced only if the temp file was written.
                            // Otherwise the import file is left as it was.
                            if (File.Exists(new_import_path))
                            {
                                // Replace the old import file with the new one
                                File.Delete(imported_file_path);
                                File.Move(new_import_path, imported_file_path);
                            }
                        }
                    }
                }

                // continue_import is false only after the user answered No. A finished conversion,
                // a matching file and a skipped check all return true.
                return continue_import;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Refills the page selector with one entry per template page, labelled 1 to n. It selects
        /// the current page when remember_selected is true and a page is selected, and the first
        /// page otherwise. The index is clamped to the last entry: with 3 pages and a remembered
        /// index of 5 the selector shows page 3, and with no pages the index becomes -1 and nothing
        /// is selected.
        /// </summary>
        private void FillTemplatePageNumberComboBox(bool remember_selected)
        {
            var selected_item = CurrentPageIndex;
            if (selected_item < 0 || !remember_selected)
            {
                selected_item = 0;
            }

            // Clearing the items also sets SelectedIndex to -1, so the final assignment of any
            // page counts as a change and raises SelectedIndexChanged, which loads that page.
            TemplatePageNumber_ComboBox.Items.Clear();

            while (TemplatePageNumber_ComboBox.Items.Count < _kfiCopy.TemplatePages.Count)
            {
                TemplatePageNumber_ComboBox.Items.Add((TemplatePageNumber_ComboBox.Items.Count + 1).ToString());
            }

            if (selected_item >= TemplatePageNumber_ComboBox.Items.Count)
            {
                selected_item = TemplatePageNumber_ComboBox.Items.Count - 1;
            }

            TemplatePageNumber_ComboBox.SelectedIndex = selected_item;
        }

        /// <summary>
        /// Loads the selected page of the debug image, or of the template file when no debug image
        /// is set, into the view, then refreshes the page's alignment and resolution controls from
        /// the model. Does nothing while the selector is empty.
        /// </summary>
        private void TemplatePageNumber_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (TemplatePageNumber_ComboBox.Items.Count > 0)
                {
                    // _kfiChanged acts as a one-shot guard. When it is true it is cleared and this
                    // change is not recorded as a settings edit. Otherwise the change counts as an
                    // edit by the user.
                    if (!_kfiChanged)
                    {
                        // Mark modified anytime the user changes the template selection manually.
                        _kfiSettingsChanged = true;
                    }
                    else
                    {
                        _kfiChanged = false;
                    }

                    Cursor = Cursors.WaitCursor;

                    var file_path = default(string);
                    var load_options = new LoadOptions();
                    // The page is decoded to fit within eight times the view's width and height,
                    // keeping its aspect ratio, rather than at its full pixel size.
                    load_options.Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8);
                    load_options.MaintainAspectRatio = true;
                    load_options.LoadResizeAntiAlias = true;
                    if (!string.IsNullOrEmpty(_debugImageFilePath))
                    {
                        file_path = _debugImageFilePath;
                    }
                    else
                    {
                        file_path = _kfiCopy.GetTemplatePath(_appContext);
                    }

                    // A null path becomes an empty string, which File.Exists reports as missing,
                    // so the warning branch runs.
                    if (File.Exists(file_path ?? string.Empty))
                    {
                        CloseViewedImage(Template_ImageXView);
                        // Pages in the file are numbered from 1, while CurrentPageIndex is
                        // 0-based.
                        Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, file_path, CurrentPageIndex + 1, load_options);
                        Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;
                        // SaveTemplatePageResolutionValues runs against the newly loaded image
                        // before LoadTemplatePage fills the controls from the page.
                        SaveTemplatePageResolutionValues();
                        LoadTemplatePage();
                    }
                    else
                    {
                        LoadTemplatePage();
                        // The warning is shown to the user only while _templateMissingWarningShown
                        // is unset. Later misses go to the log only.
                        if (!_templateMissingWarningShown)
                        {
                            LoggingNotification.LogWarningAndShowUser("A template file could not be located at '" + file_path + "'\n\nPlease verify that the file is in the correct path, or reload the image.", "Skipping Template Load");
                            _templateMissingWarningShown = true;
                        }
                        else
                        {
                            _logger.LogWarning("A template file could not be located at '" + file_path + "'\n\nPlease verify that the file is in the correct path, or reload the image.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // The cursor is reset in finally, so an exception while loading cannot leave the
                // wait cursor showing.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies the alignment type and resolution settings of the page at CurrentPageIndex into
        /// the Template tab controls. An out-of-range index throws inside the try and is only
        /// logged. The alignment group is still enabled in that case, and the other controls keep
        /// their old values.
        /// </summary>
        private void LoadTemplatePage()
        {
            try
            {
                PageAlignmentOptions_GroupBox.Enabled = true;
    
                var page_number = CurrentPageIndex;
    
                var page = _kfiCopy.TemplatePages[page_number];
                // OCR alignment is shown as None, and the stored page value is not changed here. A
                // value not listed leaves the radio buttons as they were.
                switch (page.TemplateAlignmentType)
                {
                    case TemplateAlignmentTypes.None:
                        AlignmentNone_RadioButton.Checked = true;
                        break;
                    case TemplateAlignmentTypes.OCR:
                        _logger.LogWarning("Template page alignment by OCR is no longer supported, selecting None instead");
                        AlignmentNone_RadioButton.Checked = true;
                        break;
                    case TemplateAlignmentTypes.UsePoints:
                        AlignmentUseRegoPoints_RadioButton.Checked = true;
                        break;
                }
    
                // && binds tighter than ||, so the stored values are shown as they are when both
                // resolutions are positive, or when no image is loaded to recompute them from. For
                // example, a page stored at 0 x 0 dpi while an image is in view goes to the else
                // branch.
                if (page.HorizontalResolution > 0 && page.VerticalResolution > 0 || Template_ImageXView.Image == null)
                {
                    HR_TextBox.Text = page.HorizontalResolution.ToString();
                    VR_TextBox.Text = page.VerticalResolution.ToString();
                    MinimumPointsRequired_TextBox.Text = page.MinimumPoints.ToString();
                    MinimumFormRecognitionPoints_TextBox.Text = page.MinimumFormRecognitionPoints.ToString();
                }
                else
                {
                     _logger.LogWarning($"Invalid resolution value detected: HR: {page.HorizontalResolution} VR: {page.VerticalResolution}\n Recalculating values: HR: {Template_ImageXView.Image.HorizontalResolution} VR: {Template_ImageXView.Image.VerticalResolution}");
                    // After the values are recomputed from the image, only the two resolution
                    // boxes are refreshed. The minimum points boxes keep their earlier text.
                    SaveTemplatePageResolutionValues();
                    HR_TextBox.Text = page.HorizontalResolution.ToString();
                    VR_TextBox.Text = page.VerticalResolution.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// After confirmation, detaches the template image. The path is emptied, every field loses
        /// its zone position and zone settings, and each template page loses its registration
        /// points and omit zones. The template pages themselves and the OMR groups are kept as they
        /// are.
        /// </summary>
        private void ResetTemplate_Button_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to reset the template filename?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _kfiCopy.TemplatePath = PathSetting.Empty;
                for (var i = 0; i < _kfiCopy.Fields.Count; i++)
                {
                    var field = _kfiCopy.Fields[i];
                    // cannot use zone as image if no template provided
                    field.UseZoneAsImage = false;
                    field.ZoneCoordinates = true;
                    // resets rectangle to the 0,0,0,0 default
                    field.Rectangle = new Rectangle();
                    // resets page number to 1
                    field.ZonePageNumber = 1;
                    // resets zone page left and top margins to 0 default
                    field.ZonePageLeftMargin = 0;
                    field.ZonePageTopMargin = 0;
                    // resets rows in zone to 0
                    field.RowsInZone = 0;
                }

                for (var i = 0; i < _kfiCopy.TemplatePages.Count; i++)
                {
                    var template_page = _kfiCopy.TemplatePages[i];
                    // resets registration points
                    template_page.RegistrationPoints.Clear();
                    // resets omit zones
                    template_page.OmitZones.Clear();
                }

                // The box shows whatever GetTemplatePath returns for the emptied path, or an empty
                // string if that is null.
                TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext) ?? string.Empty;
                ChooseTemplateBrowse_Button.Enabled = true;
                ResetTemplate_Button.Enabled = false;
                PageAlignmentOptions_GroupBox.Visible = false;
            }
        }

        /// <summary>
        /// Opens the zone designer on the debug image when one is set, and on the template file
        /// otherwise. If the chosen file is missing, a warning is shown and the designer is not
        /// opened.
        /// </summary>
        private void DefineTemplate_Button_Click(object sender, EventArgs e)
        {
            var template_exists = true;
            var file_path = string.Empty;
            if (string.IsNullOrEmpty(_debugImageFilePath))
            {
                file_path = _kfiCopy.GetTemplatePath(_appContext);

                if (!File.Exists(file_path))
                {
                    LoggingNotification.LogWarningAndShowUser("The template file '" + file_path + "' can no longer be found.\nPlease browse to find the template file.", string.Empty);
                    template_exists = false;
                }
            }
            else
            {
                file_path = _debugImageFilePath;

                if (!File.Exists(file_path))
                {
                    LoggingNotification.LogWarningAndShowUser("The debug file '" + file_path + "' can no longer be found.", string.Empty);
                    template_exists = false;
                }
            }

            if (template_exists)
            {
                ShowTemplateForm(file_path);
            }
        }

        /// <summary>
        /// Runs the zone designer as a modal dialog on a deep clone of the configuration, and
        /// adopts the clone only when the dialog returns OK, so cancelling leaves _kfiCopy as it
        /// was. page_number (1-based) and current_zoom are passed by reference. Whatever the dialog
        /// result, the page number it leaves behind is then chosen in the page selector.
        /// </summary>
        private void ShowTemplateForm(string template_file_path)
        {
            try
            {
                var page_number = CurrentPageIndex + 1;
                var current_zoom = "0,0,0,0";

                // The current tab and configuration are saved first, so the clone carries the
                // user's latest edits.
                SaveCurrentTab();
                SaveKFI(false);

                // create a copy of the kfi configuration to
                // allow the template form to make changes
                var copied = _kfiCopy.DeepClone();

                // With no fields the allowed range is 0 to -1, so this throws. The catch only logs
                // it, and the dialog never opens.
                if (!_currentField.IsBetweenMinMax(0, copied.Fields.Count - 1))
                    throw new ArgumentOutOfRangeException(
                        $"{nameof(_currentField)}",
                        $"{nameof(_currentField)} of {_currentField} is not between 0 and {copied.Fields.Count - 1}"
                    );
                var field = copied.Fields[_currentField];

                var placeholderReplacer = GetPlaceholderReplacer(copied);
                using (new Windows.Native.TransparentWindowEffect(Handle))
                {
                    using (var form = new DefineZones_Form(_appContext, copied, field, _eventNotifier, _memoryServices, placeholderReplacer, _itemProgressFactory, _logger)) 
                    {
                        if (form.ShowDialog(this, TemplateConfigurationTypes.KFI_Type, false,
                                ref page_number, template_file_path, ref current_zoom,
                                _debugImageFilePath,
                                _activeViewerDocument) ==
                            DialogResult.OK)
                        {
                            // The dialog's result is taken through another DeepClone, and
                            // ReloadSettings then refreshes the form from the new _kfiCopy.
                            _kfiCopy = copied.DeepClone();
                            ReloadSettings(); 
                        }
                    }
                }

                BringToFront();

                // The dialog may have changed page_number, so the selector moves to the page last
                // used there.
                FormUtil.SafeComboBoxTextSelect(TemplatePageNumber_ComboBox, page_number.ToString());
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Rescales one or all template pages to the dpi typed into HR and VR. Zone geometry and
        /// pixel-based settings are multiplied by the new-to-old ratio, then each page image is
        /// resampled and swapped into the file. Input is rejected when a box does not parse to a
        /// positive whole number, or when both values equal the current page's stored dpi. The
        /// configuration is saved through ApplyAndSaveCurrentKfi only after every chosen page and
        /// the file compaction have succeeded.
        /// </summary>
        private void Resize_Button_Click(object sender, EventArgs e)
        {
            var min = 1;
            var max = 1;
            var horizontal_resolutions = new List<int>();
            var vertical_resolutions = new List<int>();
            // The file resized is whichever one the view last loaded, which is the debug image
            // when one is set.
            var import_path = Template_ImageXView.Image.Filename;

            try
            {
                var template_index = int.Parse(TemplatePageNumber_ComboBox.Text) - 1;
                var template_page = _kfiCopy.TemplatePages[template_index];
                var new_import_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
                int result;

                // A failed parse leaves result at 0, and that is the value shown in the warning.
                if (!int.TryParse(HR_TextBox.Text, out result) || result < 1)
                {
                    LoggingNotification.LogWarningAndShowUser($"Invalid HR value of '{result}' detected.\n\nValid values are > 1 (300 dpi is optimal for recognition engines)", string.Empty);
                    HR_TextBox.Focus();
                    return;
                }
                var hr = result;

                if (!int.TryParse(VR_TextBox.Text, out result) || result < 1)
                {
                    LoggingNotification.LogWarningAndShowUser($"Invalid VR value of '{result}' detected.\n\nValid values are > 1 (300 dpi is optimal for recognition engines)", string.Empty);
                    VR_TextBox.Focus();
                    return;
                }
                var vr = result;

                // The unchanged check looks only at the current page, even when all pages are
                // chosen next.
                if (template_page.HorizontalResolution == hr && template_page.VerticalResolution == vr)
                {
                    LoggingNotification.LogWarningAndShowUser("Horizontal and Vertical resolution has not been changed. Please update these values before resizing", string.Empty);
                    HR_TextBox.Focus();
                    return;
                }
                // The dialog returns the chosen button's index: 0 for all pages, 1 for the current
                // page. Any other value cancels and restores the text boxes to the stored dpi.
                var ask_resize = CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Resize Which Pages?", "&All Pages", "C&urrent", "&Cancel", CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, string.Empty, _logger);
                switch (ask_resize)
                {
                    case 0: // All Pages
                        min = 1;
                        max = _kfiCopy.TemplatePages.Count;
                        break;
                    case 1: // Current Page
                        min = int.Parse(TemplatePageNumber_ComboBox.Text);
                        max = min;
                        break;
                    default: // Cancel
                        HR_TextBox.Text = template_page.HorizontalResolution.ToString();
                        VR_TextBox.Text = template_page.VerticalResolution.ToString();
                        return;
                }
                
                Cursor = Cursors.WaitCursor;

                // min and max are 1-based page numbers. page_number - 1 indexes TemplatePages, and
                // page_number - min indexes the two resolution lists, which gain one entry per
                // pass.
                for (int page_number = min; page_number <= max; page_number++)
                {
                    // Store the values, these will be used to update the template page resolution
                    horizontal_resolutions.Add(hr);
                    vertical_resolutions.Add(vr);

                    // Update the the zone, group, omit zone and rego point dimentions are per the new resolution values
                    var current_page = _kfiCopy.TemplatePages[page_number - 1];
                    // Each page scales by its own old resolution. For example, 200 dpi to 300 dpi
                    // gives a ratio of 1.5, so a zone left of 100 becomes 150. A page with zero
                    // stored resolution has no known dpi, so its values are left unscaled.
                    var x_ratio = current_page.HorizontalResolution != 0 ? Convert.ToDouble(hr) / current_page.HorizontalResolution : 1.0;
                    var y_ratio = current_page.VerticalResolution != 0 ? Convert.ToDouble(vr) / current_page.VerticalResolution : 1.0;

                    for (int i = 0; i < _kfiCopy.Fields.Count; i++)
                    {
                        var field = _kfiCopy.Fields[i];

                        if (field.ZonePageNumber == page_number)
                        {
                            // A field whose four edges sum to zero has no zone and is skipped. The
                            // casts truncate: an edge of 101 at a ratio of 1.5 gives 151.5 and
                            // becomes 151.
                            if (field.ZoneLeft + field.ZoneTop + field.ZoneBottom + field.ZoneRight > 0)
                            {
                                field.Rectangle = Rectangle.FromLTRB((Int32)(field.ZoneLeft * x_ratio), (Int32)(field.ZoneTop * y_ratio), (Int32)(field.ZoneRight * x_ratio), (Int32)(field.ZoneBottom * y_ratio));
                                // Pixel settings scale with the matching axis. Horizontal lengths,
                                // spacings and widths use x_ratio, while vertical lengths and
                                // character heights use y_ratio.
                                field.ZoneRemoveLineLteWidthPixels = (Int32)(field.ZoneRemoveLineLteWidthPixels * x_ratio);
                                field.RemoveHLinesMinLength = (Int32)(field.RemoveHLinesMinLength * x_ratio);
                                field.RemoveVLinesMinLength = (Int32)(field.RemoveVLinesMinLength * y_ratio);
                                field.CombRemovalHeight = (Int32)(field.CombRemovalHeight * y_ratio);
                                field.CombRemovalSpacing = (Int32)(field.CombRemovalSpacing * x_ratio);
                                field.CombRemovalThickness = (Int32)(field.CombRemovalThickness * x_ratio);
                                field.IcrMinimumCharacterHeight = (Int32)(field.IcrMinimumCharacterHeight * y_ratio);
                                field.IcrMaximumCharacterHeight = (Int32)(field.IcrMaximumCharacterHeight * y_ratio);
                            }
                        }
                    }

                    for (int i = 0; i < _kfiCopy.OmrGroups.Count; i++)
                    {
                        var group = _kfiCopy.OmrGroups[i];

                        if (group.GroupZonePageNumber == page_number)
                        {
                            // Empty rectangles, with all edges zero, are left as they are here and
                            // in the omit zone and registration point loops.
                            if (!group.Rectangle.IsEmpty)
                            {
                                group.Rectangle = Rectangle.FromLTRB((Int32)(group.GroupZoneLeft * x_ratio), (Int32)(group.GroupZoneTop * y_ratio), (Int32)(group.GroupZoneRight * x_ratio), (Int32)(group.GroupZoneBottom * y_ratio));
                            }
                        }
                    }

                    for (int i = 0; i < current_page.OmitZones.Count; i++)
                    {
                        var omit = current_page.OmitZones[i];
    
                        if (!omit.Rectangle.IsEmpty)
                        {
                            omit.Rectangle = Rectangle.FromLTRB((Int32)(omit.Left * x_ratio), (Int32)(omit.Top * y_ratio), (Int32)(omit.Right * x_ratio), (Int32)(omit.Bottom * y_ratio));
                        }
                    }

                    for (int i = 0; i < current_page.RegistrationPoints.Count; i++)
                    {
                        var point = current_page.RegistrationPoints[i];

                        if (!point.Rectangle.IsEmpty)
                        {
                            point.Rectangle = Rectangle.FromLTRB((Int32)(point.Left * x_ratio), (Int32)(point.Top * y_ratio), (Int32)(point.Right * x_ratio), (Int32)(point.Bottom * y_ratio));
                            // Both line limits of a registration point are scaled by x_ratio.
                            point.RemoveLinesLongerThan = (Int32)(point.RemoveLinesLongerThan * x_ratio);
                            point.RemoveLinesThinnerThan = (Int32)(point.RemoveLinesThinnerThan * x_ratio);
                        }
                    }

                    // Actually resize the image, removing and replacing the corresponding page in the image file
                    using (var image = ImageX.FromFile(ImagXpress_Control, import_path, page_number))
                    {
                        using (var image_processor = new Processor(ImagXpress_Control, image))
                        {
                            File.Delete(new_import_path);
                            var resolution = new Dpi
                            {
                                Horizontal = horizontal_resolutions[page_number - min],
                                Vertical = vertical_resolutions[page_number - min],
                            };
                            ResolutionChanger.EnsureImageResolutionIsWithinRange(image_processor, resolution,
                                resolution, _logger);
                            
                            var exif_tag_writer = new ImageXTagWriter(image, _logger);
                            exif_tag_writer.UpdateTag(new DateTimeTagValueUpdateValidator(DateTime.Now));
                            exif_tag_writer.UpdateTag(new SoftwareTagValueUpdateValidator(ApplicationInfo.ApplicationName + " " + ApplicationInfo.MajorAndMinorVersion));

                            var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff)
                                .SelectSaveOptions(new BitDepthForSaving(image).Query());
                            image.Save(new_import_path, save_options);

                            // The new page is inserted at page_number, which pushes the old page
                            // to page_number + 1, and that old page is then deleted. For example,
                            // resizing page 2 of [1, 2, 3] gives [1, new, 2, 3] and then [1, new,
                            // 3].
                            ImageX.InsertPage(ImagXpress_Control, new_import_path, import_path, page_number);
                            ImageX.DeletePage(ImagXpress_Control, import_path, page_number + 1);

                            // The page's stored dpi is set last, after its zones have been scaled
                            // and its image replaced.
                            current_page.HorizontalResolution = horizontal_resolutions[page_number - min];
                            current_page.VerticalResolution = vertical_resolutions[page_number - min];
                        }
                    }
                }

                // The temp path is reused for a compacted copy of the whole file, which then takes
                // the original's place.
                File.Delete(new_import_path);
                ImageX.CompactFile(ImagXpress_Control, import_path, new_import_path);
                File.Delete(import_path);
                File.Move(new_import_path, import_path);

                var current_page_number = int.Parse(TemplatePageNumber_ComboBox.Text);

                var image_info = ImageInfoQuery.GetImageInfo(ImagXpress_Control, import_path, current_page_number, _logger);
                // This time the load size is eight times the page's own pixel size as read from
                // the file, not the view's size.
                var load_options = new LoadOptions
                {
                    MaintainAspectRatio = true,
                    LoadResizeAntiAlias = true,
                    Resize = new Size(image_info.ImageWidth * 8, image_info.ImageHeight * 8)
                };

                // Load the new page
                Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, import_path, current_page_number, load_options);
                Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

                ApplyAndSaveCurrentKfi();
                LoggingNotification.LogInformationAndShowUser("The Template Page(s) have been resized.\n\nAll Data, group, omit and registration zones have been adjusted to match the new template page size. \nLine Removal, Comb Removal and Min/Max Character settings have also been adjusted. \n\nImage quality may be slightly degraded due to the resize (if you are concerned by this, then re-import the template from one scanned at that desired resolution). After resizing it is recommended that you retest your template page(s) to make sure they still run okay.", string.Empty);
            }
            catch (Exception ex)
            {
                // On error, the zones and dpi of pages finished before it stay changed in
                // _kfiCopy, which this method does not save.
                _logger.LogError("{ex}", ex);
                LoggingNotification.LogWarningAndShowUser("The Template Page(s) could not be fully resized. Pages resized before the error keep their new resolution.\n\nPlease check the zones on your template page(s) before resizing again.", string.Empty);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void SaveAlignment_Button_Click(object sender, EventArgs e)
        {
            SaveTemplatePage();
        }

        /// <summary>
        /// Returns at once while _isLoading is set, so the EDRMS tab is not reloaded then.
        /// Exceptions are only logged.
        /// </summary>
        private void EDRMS_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_isLoading)
                {
                    return;
                }

                LoadEDRMSTab();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
