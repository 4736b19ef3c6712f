/*
 * Lets the user choose, convert, check and view the master form template image of the KFI
 * configuration held in _kfiCopy, and opens the zone editor on it. Browsing converts a non-TIFF
 * source into a temporary multi-page TIFF and may resample it to the stored per-page resolutions
 * via MatchTemplateResolution. It then copies the file into the templates folder under the KFI
 * name, resizes TemplatePages to the new page count, and prompts about zones that fall off each
 * page. The page-number combo box drives display: refilling it selects a page, and its change
 * handler loads that page into the viewer while LoadTemplatePage copies the page settings into the
 * controls. Zone removal walks each list from its last item, so RemoveAt never shifts items still
 * to be visited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Logging;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;

#pragma warning disable CA1822

namespace PriraTor.Desktop.Dialogs;

internal partial class KFI_Form
{
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private void ChooseTemplateBrowse_Button_Click(object sender, EventArgs e)
    {
        DialogResult result = DialogResult.Cancel;

        try
        {
            // The using declaration disposes the dialog when the try block ends, including on the
            // early returns below.
            using var openFileDialog = new OpenFileDialog();
            openFileDialog.Title = @"Browse and select the KFI Master Form";
            openFileDialog.DefaultExt = ".tif";
            openFileDialog.Filter =
                @"All Documents|*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png" +
                @"|TIFF Images|*.tif|PDF Images|*.pdf|BMP Images|*.bmp|GIF Images|*.gif|JPEG Images|*.jpg|JPEG 2000 Images|*.jp2|PNG Images|*.png";
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            // Starts in the configured templates folder; when none is configured, the empty string
            // leaves the dialog on its default start folder.
            openFileDialog.InitialDirectory = AppFolderPaths.KfiTemplates(_appContext) ?? string.Empty;

            result = openFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The wait cursor is reset in the finally block, so every early return below also
                // restores the normal cursor.
                Cursor = Cursors.WaitCursor;

                // The destination name comes from the KFI name, not from the chosen file, and is
                // always .tif because every source ends up as TIFF; a KFI named Invoice gives
                // Invoice.tif in the templates folder, or a bare relative Invoice.tif when no
                // folder is configured.
                string templateFileName = _kfiCopy.Name + ".tif";
                string? newTemplateFilePath = Path.Combine(AppFolderPaths.KfiTemplates(_appContext) ?? string.Empty, templateFileName);
                // Declining the overwrite prompt ends the import before any temporary file is made
                // or any setting is touched.
                if (File.Exists(newTemplateFilePath) &&
                    MessageBox.Show(
                            @"The template file already exists, do you want to replace the file with this new image?",
                            @"Overwrite Existing Template", MessageBoxButtons.YesNo) !=
                    DialogResult.Yes)
                    return;

                // All checks and resampling below work on this temporary copy, so the existing
                // template file stays untouched until the final overwrite.
                var tempTiffFilePath = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(@"tif", _logger);

                if (!openFileDialog.FileName.FileHasExtension(@".tif"))
                {
                    // Intermediate per-page files go into this subfolder of the application temp
                    // folder, which the finally block below deletes.
                    string? tempOutputPath = PathUtil.Combine(new [] { ApplicationInstance.TempFolder, "kfi_import_render" });

                    try
                    {
                        // First pass: the import renderer splits the chosen PDF, JPEG, PNG or
                        // other source into per-page files under tempOutputPath. The progress
                        // factory is wrapped around this window's handle, and the call runs with
                        // no cancellation token.
                        ImportRenderer importRenderer =
                            FallbackImportRendererFactory.Create(_appContext.License, _logger);
                        var importRenderOptions = new ImportRenderOptions
                        {
                            TargetFolderPath = tempOutputPath
                        };

                        string sourceFile = openFileDialog.FileName;
                        var inputDocument = new InputDocument
                        {
                            SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem
                                                              {
                                                                  OriginalLocation = sourceFile
                                                              }, FileSources.FileSystem,
                                                              FileUtil.GetFileSize(sourceFile),
                                                              FileUtil.GetCreationDateTime(sourceFile))
                        };

                        IEnumerable<IFilePageReference> results = importRenderer
                                                                 .RenderDocument(inputDocument, importRenderOptions,
                                                                                 false,
                                                                                 WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(
                                                                                     _itemProgressFactory,
                                                                                     Handle,
                                                                                     _logger),
                                                                                 CancellationToken.None)
                                                                 .Select(rr => rr.OutputFile);
                        // A null or empty page list means the source produced nothing usable, and
                        // the else branch below warns and stops the import.
                        IFilePageReference[]? pages = results?.ToArray();

                        if (pages != null && pages.Any())
                        {
                            var saveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions();
                            var renderPdfOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                            var renderImageOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                            var docRenderOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
                            // Second pass: the per-page files are merged into the single temporary
                            // TIFF. The renderer factory is disposed as soon as that merge ends.
                            using (var renderFactory = new
                                                           ImageDocumentRendererFactory(renderPdfOptions,
                                                               renderImageOptions, saveOptions,
                                                               _logger))
                            {
                                // The folder must exist before it is used as TempBuildFolder;
                                // failure throws, and the outer catch logs it.
                                if (DirectoryUtil.Create(tempOutputPath, _logger) != FileSystemResult.Success)
                                {
                                    throw new DirectoryNotFoundException("Unable to create directory '"
                                                                       + tempOutputPath + "'");
                                }

                                docRenderOptions.TempBuildFolder = tempOutputPath;

                                bool success = DocumentRenderer.Render(pages, tempTiffFilePath, renderFactory,
                                    docRenderOptions, CancellationToken.None, _logger)
                                                               .Success;

                                // A failed merge stops the import with a warning, so no half-built
                                // file reaches the templates folder.
                                if (!success)
                                {
                                    LoggingNotification.LogWarningAndShowUser(
                                        @"Failed to convert the template image to TIF format. Please try a TIF file instead.",
                                        @"Failed to KFI Template Image");
                                    return;
                                }

                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser(
                                @"Failed to convert the template image to TIF format. Please try a TIF file instead.",
                                @"Failed to KFI Template Image");
                            return;
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the conversion, including the early returns and
                        // exceptions, so the intermediate page files never outlive this click.
                        new LoggedSafeDirectoryDeleter(_logger).Delete(tempOutputPath);
                    }
                }
                else
                {
                    // File.Copy without overwrite throws when the destination exists, so any file
                    // already at the generated temp path is deleted first.
                    new LoggedSafeFileDeleter(_logger).Delete(tempTiffFilePath);
                    File.Copy(openFileDialog.FileName, tempTiffFilePath);
                }

                int totalPages = ImageX.NumPages(ImagXpress_Control, tempTiffFilePath);
                // Example: a stored configuration with 3 pages and a new 2-page file asks for
                // confirmation, because page 3 and its zones will be deleted below.
                if (totalPages < _kfiCopy.TemplatePages.Count)
                {
                    // Ask if user wants to continue
                    if (MessageBox.Show(
                            @"The selected template has less pages than the previous template."
                          + "\nContinuing will remove the extra page settings and cause fields located on these pages to be permanently deleted."
                          + "\nContinue?", string.Empty, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        new LoggedSafeFileDeleter(_logger).Delete(tempTiffFilePath);
                        return;
                    }
                }

                // May rewrite the temporary TIFF in place at the stored resolutions. A false
                // result means the user refused resampling or an error was logged, and the import
                // stops after the temp file is removed.
                if (!MatchTemplateResolution(tempTiffFilePath, totalPages, false))
                {
                    new LoggedSafeFileDeleter(_logger).Delete(tempTiffFilePath);
                    return;
                }

                // Read before the copy, since the copy always creates the file; the value decides
                // at the end whether the configuration is saved at once.
                bool templateFileExists = File.Exists(newTemplateFilePath);
                // Overwrite is allowed because the user already confirmed replacing an existing
                // template above.
                File.Copy(tempTiffFilePath, newTemplateFilePath, true);
                new LoggedSafeFileDeleter(_logger).Delete(tempTiffFilePath);

                LoggingNotification.LogInformationAndShowUser(@"The file has been copied to " + newTemplateFilePath);

                _kfiCopy.SetTemplatePath(_appContext, newTemplateFilePath);
                TemplateName_TextBox.Text = newTemplateFilePath;
                ResetTemplate_Button.Enabled = true;

                // Set when DeleteAllZonesOnPage or RemoveInvalidZones reports a removal.
                bool handled = false;

                // A file with more pages than before gets default page configurations appended,
                // one for each extra page.
                while (_kfiCopy.TemplatePages.Count < totalPages)
                {
                    _kfiCopy.TemplatePages.Add(new KfiTemplatePageConfiguration());
                }

                // Trims from the last page. DeleteAllZonesOnPage takes a 1-based page number, so
                // passing Count clears the page about to be removed; with 4 old pages and 2 new
                // ones, pages 4 and then 3 are cleared and dropped.
                while (_kfiCopy.TemplatePages.Count > totalPages)
                {
                    if (DeleteAllZonesOnPage(_kfiCopy.TemplatePages.Count))
                        handled = true;

                    _kfiCopy.TemplatePages.RemoveAt(_kfiCopy.TemplatePages.Count - 1);
                }

                // Validate zones - work from the bottom to top as we may be deleting stuff
                for (int p = _kfiCopy.TemplatePages.Count - 1; p >= 0; p--)
                {
                    // Each page of the final file is loaded only to read its pixel size; the
                    // loader page number is 1-based, hence p + 1.
                    using var tempImage = ImageX.FromFile(ImagXpress_Control, newTemplateFilePath, p + 1);
                    if (RemoveInvalidZones(new Rectangle(0, 0, tempImage.ImageXData.Width, tempImage.ImageXData.Height), p))
                        handled = true;
                }

                RefreshFieldsGridMaintainingScroll();
                RefreshOmrGridMaintainingScroll();

                // Refresh template image on screen
                ImagePath_Label.Text = newTemplateFilePath;
                // Passing false selects the first page, and that selection change reloads the
                // viewer with the new file.
                FillTemplatePageNumberComboBox(false);

                // Update controls
                int currentTemplateTabPage = int.Parse(TemplatePageNumber_ComboBox.Text) - 1;

                // The combo box text is the 1-based page number, so after the refill above it is
                // normally "1", and the first page's stored resolution is shown.
                HR_TextBox.Text = _kfiCopy.TemplatePages[currentTemplateTabPage].HorizontalResolution.ToString();
                VR_TextBox.Text = _kfiCopy.TemplatePages[currentTemplateTabPage].VerticalResolution.ToString();

                PageAlignmentOptions_GroupBox.Visible = true;

                // An immediate save happens only when an existing template was replaced and zones
                // or fields were deleted, so the saved configuration matches the template now on
                // disk; in other cases the changes wait for the form's normal save.
                if (templateFileExists && handled)
                    ApplyAndSaveCurrentKfi();
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation can come from the progress wrapper during the import render.
            _logger.LogInformation(@"Load Template Image cancelled by the user");
        }
        catch (Exception ex)
        {
            // Other failures are only logged; the user gets no message from this handler.
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Checks every omit zone, registration point, OMR group zone and field on one page against
    /// that page's pixel rectangle. For each item that is out of bounds it asks whether to keep it,
    /// so answering No deletes the item. page_index is 0-based for TemplatePages, while groups and
    /// fields store 1-based page numbers, hence the page_index + 1 comparisons. Returns true only
    /// when a field was deleted; other deletions leave it false, and errors are logged and return
    /// false.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private bool RemoveInvalidZones(Rectangle image_boundaries, int page_index)
    {
        int index;
        Rectangle itemBounds;
        bool handled = false;
        try
        {
            // Omit Zones
            index = _kfiCopy.TemplatePages[page_index].OmitZones.Count - 1;
            while (index >= 0)
            {
                OmitZoneConfiguration item = _kfiCopy.TemplatePages[page_index].OmitZones[index];
                // Zones are stored as edges and Rectangle wants a width and height. Left 100, Top
                // 50, Right 300, Bottom 120 gives a 200 by 70 rectangle, which sits inside a
                // 0,0,2480,3508 page; a Right of 2600 would fall outside and trigger the prompt.
                itemBounds = new Rectangle(item.Left, item.Top, item.Right - item.Left, item.Bottom - item.Top);

                // Contains needs the zone fully inside, but a zone whose right or bottom edge
                // equals the image width or height still counts as inside.
                if (!image_boundaries.Contains(itemBounds))
                {
                    if (MessageBox.Show(
                            DeleteZonePromptText(@"Omit Zone", string.Format(@"{0}", index + 1), itemBounds,
                                                 image_boundaries), @"Invalid Zone Location",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        _kfiCopy.TemplatePages[page_index].OmitZones.RemoveAt(index);
                    }
                }

                index--;
            }

            // Rego points
            index = _kfiCopy.TemplatePages[page_index].RegistrationPoints.Count - 1;
            while (index >= 0)
            {
                KfiPointConfiguration item = _kfiCopy.TemplatePages[page_index].RegistrationPoints[index];
                itemBounds = new Rectangle(item.Left, item.Top, item.Right - item.Left, item.Bottom - item.Top);

                if (!image_boundaries.Contains(itemBounds))
                {
                    if (MessageBox.Show(
                            DeleteZonePromptText(@"Rego Point", string.Format(@"{0}", index + 1), itemBounds,
                                                 image_boundaries), @"Invalid Zone Location",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        _kfiCopy.TemplatePages[page_index].RegistrationPoints.RemoveAt(index);
                    }
                }

                index--;
            }

            // OMR Group fields
            index = _kfiCopy.OmrGroups.Count - 1;
            while (index >= 0)
            {
                KfiOmrGroupConfiguration field = _kfiCopy.OmrGroups[index];

                if (field.GroupZonePageNumber == (page_index + 1))
                {
                    itemBounds = new Rectangle(field.GroupZoneLeft, field.GroupZoneTop,
                                               field.GroupZoneRight - field.GroupZoneLeft,
                                               field.GroupZoneBottom - field.GroupZoneTop);

                    if (!image_boundaries.Contains(itemBounds))
                    {
                        if (MessageBox.Show(
                                DeleteZonePromptText(@"Group Zone", _kfiCopy.GroupNameOrDefault(index), itemBounds,
                                                     image_boundaries), @"Invalid Zone Location",
                                MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            if (MessageBox.Show(@"Delete group members as well?", string.Empty, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // Members are 1-based field numbers, deleted from the highest down.
                                foreach (int member_index in (field.Members ?? []).Select(member => member - 1).OrderByDescending(i => i).ToList())
                                {
                                    // DeleteField takes a 0-based index, and deleting the highest
                                    // first keeps each remaining index pointing at the same field.
                                    _kfiCopy.DeleteField(member_index, _logger);
                                }
                            }

                            // The group is removed after its members, and only when the user chose
                            // not to keep it; it is found again by reference, since deleting all its
                            // members may have removed it.
                            int group_index = _kfiCopy.OmrGroups.IndexOf(field);
                            if (group_index > -1)
                            {
                                _kfiCopy.DeleteGroup(group_index, _logger);
                            }
                        }
                    }
                }

                index--;
            }

            // Fields
            index = _kfiCopy.Fields.Count - 1;
            while (index >= 0)
            {
                KfiFieldConfiguration field = _kfiCopy.Fields[index];

                if (field.ZonePageNumber == (page_index + 1))
                {
                    itemBounds = new Rectangle(field.ZoneLeft, field.ZoneTop,
                                               field.ZoneRight - field.ZoneLeft, field.ZoneBottom - field.ZoneTop);

                    if (!image_boundaries.Contains(itemBounds))
                    {
                        if (MessageBox.Show(
                                DeleteZonePromptText(@"Field", field.Name, itemBounds, image_boundaries),
                                @"Invalid Zone Location", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            _kfiCopy.DeleteField(index, _logger);
                            handled = true;
                        }
                    }
                }

                index--;
            }

            return handled;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Builds the multi-line prompt used by RemoveInvalidZones. Right and Bottom come from the
    /// rectangle, so they equal the stored zone edges. Only width and height are given for the
    /// image because its rectangle starts at 0,0. The text ends with a keep question, so callers
    /// treat No as delete.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private string DeleteZonePromptText(string zone_type, string zone_name, Rectangle zone_boundaries,
        Rectangle image_boundaries)
    {
        return string.Format(
            @"{0} '{1}' is outside the image boundaries:" + "\n\n" + @"Zone:" + "\n\t" + @"Left: {2}" +
            "\n\t" + @"Top: {3}" + "\n\t" + @"Right: {4}" + "\n\t" + @"Bottom: {5}" + "\n\n" + @"Image:" +
            "\n\t" + @"Width: {6}" + "\n\t" + @"Height: {7}" + "\n\n" + @"Do you want to keep it?",
            zone_type, zone_name, zone_boundaries.Left, zone_boundaries.Top, zone_boundaries.Right,
            zone_boundaries.Bottom, image_boundaries.Width, image_boundaries.Height);
    }

    /// <summary>
    /// Removes, without prompting, everything anchored to one 1-based page: that page's omit zones
    /// and registration points, plus every OMR group and field whose page number matches. Returns
    /// true if at least one item went, and false when the page had nothing or an error was logged.
    /// The caller removes the page entry itself afterwards.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private bool DeleteAllZonesOnPage(int page_number)
    {
        bool handled = false;

        try
        {
            // Clear omit zones
            int count = _kfiCopy.TemplatePages[page_number - 1].OmitZones.Count;
            if (count > 0)
            {
                // Removes the items one at a time from the last index down.
                for (int index = count - 1; index >= 0; index--)
                {
                    _kfiCopy.TemplatePages[page_number - 1].OmitZones.RemoveAt(index);
                }

                handled = true;
            }

            // Clear rego points
            count = _kfiCopy.TemplatePages[page_number - 1].RegistrationPoints.Count;
            if (count > 0)
            {
                for (int index = count - 1; index >= 0; index--)
                {
                    _kfiCopy.TemplatePages[page_number - 1].RegistrationPoints.RemoveAt(index);
                }

                handled = true;
            }

            // Clear OMR Groups
            count = _kfiCopy.OmrGroups.Count;
            if (count > 0)
            {
                // Walking down keeps the indices not yet visited valid while each DeleteGroup call
                // shortens the list; groups on other pages are skipped.
                for (int index = count - 1; index >= 0; index--)
                {
                    if (_kfiCopy.OmrGroups[index].GroupZonePageNumber == page_number)
                    {
                        _kfiCopy.DeleteGroup(index, _logger);
                        handled = true;
                    }
                }
            }

            // Clear fields
            count = _kfiCopy.Fields.Count;
            if (count > 0)
            {
                for (int index = count - 1; index >= 0; index--)
                {
                    if (_kfiCopy.Fields[index].ZonePageNumber == page_number)
                    {
                        _kfiCopy.DeleteField(index, _logger);
                        handled = true;
                    }
                }
            }

            return handled;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Compares the dpi of each page in the imported TIFF with the stored resolution of the
    /// matching template page, and when they differ rewrites the file in place at the stored
    /// resolutions. Returns false when the user declines resampling or an error is logged. Returns
    /// true otherwise, including when nothing needed checking. is_debug_image only changes the
    /// wording of the prompt.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private bool MatchTemplateResolution(string imported_file_path, int page_count, bool is_debug_image)
    {
        bool needToResample = false;
        float tempHorizontal;
        float tempVertical;
        KfiTemplatePageConfiguration tempPage;
        int tempPageIndex;
        string tempFilePath;
        bool success = true;

        try
        {
            // Check if the import image resolution and the template resolution are different
            if (Template_ImageXView.Image != null && _kfiCopy.TemplatePages.Count > 0 && File.Exists(imported_file_path) && _kfiCopy.Fields.Count > 0)
            {
                var importedImage = ImageX.FromFile(ImagXpress_Control, imported_file_path);

                try
                {
                    // With inch units the resolution dimensions read directly as dots per inch.
                    importedImage.Resolution.Units = GraphicsUnit.Inch;

                    for (int pageNumber = 1; pageNumber <= page_count; pageNumber++)
                    {
                        importedImage.Page = pageNumber;
                        // Rounded to whole dpi before comparing, so 299.6 reads as 300 and matches
                        // a stored 300.
                        tempHorizontal = (int)Math.Round(importedImage.Resolution.Dimensions.Width);
                        tempVertical = (int)Math.Round(importedImage.Resolution.Dimensions.Height);

                        // Pages beyond the stored page list, and pages whose stored resolution is
                        // zero, have nothing to compare against and are skipped.
                        if (pageNumber <= _kfiCopy.TemplatePages.Count)
                        {
                            tempPageIndex = pageNumber - 1;
                            tempPage = _kfiCopy.TemplatePages[tempPageIndex];

                            if (tempPage.HorizontalResolution != 0 && tempPage.VerticalResolution != 0)
                            {
                                if (tempHorizontal != tempPage.HorizontalResolution ||
                                    tempVertical != tempPage.VerticalResolution)
                                {
                                    // A non-empty template name means a template is already in
                                    // use, so the user is asked: Yes resamples and No fails the
                                    // import. With no template name the file is resampled without
                                    // asking. Example: an imported 200x200 dpi page against a
                                    // stored 300x300 shows both values.
                                    if (!string.IsNullOrEmpty(TemplateName_TextBox.Text))
                                    {
                                        if (MessageBox.Show(
                                                string.Format(
                                                    @"{0} image cannot be loaded as is. Its resolution ({1}x{2} dpi) is different to the existing template image resolution ({3}x{4} dpi)." +
                                                    "\n\n" +
                                                    @"If you want to convert the new template image resolution during the import process to match the existing template image ({5}x{6} dpi) then click YES." +
                                                    "\n\n" +
                                                    @"Otherwise press NO to stop the import of the new template image. You could then use the Resize button on the KFI admin form, Template tab to resize the existing template resolution to {7}x{8} dpi, and then try re-importing the new template image again.",
                                                    is_debug_image ? "The Debug" : "The new Template", tempHorizontal,
                                                    tempVertical, tempPage.HorizontalResolution,
                                                    tempPage.VerticalResolution, tempPage.HorizontalResolution,
                                                    tempPage.VerticalResolution, tempHorizontal,
                                                    tempVertical), string.Empty, MessageBoxButtons.YesNo) ==
                                            DialogResult.Yes)
                                        {
                                            needToResample = true;
                                            break;
                                        }
                                        else
                                        {
                                            needToResample = false;
                                            success = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // This path does not break itself, but the check just
                                        // below ends the loop on the same pass.
                                        needToResample = true;
                                    }
                                }
                            }
                        }

                        // The first mismatch decides; the resampling below then treats every page,
                        // not just the mismatched one.
                        if (needToResample)
                            break;
                    }
                }
                finally
                {
                    // The probe image is disposed even when the prompt or the page reads throw.
                    importedImage?.Dispose();
                }

                // Resample the image here
                if (needToResample)
                {
                    tempFilePath = PathUtil.GenerateTempFilePathInTempFolder(@"tif");
                    new LoggedSafeFileDeleter(_logger).Delete(tempFilePath);

                    // The viewer's image is closed before the file is reopened and later replaced.
                    CloseViewedImage(Template_ImageXView);

                    LoadOptions loadOptions = new LoadOptions();
                    using (ImageX importImage = ImageX.FromFile(ImagXpress_Control, imported_file_path, loadOptions))
                    {
                        importImage.Resolution.Units = GraphicsUnit.Inch;
                        using (var myProcessor = new Processor(ImagXpress_Control, importImage))
                        {
                            // Every page is written to tempFilePath in order, with multipage TIFF
                            // options chosen for each page from its bit depth; pages beyond the
                            // stored page list are saved at their own resolution.
                            for (int pageNumber = 1; pageNumber <= page_count; pageNumber++)
                            {
                                tempPageIndex = pageNumber - 1;
                                importImage.Page = pageNumber;

                                if (pageNumber <= _kfiCopy.TemplatePages.Count)
                                {
                                    var currTemplatePage = _kfiCopy.TemplatePages[tempPageIndex];

                                    var currDpi = new Dpi
                                    {
                                        Horizontal = currTemplatePage.HorizontalResolution,
                                        Vertical = currTemplatePage.VerticalResolution
                                    };

                                    // Passes the stored page dpi for both dpi arguments before the
                                    // page is saved.
                                    ResolutionChanger.EnsureImageResolutionIsWithinRange(
                                        myProcessor, currDpi, currDpi, _logger);
                                }

                                var saveSpecificOptions = ImageDocumentRenderUtil.FallbackMultipageTiffSaveOptions();
                                var saveOptions =
                                    saveSpecificOptions.SelectSaveOptions(new BitDepthForSaving(importImage).Query());
                                importImage.Save(tempFilePath, saveOptions);
                            }
                        }
                    }

                    // The imported file is replaced only if the resampled file was actually
                    // written; the caller keeps using the same path afterwards.
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(imported_file_path);
                        File.Move(tempFilePath, imported_file_path);
                    }
                }
            }

            return success;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Rebuilds the page list as "1" up to the page count and reselects a page: the current one
    /// when remember_selected is true and it is valid, otherwise the first, clamped to the last
    /// item. Example: current index 5 with 3 pages while remembering gives index 2. With no pages
    /// the index becomes -1 and nothing is selected.
    /// </summary>
    private void FillTemplatePageNumberComboBox(bool remember_selected)
    {
        int currentIndex = CurrentPageIndex;

        if (currentIndex < 0 || !remember_selected)
        {
            currentIndex = 0;
        }

        // Clearing resets the selection, so assigning a page index below raises
        // SelectedIndexChanged, which loads that page.
        TemplatePageNumber_ComboBox.Items.Clear();
        while (TemplatePageNumber_ComboBox.Items.Count < _kfiCopy.TemplatePages.Count)
        {
            TemplatePageNumber_ComboBox.Items
                                       .Add((TemplatePageNumber_ComboBox.Items.Count + 1).ToString());
        }

        if (currentIndex >= TemplatePageNumber_ComboBox.Items.Count)
        {
            currentIndex = TemplatePageNumber_ComboBox.Items.Count - 1;
        }

        TemplatePageNumber_ComboBox.SelectedIndex = currentIndex;
    }

    /// <summary>
    /// Loads the selected page of the template, or of the debug image when one is set, into the
    /// viewer and refreshes the page controls; an empty page list does nothing.
    /// </summary>
    private void TemplatePageNumber_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if (TemplatePageNumber_ComboBox.Items.Count > 0)
            {
                //set the data changed flag
                if (!_kfiChanged)
                {
                    // This branch runs when _kfiChanged was clear, and the page change marks the
                    // settings as changed. When _kfiChanged was set, the else branch clears it, so
                    // that one selection change leaves the settings flag alone.
                    _kfiSettingsChanged = true;
                }
                else
                {
                    _kfiChanged = false;
                }

                Cursor = Cursors.WaitCursor;

                string templateFilePath;
                var loadOptions = new LoadOptions();

                //get width and height of the picturebox and multiply them by 8 to get the max image size
                loadOptions.Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8);
                // Example: a 400 by 300 viewer caps the loaded image at 3200 by 2400 pixels, with
                // the aspect ratio kept and antialiased downsizing.
                loadOptions.MaintainAspectRatio = true;
                loadOptions.LoadResizeAntiAlias = true;

                // A debug image, when set, takes precedence over the stored template.
                if (!string.IsNullOrEmpty(_debugImageFilePath))
                {
                    templateFilePath = _debugImageFilePath;
                }
                else
                {
                    templateFilePath = _kfiCopy.GetTemplatePath(_appContext);
                }

                // A null path becomes an empty string, which File.Exists reports as missing.
                if (File.Exists(templateFilePath ?? string.Empty))
                {
                    // The previous image is closed before the viewer gets the new one.
                    CloseViewedImage(Template_ImageXView);

                    // CurrentPageIndex is 0-based and the loader page number is 1-based.
                    Template_ImageXView.Image =
                        ImageX.FromFile(ImagXpress_Control, templateFilePath, CurrentPageIndex + 1, loadOptions);
                    Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

                    // The page's resolution values are stored from the fresh image before
                    // LoadTemplatePage reads them into the controls.
                    SaveTemplatePageResolutionValues();
                    LoadTemplatePage();
                }
                else
                {
                    // The controls are still filled from the stored configuration even though no
                    // image could be shown.
                    LoadTemplatePage();
                    // Only the first miss shows a dialog; later misses are logged only, so paging
                    // through a missing template does not raise a dialog for every page.
                    if (!_templateMissingWarningShown)
                    {
                        LoggingNotification.LogWarningAndShowUser(@"A template file could not be located at '"
                                                                + templateFilePath
                                                                +
                                                                "'\n\n" +
                                                                @"Please verify that the file is in the correct path, or reload the image.",
                            "Skipping Template Load");
                        _templateMissingWarningShown = true;
                    }
                    else
                    {
                        _logger.LogWarning(@"A template file could not be located at '" + templateFilePath + "'\n\n" +
                                           @"Please verify that the file is in the correct path, or reload the image.");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Copies the current page's alignment choice, resolution and minimum point counts into the
    /// option controls. A stored OCR alignment shows as None and is logged, but the stored value is
    /// not changed here, and an unknown value leaves the radio buttons as they were. When the
    /// stored resolution is not positive and an image is loaded, the values are refreshed from the
    /// viewer image, and the minimum point boxes keep their previous text.
    /// </summary>
    private void LoadTemplatePage()
    {
        try
        {
            PageAlignmentOptions_GroupBox.Enabled = true;

            int pageIndex = CurrentPageIndex;

            KfiTemplatePageConfiguration tempPage = _kfiCopy.TemplatePages[pageIndex];
            switch (tempPage.TemplateAlignmentType)
            {
                case TemplateAlignmentTypes.TemplatePageAlignmentNone:
                    AlignmentNone_RadioButton.Checked = true;
                    break;
                case TemplateAlignmentTypes.TemplatePageAlignmentUseOcr:
                    _logger.LogWarning(
                        @"Template page alignment by OCR is no longer supported, selecting None instead");
                    AlignmentNone_RadioButton.Checked = true;
                    break;
                case TemplateAlignmentTypes.TemplatePageAlignmentUseRegoPoints:
                    AlignmentUseRegoPoints_RadioButton.Checked = true;
                    break;
                default:
                    break;
            }

            // Stored values are shown as they are when both are positive, or when no image is
            // loaded to recalculate from; in that case zero values are shown.
            if ((tempPage.HorizontalResolution > 0 && tempPage.VerticalResolution > 0) ||
                (Template_ImageXView.Image == null && tempPage != null))
            {
                HR_TextBox.Text = tempPage.HorizontalResolution.ToString();
                VR_TextBox.Text = tempPage.VerticalResolution.ToString();
                MinimumPointsRequired_TextBox.Text = tempPage.MinimumPoints.ToString();
                MinimumFormRecognitionPoints_TextBox.Text =
                    tempPage.MinimumFormRecognitionPoints.ToString();
            }
            else
            {
                _logger.LogWarning(
                    string.Format(@"Invalid resolution value detected: HR: {0} VR: {1}" + "\n" +
                                  @" Recalculating values: HR: {2} VR: {3}",
                        tempPage.HorizontalResolution, tempPage.VerticalResolution,
                        Template_ImageXView.Image.HorizontalResolution,
                        Template_ImageXView.Image.VerticalResolution));

                // The text boxes show the page's values as they stand after this call.
                SaveTemplatePageResolutionValues();
                HR_TextBox.Text = tempPage.HorizontalResolution.ToString();
                VR_TextBox.Text = tempPage.VerticalResolution.ToString();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// After confirmation, detaches the template. It clears the stored path and resets every
    /// field's zone to an empty rectangle on page 1 with zero margins and rows, then clears the
    /// registration points and omit zones on every page. Template pages, their resolutions and OMR
    /// groups are kept. The text box then shows whatever GetTemplatePath returns for the cleared
    /// path.
    /// </summary>
    private void ResetTemplate_Button_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show(@"Are you sure you want to reset the template filename?", string.Empty,
                MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            _kfiCopy.TemplatePath = null;

            for (int index = 0; index < _kfiCopy.Fields.Count; index++)
            {
                KfiFieldConfiguration tempField = _kfiCopy.Fields[index];
                tempField.UseZoneAsImage = false;
                tempField.ZoneCoordinates = true;
                tempField.Rectangle = new Rectangle();
                tempField.ZonePageNumber = 1;
                tempField.ZonePageLeftMargin = 0;
                tempField.ZonePageTopMargin = 0;
                tempField.RowsInZone = 0;
            }

            for (int p = 0; p < _kfiCopy.TemplatePages.Count; p++)
            {
                KfiTemplatePageConfiguration tempPage = _kfiCopy.TemplatePages[p];
                tempPage.RegistrationPoints.Clear();
                tempPage.OmitZones.Clear();
            }

            TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext) ?? string.Empty;
            ChooseTemplateBrowse_Button.Enabled = true;
            ResetTemplate_Button.Enabled = false;
            PageAlignmentOptions_GroupBox.Visible = false;
        }
    }

    /// <summary>
    /// Opens the zone editor on the debug image when one is set, otherwise on the stored template,
    /// once the file is confirmed to exist; a missing file only shows a warning.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private void DefineTemplate_Button_Click(object sender, EventArgs e)
    {
        bool proceed = true;
        string filePath = string.Empty;
        if (string.IsNullOrEmpty(_debugImageFilePath))
        {
            filePath = _kfiCopy.GetTemplatePath(_appContext);
            // A null template path counts as a missing file.
            if (!File.Exists(filePath ?? string.Empty))
            {
                LoggingNotification.LogWarningAndShowUser(
                    @"The template file '" + filePath + "' can no longer be found." + "\n" +
                    @"Please browse to find the template file.", string.Empty);

                proceed = false;
            }
        }
        else
        {
            filePath = _debugImageFilePath;
            if (!File.Exists(filePath))
            {
                LoggingNotification.LogWarningAndShowUser(
                    @"The debug file '" + filePath + @"' can no longer be found.", string.Empty);

                proceed = false;
            }
        }

        if (proceed)
        {
            ShowTemplateForm(filePath);
        }
    }

    /// <summary>
    /// Opens DefineZones_Form modally on a deep clone of the configuration, so cancelling leaves
    /// _kfiCopy untouched. On OK the edited clone is cloned again into _kfiCopy and the settings
    /// are reloaded. The page number goes in and comes out by ref, 1-based, and is selected in the
    /// combo box afterwards whether or not the dialog was accepted.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement",
        Justification = "Strings to be localized at a later date. The user will only see them on errors.")]
    private void ShowTemplateForm(string template_file_path)
    {
        try
        {
            int newPageIndex = CurrentPageIndex + 1;
            string coordinates = @"0,0,0,0";

            // Saving first means the clone handed to the dialog includes pending edits on the
            // current tab.
            SaveCurrentTab();
            SaveKFI(false);
            
            // The window effect lasts while the dialog is open and ends when the using block
            // disposes it, after the dialog itself.
            using (new TransparentWindowEffect(Handle))
            using (var defineTemplateForm = new DefineZones_Form(_appContext, _eventNotifier, _memoryServices, _logger))
            {
                var currentKfiCopy = _kfiCopy.DeepClone();

                // A field is passed only when _currentField falls within 0 and the last field
                // index; otherwise the dialog gets null.
                KfiFieldConfiguration? currentField = _currentField.IsBetweenMinMax(0, currentKfiCopy.Fields.Count - 1)
                                                          ? currentKfiCopy.Fields[_currentField]
                                                          : null;

                PlaceholderReplacer? placeholderReplacer = GetPlaceholderReplacer(currentKfiCopy);

                DialogResult result =
                    defineTemplateForm.ShowDialog(this, TemplateConfigurationTypes.KFI_Type, false, currentKfiCopy,
                        currentField, ref newPageIndex, template_file_path, ref coordinates,
                        _debugImageFilePath, placeholderReplacer, _itemProgressFactory, _activeViewerDocument);

                if (result == DialogResult.OK)
                {
                    // Cloning again keeps _kfiCopy from sharing objects with the copy the dialog
                    // edited.
                    _kfiCopy = currentKfiCopy.DeepClone();
                    ReloadSettings();
                }
            }

            BringToFront();
            // Selecting by text moves to the page number the dialog returned, which reloads that
            // page.
            TemplatePageNumber_ComboBox.SafeComboBoxTextSelect(newPageIndex.ToString());
        }
        catch (Exception ex)
        {
            // On an error, the form is neither brought to the front nor moved to another page; the
            // error is only logged.
            _logger.LogError(ex, ex.ToString());
        }
    }
}
