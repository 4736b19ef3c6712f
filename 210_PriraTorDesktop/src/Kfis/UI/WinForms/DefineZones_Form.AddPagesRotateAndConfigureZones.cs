/*
 * Handles page-level editing of a zone template shown in an image viewer: adding pages from a PDF
 * or TIFF file, rotating the current page, opening OMR and group settings dialogs, and writing
 * moved or new zones back into the configuration. Each operation changes the template image and
 * the _kfi configuration together, so page numbers on fields, OMR groups, omit zones and
 * registration points must keep matching the image pages. Viewer elements are linked to
 * configuration entries by a key of a letter (Z, G, O or R) and a 1-based number. The new-zone
 * methods create these keys and MoveOrResizeZone parses them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;

using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Pdf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Pdf.Toolkits.Aspose;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// Define zones form
    /// </summary>
    internal partial class DefineZones_Form
    {
        #region Common
        /// <summary>
        /// Lets the user pick one PDF or TIFF file and puts all its pages into the template image.
        /// The pages go after the last page when append_pages is true, otherwise before the current
        /// page _pageNumber. A PDF is first rendered to a multi-page TIFF, while a TIFF is inserted
        /// as it is. The method returns quietly, with the cursor restored, if the dialog is
        /// cancelled or the PDF render fails.
        /// </summary>
        private void AddPages(bool append_pages)
        {
            // The wait cursor is set both on the form and through UseWaitCursor, and each normal
            // exit below resets both.
            this.Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;

            using OpenFileDialog select_file_dialog = new();

            select_file_dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            select_file_dialog.Title = "Select document";
            select_file_dialog.Filter = "Documents (*.pdf; *.tif; *.tiff)|*.pdf;*.tif;*.tiff|" +
                                        "PDF (*.pdf)|*.pdf|" +
                                        "TIF (*.tif; *.tiff)|*.tif;*.tiff";
            // FilterIndex is 1-based, so the combined PDF and TIFF filter is preselected.
            select_file_dialog.FilterIndex = 1;
            select_file_dialog.Multiselect = false;
            if (select_file_dialog.ShowDialog() != DialogResult.OK)
            {
                UseWaitCursor = false;
                this.Cursor = Cursors.Default;
                return;
            }

            string file_path;


            // A PDF is rendered into a TIFF, and the result is moved to a temporary .tif path
            // outside the render folder so that it outlives the cleanup below.
            if (select_file_dialog.FileName.FileHasExtension(".pdf"))
            {
                // The page count drives the list of page references below. A 3-page PDF gives
                // references to pages 1, 2 and 3 of the same file.
                int page_count = PdfPageCount(select_file_dialog.FileName);
                // Move to converted image location
                file_path = PathUtil.GenerateTempFilePathInTempFolder(".tif");

                // Fallback render and save options are used here, not settings taken from the
                // template.
                ImageSaveOptions image_save_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackImageSaveOptions();
                RenderPdfToImageOptions render_pdf_to_image_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                RenderImageToImageOptions render_image_to_image_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();

                ImageDocumentRenderOptions render_options = PriraTor.Core.Documents.ImportRendering.Text.TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
                ImageDocumentRendererFactory image_document_renderer_factory = new ImageDocumentRendererFactory(
                    render_pdf_to_image_options,
                    render_image_to_image_options,
                    image_save_options,
                    _logger);

                // Rendering happens in a TemplateRender subfolder of the application temp folder.
                // The finally block deletes this folder whether rendering succeeds or not.
                string temp_render_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "TemplateRender");
                FileSystemResult convert_folder_create_result = DirectoryUtil.Create(temp_render_folder, _logger);
                if (convert_folder_create_result != FileSystemResult.Success)
                {
                    throw new DirectoryNotFoundException($"Unable to create directory '{temp_render_folder}'");
                }

                try
                {
                    // Intermediate build files also go into the render folder, so they are removed
                    // with it.
                    render_options.TempBuildFolder = temp_render_folder;

                    string path = PathUtil.GenerateTempFilePath(temp_render_folder, "tif");

                    // All pages are rendered into the single output file at path, with no page
                    // cache, no listeners and no way to cancel.
                    var result =
                        DocumentRenderer.Render(
                            Enumerable.Range(1, page_count)
                            .Select(page_number => new FilePageReference
                            {
                                PageNumber = page_number,
                                Path = select_file_dialog.FileName
                            })
                            .ToArray(),
                            path,
                            image_document_renderer_factory,
                            render_options,
                            CancellationToken.None,
                            _logger,
                            page_result_cache: null,
                            before_document_listener: null,
                            after_document_listener: null);

                    if (result.Success)
                    {
                        // The output must be moved out of temp_render_folder before the finally
                        // block deletes that folder.
                        File.Move(path, file_path);
                    }
                    else
                    {
                        // A failed render leaves the template and TemplatePages unchanged, and no
                        // message is shown to the user here.
                        UseWaitCursor = false;
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
                finally
                {
                    new DebugLoggedSafeDirectoryDeleter(_logger).Delete(temp_render_folder);
                }
            }
            else
            {
                // Just use load this image
                file_path = select_file_dialog.FileName;
            }

            // Insert Pages of new file to location
            int pageCount = ImageX.NumPages(ImagXpress_Control, file_path);
            // pageCount is the number of pages in the file being inserted, not the number of pages
            // in the template.
            if (append_pages)
            {
                _logger.LogInformation($"Appending {pageCount} pages to template image");

                // Pages 1 to pageCount of the chosen file are written into the template image at
                // position PageCount + 1, after its last page. A 4-page template receives them as
                // pages 5 onward.
                ImageX.InsertPages(ImagXpress_Control,
                                   file_path,
                                   1,
                                   pageCount,
                                   Main_ImageXView.Image.Filename,
                                   Main_ImageXView.Image.PageCount + 1);

                // One empty page configuration is added per inserted page, so TemplatePages keeps
                // one entry per image page. Existing zone page numbers need no change when pages
                // are appended.
                IEnumerable<KfiTemplatePageConfiguration> newPageCollection = Enumerable.Range(1, pageCount).Select(_ => new KfiTemplatePageConfiguration());
                _kfi.TemplatePages.AddRange(newPageCollection);
            }
            else
            {
                _logger.LogInformation($"Inserting {pageCount} pages into template image before page {_pageNumber}");

                // The insert position is the current page, so the new pages take its place and the
                // old current page and every page after it move up by pageCount.
                ImageX.InsertPages(ImagXpress_Control,
                                   file_path,
                                   1,
                                   pageCount,
                                   Main_ImageXView.Image.Filename,
                                   _pageNumber);

                IEnumerable<KfiTemplatePageConfiguration> newPageCollection = Enumerable.Range(1, pageCount).Select(_ => new KfiTemplatePageConfiguration());
                // TemplatePages is 0-based, so inserting at _pageNumber - 1 puts the blank entries
                // at the same place as the new image pages.
                _kfi.TemplatePages.InsertRange(_pageNumber - 1, newPageCollection);

                //shift all group and field page nums
                for (int page_number = _kfi.TemplatePages.Count - pageCount; page_number >= _pageNumber; page_number--)
                {
                    // The loop starts at the old last page (Count minus the added pages) and walks
                    // down to _pageNumber, so zones are never moved onto a page that is still to
                    // be processed. Example: with 5 pages and 2 inserted before page 3, Count is
                    // 7, so page 5 goes to 7, then 4 to 6, then 3 to 5. Walking upwards would move
                    // page 3's zones to 5 and then on to 7. Because knock_on is false, each call
                    // is a plain relabel.
                    ShiftAllElementsToPage(page_number, page_number + pageCount, false);
                }
            }

            _templateImageModified = true;

            _promptToSaveTemplate = false;

            // The template mode is captured before JumpToPage and UpdateControls run and is
            // restored afterwards. _pageNumber still holds the page shown before the change. After
            // an insert, that page now holds the first new page.
            TemplateMode_Enum lastEnum = _currentTemplateMode;
            JumpToPage(_pageNumber); //bring back to the original page
            UpdateControls();
            ChangeTemplateMode(lastEnum);

            UseWaitCursor = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Opens the PDF with the Aspose toolkit only to read its page count, and the document is
        /// disposed on return.
        /// </summary>
        private int PdfPageCount(string file_path)
        {
            using PdfDocument document = PdfFactory.LoadAsposeDocument(file_path, _logger);
            return document.Pages.Count;
        }

        // Take the zone at from_page and put it on to_page
        // If knock_on is true, move from_page to to_page, and to_page to to_page+1
        private void ShiftAllElementsToPage(int from_page, int to_page, bool knock_on)
        {
            // Groups are shifted before fields because moving a group also moves its member
            // fields. ShiftFieldsToPage skips group members so that they are not moved twice.
            ShiftGroupsToPage(from_page, to_page, knock_on);
            ShiftFieldsToPage(from_page, to_page, knock_on);
        }

        // Take the zone at from_page and put it on to_page
        // If knock_on is true, move from_page to to_page, and to_page to to_page+1
        private void ShiftFieldsToPage(int from_page, int to_page, bool knock_on)
        {
            // Member indexes are read from the groups before any page changes. The result is lazy
            // and is enumerated again by each Contains call.
            IEnumerable<int> groupMemberIndexes = GetGroupMemberIndexes();

            // When knock_on is set and from_page equals to_page, neither branch runs and nothing
            // moves.
            if (knock_on)
            {
                // Moving forward: each non-member field from page PageCount - 1 down to to_page is
                // moved up one page, highest page first so that no field is moved twice. Fields on
                // from_page are then relabelled to to_page. Example with 5 pages, from 2 to 4:
                // page 4 goes to 5, then page 2 goes to 4.
                if (from_page < to_page)
                {
                    for (int page_number = (Main_ImageXView.Image.PageCount - 1); page_number >= to_page; page_number--)
                    {
                        for (int index = 0; index < _kfi.Fields.Count; index++)
                        {
                            if (!groupMemberIndexes.Contains(index))
                            {
                                // Zone is not a group member
                                if (_kfi.Fields[index].ZonePageNumber == page_number)
                                {
                                    _kfi.Fields[index].ZonePageNumber = page_number + 1;
                                }
                            }
                        }
                    }

                    ShiftFieldsToPage(from_page, to_page, false);
                }
                else if (from_page > to_page)
                {
                    // Moving backward: fields on from_page are first relabelled to to_page. Then
                    // each page above from_page, up to PageCount, moves down one page, lowest page
                    // first. Example with 5 pages, from 4 to 2: page 4 goes to 2, then page 5 goes
                    // to 4.
                    ShiftFieldsToPage(from_page, to_page, false);

                    // Skipped when from_page is already the last page, since no page lies above
                    // it.
                    if (Main_ImageXView.Image.PageCount > from_page)
                    {
                        for (int page_number = (from_page + 1); page_number <= Main_ImageXView.Image.PageCount; page_number++)
                        {
                            for (int index = 0; index < _kfi.Fields.Count; index++)
                            {
                                if (!groupMemberIndexes.Contains(index))
                                {
                                    // Zone is not a group member
                                    if (_kfi.Fields[index].ZonePageNumber == page_number)
                                    {
                                        _kfi.Fields[index].ZonePageNumber = page_number - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Plain relabel: each non-member field on from_page gets to_page, and no other
                // page is touched.
                for (int index = 0; index < _kfi.Fields.Count; index++)
                {
                    if (!groupMemberIndexes.Contains(index))
                    {
                        if (_kfi.Fields[index].ZonePageNumber == from_page)
                        {
                            _kfi.Fields[index].ZonePageNumber = to_page;
                        }
                    }
                }
            }
        }

        // Returns the index of each field that is a member of a group
        // to save re-shifting the pages of grouped fields
        private IEnumerable<int> GetGroupMemberIndexes()
        {
            // Group Members hold 1-based field numbers, so 1 is subtracted to get indexes into
            // _kfi.Fields. A group with null Members contributes nothing. A field listed in two
            // groups appears twice, which Contains tolerates.
            return _kfi.OmrGroups.SelectMany(group =>
                (group.Members ?? new List<int>()).Select(member => member - 1)
            );
        }

        /// <summary>
        /// Uses the same page-moving rules as ShiftFieldsToPage, applied to each OMR group's
        /// GroupZonePageNumber. Whenever a group moves, each of its member fields is set to the
        /// group's new page, which is why the field pass skips members.
        /// </summary>
        private void ShiftGroupsToPage(int from_page, int to_page, bool knock_on)
        {
            if (knock_on)
            {
                if (from_page < to_page)
                {
                    for (int page_number = (Main_ImageXView.Image.PageCount - 1); page_number >= to_page; page_number--)
                    {
                        for (int group_index = 0; group_index < _kfi.OmrGroups.Count; group_index++)
                        {
                            if (_kfi.OmrGroups[group_index].GroupZonePageNumber == page_number)
                            {
                                _kfi.OmrGroups[group_index].GroupZonePageNumber = page_number + 1;

                                // Also move the new page num of the members of the group
                                var members = _kfi.OmrGroups[group_index].Members;
                                for (int member_index = 0; member_index < members.Count; member_index++)
                                {
                                    int field_index = members[member_index] - 1;
                                    // Members are 1-based field numbers, hence the - 1 when
                                    // indexing _kfi.Fields.
                                    _kfi.Fields[field_index].ZonePageNumber = page_number + 1;
                                }
                            }
                        }
                    }

                    ShiftGroupsToPage(from_page, to_page, false);
                }
                else if (from_page > to_page)
                {
                    // Groups on from_page are relabelled first, then groups on later pages are
                    // pulled down one page, in the same order as for fields.
                    ShiftGroupsToPage(from_page, to_page, false);

                    if (Main_ImageXView.Image.PageCount > from_page)
                    {
                        for (int page_number = (from_page + 1); page_number <= Main_ImageXView.Image.PageCount; page_number++)
                        {
                            for (int group_index = 0; group_index < _kfi.OmrGroups.Count; group_index++)
                            {
                                if (_kfi.OmrGroups[group_index].GroupZonePageNumber == page_number)
                                {
                                    _kfi.OmrGroups[group_index].GroupZonePageNumber = page_number - 1;

                                    // Also move the new page num of the members of the group
                                    var members = _kfi.OmrGroups[group_index].Members;
                                    for (int member_index = 0; member_index < members.Count; member_index++)
                                    {
                                        int index = members[member_index] - 1;
                                        _kfi.Fields[index].ZonePageNumber = page_number - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Plain relabel of each group on from_page, together with all of its member
                // fields.
                for (int group_index = 0; group_index < _kfi.OmrGroups.Count; group_index++)
                {
                    if (_kfi.OmrGroups[group_index].GroupZonePageNumber == from_page)
                    {
                        _kfi.OmrGroups[group_index].GroupZonePageNumber = to_page;

                        var members = _kfi.OmrGroups[group_index].Members;
                        for (int member_index = 0; member_index < members.Count; member_index++)
                        {
                            int field_index = members[member_index] - 1;
                            _kfi.Fields[field_index].ZonePageNumber = to_page;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotates the current template page and the zones drawn on it. The user is warned once per
        /// form instance. Answering No returns without any change, and the finally block still
        /// restores the controls and the cursor.
        /// </summary>
        private void RotateImage(Rotations rotation)
        {
            Processor CurrentProcessor = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                UpdateControls();

                if (_haveWarnedAboutRotating == false)
                {
                    if (MessageBox.Show("You have asked to rotate this template page.\nIf you proceed, you will have to retest any existing registration points,\n and realign any existing data zones and group zones.  \n\nDo you still want to rotate the template page?", "Rotation", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        _haveWarnedAboutRotating = true;
                    }
                    else
                    {
                        return;
                    }
                }

                try
                {
                    // Zones are rotated before the image is turned, so RotateRectangleAroundPage
                    // reads the page size from the image as it was before rotation.
                    CurrentProcessor = new Processor(ImagXpress_Control, Main_ImageXView.Image);

                    RotateDataZones(rotation);
                    RotateGroupZones(rotation);
                    RotateOmitZones(rotation);
                    RotateRegoZones(rotation);

                    // Rotate_90 is passed to the processor as 270 and Rotate_270 as 90, while 180
                    // is passed unchanged. Rotate_None matches no case, so the image is not
                    // turned.
                    switch (rotation)
                    {
                        case Rotations.Rotate_90:
                            CurrentProcessor.Rotate(270);
                            break;
                        case Rotations.Rotate_180:
                            CurrentProcessor.Rotate(180);
                            break;
                        case Rotations.Rotate_270:
                            CurrentProcessor.Rotate(90);
                            break;
                    }
                }
                catch (Exception r_ex)
                {
                    // Any exception in the block above, including one from zone rotation, falls
                    // back to reloading the image through LoadImageToViewer with the requested
                    // rotation. The exception is only logged at information and debug level.
                    _logger.LogInformation($"Simple Rotation failed, trying Advanced rotation.");
                    _logger.LogDebug($"Rotation Error: {r_ex.Message}.");

                    LoadImageToViewer(rotation);
                }

                // Runs after either path: records the rotation, redraws the zones for the current
                // mode and flags the image as modified.
                UpdateDocumentRotation(rotation);
                RedrawZones(_currentTemplateMode, true);
                _templateImageModified = true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                // The processor is still null when the warning was declined or its construction
                // failed, hence the null-conditional dispose.
                CurrentProcessor?.Dispose();
                UpdateControls();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Maps a rectangle on an unrotated page of page_size to its place after the page is
        /// turned, swapping width and height for 90 and 270. Rotate_90 sends a point (x, y) to (H −
        /// y, x), and Rotate_270 sends it to (y, W − x). Example on a 100×200 page with X=10, Y=20,
        /// W=30, H=40: Rotate_90 gives X=140, Y=10, W=40, H=30; Rotate_180 gives X=60, Y=140;
        /// Rotate_270 gives X=20, Y=60, W=40, H=30.
        /// </summary>
        private Rectangle RotateRectangleAroundPage(Size page_size, Rectangle rectangle, Rotations rotation)
        {
            Rectangle result;

            switch (rotation)
            {
                case Rotations.Rotate_90:
                    result = new Rectangle(page_size.Height - rectangle.Bottom,
                                           rectangle.Left,
                                           rectangle.Bottom - rectangle.Top,
                                           rectangle.Right - rectangle.Left);
                    break;
                case Rotations.Rotate_180:
                    result = new Rectangle(page_size.Width - rectangle.Right,
                                           page_size.Height - rectangle.Bottom,
                                           rectangle.Right - rectangle.Left,
                                           rectangle.Bottom - rectangle.Top);
                    break;
                case Rotations.Rotate_270:
                    result = new Rectangle(rectangle.Top,
                                           page_size.Width - rectangle.Right,
                                           rectangle.Bottom - rectangle.Top,
                                           rectangle.Right - rectangle.Left);
                    break;
                case Rotations.Rotate_None:
                default:
                    // Rotate_None and any other value return the rectangle unchanged.
                    result = rectangle;
                    break;
            }

            return result;
        }

        private void RotateDataZones(Rotations rotation)
        {
            // Only fields on the current page are turned. The page size is read from the image
            // data on each pass, before RotateImage turns the image.
            foreach (var field in GetFieldsFromPage(_pageNumber))
            {
                field.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height), field.Rectangle, rotation);
            }
        }

        private void RotateGroupZones(Rotations rotation)
        {
            // Same as RotateDataZones, but for group rectangles on the current page.
            foreach (var group in GetGroupsFromPage(_pageNumber))
            {
                group.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height), group.Rectangle, rotation);
            }
        }

        private void RotateOmitZones(Rotations rotation)
        {
            // Same as RotateDataZones, but for omit zones on the current page.
            foreach (var omit in GetOmitZonesFromPage(_pageNumber))
            {
                omit.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height), omit.Rectangle, rotation);
            }
        }

        private void RotateRegoZones(Rotations rotation)
        {
            // Same as RotateDataZones, but for registration points on the current page.
            foreach (var regoPoint in GetRegoPointsFromPage(_pageNumber))
            {
                regoPoint.Rectangle = RotateRectangleAroundPage(new Size(Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height), regoPoint.Rectangle, rotation);
            }
        }

        /// <summary>
        /// Collects OMR fields and opens the OMR settings dialog for them. With a selection, only
        /// selected zones are used. With no selection, all OMR fields on the current page are used,
        /// or on all pages if the user picks that in a multi-page template. The tool mode is
        /// AdjustOMR during the method and is reset to Select in the finally block, also on cancel.
        /// </summary>
        private void AdjustOMRZones()
        {
            List<int> fieldsToChange = new List<int>();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                ChangeMode(ToolMode_Enum.AdjustOMR_Mode);

                List<int> availableOmrFields = new List<int>();
                // Stays true when something is selected or the template has one page, so those
                // cases only consider fields on the current page.
                bool currentPageOnly = true;

                if (SelectedElementCount == 0)
                {
                    if (Main_ImageXView.Image.PageCount > 1)
                    {
                        var dr = CustomMessageBox_Dialog.ShowBasic(_appContext,
                                                                   this,
                                                                   "Adjust OMR zones on which pages?",
                                                                   "C&urrent",
                                                                   "&All Pages",
                                                                   "&Cancel",
                                                                   CustomMessageBox_Dialog.CustomMessageBoxIcons.Question,
                                                                   2,
                                                                   string.Empty,
                                                                   _logger);
                        // Result 0 means the current page and 1 means all pages. Any other result
                        // cancels, and the finally block still resets the mode and cursor.
                        switch (dr)
                        {
                            case 0:
                                // Current page only
                                currentPageOnly = true;
                                break;
                            case 1:
                                // All Page
                                currentPageOnly = false;
                                break;
                            default:
                                _logger.LogInformation("Adjust OMR Zones cancelled by user");
                                return;
                        }
                    }
                }

                // Gathers the Index of each OMR field, limited to the current page unless All
                // Pages was chosen.
                availableOmrFields = _kfi.Fields
                    .Where(f => f.RecognitionType == RecognitionTypes.OMR)
                    .Where(f => !currentPageOnly || (currentPageOnly && f.ZonePageNumber == _pageNumber))
                    .Select(i => i.Index)
                    .ToList();

                if (SelectedElementCount > 0)
                {
                    // Use selected zones only.
                    if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
                    {
                        // First look into the current layer only
                        for (int i = 0; i < CurrentLayer.Elements.Count; i++)
                        {
                            // In data mode, a selected element counts only when its zone ID is
                            // among the OMR fields gathered above, so selected non-OMR zones are
                            // ignored.
                            Element element = CurrentLayer.Elements[i];
                            string zoneText = element.UserString;
                            int zoneID = GetZoneIDFromZoneText(zoneText);

                            if (element.Selected && availableOmrFields.Contains(zoneID))
                            {
                                fieldsToChange.Add(zoneID);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < CurrentLayer.Elements.Count; i++)
                        {
                            Element element = CurrentLayer.Elements[i];
                            string zoneText = element.UserString;
                            int zoneID = GetZoneIDFromZoneText(zoneText);

                            if (element.Selected)
                            {
                                // A G-prefixed key is a group. The number after G is the 1-based
                                // group number, and all of the group's members are added as
                                // 0-based field indexes, without the OMR or page filter used for
                                // other zones. G3, for example, adds the members of
                                // _kfi.OmrGroups[2].
                                if (zoneText.StartsWith("G"))
                                {
                                    // Include each field in the group
                                    if (int.TryParse(zoneText.Substring(1, zoneText.Length - 1), out int groupId))
                                    {
                                        if (groupId > 0)
                                        {
                                            int groupIndex = groupId - 1;
                                            fieldsToChange.AddRange(_kfi.OmrGroups[groupIndex].Members.Select(member => member - 1));
                                        }
                                    }
                                }
                                else if (element.Selected && availableOmrFields.Contains(zoneID))
                                {
                                    fieldsToChange.Add(zoneID);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Use all fields on page!
                    fieldsToChange = availableOmrFields;
                }

                // The same field can appear twice if it is selected both directly and through its
                // group, and the list is passed on as it is. Zones are redrawn only when the
                // dialog returns OK.
                if (fieldsToChange != null && fieldsToChange.Any())
                {
                    using OmrSettings_Form settings_form = new(_appContext, _kfi, fieldsToChange.ToArray(), _imageFilePath, _eventNotifier, _placeholderReplacer, _memoryServices, _logger);

                    if (settings_form.ShowOmrSettingsDialog(this) == DialogResult.OK)
                    {
                        RedrawZones(_currentTemplateMode, true);
                    }

                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no OMR zones selected to adjust.", "No OMR Zones");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                ChangeMode(ToolMode_Enum.Select_Mode);
                this.Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Opens the group settings dialog for all OMR groups when there is at least one. The count
        /// covers every page, not just the current one. Exceptions are logged, and the tool mode is
        /// still reset to Select afterwards.
        /// </summary>
        private void AdjustGroupZones()
        {
            this.Cursor = Cursors.WaitCursor;

            ChangeMode(ToolMode_Enum.AdjustGroup_Mode);
            try
            {
                int groupCount = _kfi.OmrGroups.Count;
                if (groupCount > 0)
                {
                    using GroupSettings_Form group_settings_form = new(_appContext, _logger);
                    group_settings_form.ShowGroupSettingsDialog(this, _kfi, groupCount);
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no Group zones for this page", "No Groups Found");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            ChangeMode(ToolMode_Enum.Select_Mode);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Briefly enters Modify mode while the properties panel is shown for the first selected
        /// element's key, or for an empty key when nothing is selected, then returns to Select
        /// mode.
        /// </summary>
        private void ModifyZone()
        {
            ChangeMode(ToolMode_Enum.Modify_Mode);

            DisplayPropertiesPanel(FirstSelectedElement?.UserString ?? String.Empty);

            ChangeMode(ToolMode_Enum.Select_Mode);
        }

        #endregion

        #region Helper Methods
        private int GetRegoPointCount(int page_number)
        {
            // A non-zero page_number is a 1-based index into TemplatePages.
            return page_number switch
            {
                // 0 gets all
                0 => _kfi.TemplatePages.Sum(page => page.RegistrationPoints.Count),
                _ => _kfi.TemplatePages[page_number - 1].RegistrationPoints.Count,
            };
        }

        /// <summary>
        /// 0 counts every group. Any other value counts the groups whose zone is on that page,
        /// giving 0 for a page without groups.
        /// </summary>
        private int GetGroupZonesCount(int page_number) => page_number switch
        {
            // 0 gets all
            0 => _kfi.OmrGroups.Count,
            _ => _kfi.OmrGroups.Count(group => group.GroupZonePageNumber == page_number),
        };

        /// <summary>
        /// Writes an element's new bounding rectangle back into the configuration entry named by
        /// its key, and updates the zone label. It acts only for KFI templates. Z4 is
        /// _kfi.Fields[3], while the numbers after O and R index the current page's omit zones and
        /// registration points.
        /// </summary>
        private void MoveOrResizeZone(Element element)
        {

            if (_configurationType == TemplateConfigurationTypes.KFI_Type)
            {
                System.Drawing.Rectangle newRectangle = element.BoundingRectangle;
                string zoneKey = element.UserString;
                int recPageNumber = _pageNumber - 1;
                int recIndex;

                switch (ZoneKeyToZoneType(zoneKey))
                {
                    case ZoneType.Data_Zone:
                        // Replace strips the letter, so Z12 parses as 12 and maps to index 11. A
                        // key that is not a letter followed by digits makes int.Parse throw.
                        recIndex = int.Parse(zoneKey.Replace("Z", string.Empty)) - 1;

                        var field = _kfi.Fields[recIndex];
                        field.Rectangle = newRectangle;

                        Zone_Label.ForeColor = DATA_COLOUR;
                        Zone_Label.Text = $"{recIndex + 1}. {field.Name}";
                        break;
                    case ZoneType.Group_Zone:
                        recIndex = int.Parse(zoneKey.Replace("G", string.Empty)) - 1;

                        // When SaveGroupMembers returns false, the user is told that no fields
                        // were found in the area and the group zone is deleted. Otherwise the
                        // group dialog opens for editing.
                        if (SaveGroupMembers(_pageNumber, recIndex, newRectangle))
                        {
                            //open up group edit
                            using KfiOmrGroup_Form group_form = new(_appContext, _logger);
                            group_form.ShowOmrGroupDialog(this, _kfi, recIndex);
                            Zone_Label.ForeColor = Color.Black;
                            Zone_Label.Text = $"{recIndex + 1}. {_kfi.GroupNameOrDefault(recIndex)}";
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("No fields were found in this group area. Removing group.", "Removing group");
                            DeleteKFIZone(element as RectangleTool, false);
                            Zone_Label.Text = String.Empty;
                        }

                        break;
                    case ZoneType.Omit_Zone:
                        recIndex = int.Parse(zoneKey.Replace("O", string.Empty)) - 1;

                        _kfi.TemplatePages[recPageNumber].OmitZones[recIndex].Rectangle = newRectangle;

                        Zone_Label.ForeColor = OMIT_COLOUR;
                        Zone_Label.Text = $"{recIndex + 1}. Omit Region";
                        break;
                    case ZoneType.Rego_Point:
                        recIndex = int.Parse(zoneKey.Replace("R", string.Empty)) - 1;

                        _kfi.TemplatePages[recPageNumber].RegistrationPoints[recIndex].Rectangle = newRectangle;

                        Zone_Label.ForeColor = REGO_COLOUR;
                        Zone_Label.Text = $"{recIndex + 1}. Rego Point";
                        break;
                    // Unknown key types leave both the configuration and the label unchanged.
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Turns a newly drawn rectangle into a registration point on the current page. The point
        /// is added to the page before the editor opens, so the dialog works on it at index Count -
        /// 1. On cancel it is removed again. Either way the image is reloaded, the zones are
        /// redrawn and the scroll position is kept.
        /// </summary>
        private void ConfigureNewRegoPoint(int element_index)
        {
            RectangleTool rectangle = (RectangleTool)CurrentLayer.Elements[element_index];
            rectangle.PenColor = REGO_COLOUR;
            rectangle.BackStyle = BackStyle.External;

            KfiTemplatePageConfiguration template_page_config = _kfi.TemplatePages[_pageNumber - 1];

            // The page's alignment type is switched to registration marks before the dialog opens,
            // and it stays switched if the dialog is cancelled.
            template_page_config.TemplateAlignmentType = TemplateAlignmentTypes.RegistrationMarkAlign;

            using var regopoint_dialog = new KfiRegoPoint_Form(_appContext, _eventNotifier, _logger);
            int alignmentConfidence = 0;

            _logger.LogInformation("Showing KFI Rego Point Form");

            // The viewed image is closed before the editor is shown, and it is reloaded through
            // LoadImageToViewer afterwards.
            CloseViewedImage(Main_ImageXView);

            var new_registration_point = new KfiPointConfiguration
            {
                Rectangle = rectangle.BoundingRectangle
            };
            template_page_config.RegistrationPoints.Add(new_registration_point);

            int regoPointIndex = template_page_config.RegistrationPoints.Count - 1;

            if (regopoint_dialog.ShowRegoPointEditor(
                    this,
                    _pageNumber,
                    _kfi,
                    template_page_config,
                    new_registration_point,
                    regoPointIndex,
                    _itemProgressFactory,
                    _placeholderReplacer,
                    _debugImageFilePath,
                    false,
                    ref alignmentConfidence
                ) == DialogResult.OK)
            {
                int totalRegoPoints = template_page_config.RegistrationPoints.Count;
                // The key number equals the new point's 1-based position, R3 for the third point,
                // which MoveOrResizeZone maps back to index 2.
                string newRegoPointKey = $"R{totalRegoPoints}";
                rectangle.UserString = newRegoPointKey;
                Zone_Label.ForeColor = REGO_COLOUR;
                Zone_Label.Text = $"{totalRegoPoints}. Rego Point";
            }
            else
            {
                // Cancelled, so remove the registration point added above
                template_page_config.RegistrationPoints.Remove(new_registration_point);
                _logger.LogWarning("Registration point creation has been cancelled");
            }

            // The scroll position is read before the reload and set again after the redraw, so the
            // view does not jump.
            System.Drawing.Point pos = Main_ImageXView.ScrollPosition;

            LoadImageToViewer(Rotations.Rotate_None);

            RedrawZones(_currentTemplateMode, true);
            Main_ImageXView.ScrollPosition = pos;
        }

        /// <summary>
        /// Styles a newly drawn rectangle as an omit zone and adds it to the current page without
        /// showing any dialog.
        /// </summary>
        private void ConfigureNewOmitZone(int element_index)
        {
            _logger.LogInformation("Adding Omit Zone");

            RectangleTool rectangle = (RectangleTool)CurrentLayer.Elements[element_index];

            rectangle.PenColor = OMIT_COLOUR;
            rectangle.BackStyle = BackStyle.External;

            var new_omit = new OmitZoneConfiguration
            {
                Rectangle = rectangle.BoundingRectangle
            };

            KfiTemplatePageConfiguration selected_page = _kfi.TemplatePages[_pageNumber - 1];
            selected_page.OmitZones.Add(new_omit);
            // The key is O plus the new 1-based count, matching the O parsing in MoveOrResizeZone.
            // The third omit zone gets O3, which maps back to index 2.
            string newOmitZoneKey = $"O{selected_page.OmitZones.Count}";
            rectangle.UserString = newOmitZoneKey;
            Zone_Label.ForeColor = OMIT_COLOUR;
            Zone_Label.Text = $"{selected_page.OmitZones.Count}. Omit Region";
        }
        #endregion
    }
}
