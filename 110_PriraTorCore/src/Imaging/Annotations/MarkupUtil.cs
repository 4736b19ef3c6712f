/*
 * Burns annotation layers into raster page pixels, draws markup text and audit stamps onto pages,
 * and redacts OCR text that matches search patterns. Every path works through a NotateWorkspace: a
 * page image is put into its view, annotation elements are added to or loaded into its
 * NotateXpress layers, then Layers.Brand draws them into the pixels at a chosen bit depth and the
 * layers are cleared before the next page. Branding first reads the image's annotation tag, brands
 * only visible layers, and writes the surviving hidden layers back to the tag. Markup and
 * redaction add TextTool or RectangleTool elements and hand the branded page to an output handler
 * or save it to a temporary file. Most public entry points catch exceptions, log them and report
 * failure through a result object or a false return rather than throwing.
 */
using OcrRegexSearch = PriraTor.Discovery.OcrRegexSearch;
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Imaging.Annotations.OutputHandlers;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Kfis.Placeholders;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Discovery;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Discovery.RegexFind;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.IO;
using PriraTor.Ocr;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using PriraTor.Placeholders;
using PriraTor.Recognition.Discovery;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

#nullable enable

namespace PriraTor.Core.Imaging.Annotations;

/// <summary>
/// Performs notate xpress annotation right color branding.
/// </summary>
public static class MarkupUtil
{
    /// <summary>
    /// Burns the visible annotations of image into its pixels using a temporary workspace, and
    /// writes the remaining annotations back to the image tag.
    /// </summary>
    // Added for the build: callers with no page text to hand (thumbnails) leave the extractor out.
    public static BrandAnnotationsResult BrandAnnotations(ImagXpress imagxpress, ImageX image, BrandAnnotationsOptions options, ILogger logger)
        => BrandAnnotations(imagxpress, image, options, null, logger);

    /// <summary>
    /// Creates a workspace for this one call and runs the private overload inside it. The extractor
    /// is a factory rather than an instance: it is called only when an element's text must be
    /// captured, so pages without such elements never build one.
    /// </summary>
    public static BrandAnnotationsResult BrandAnnotations(
            ImagXpress imagxpress,
            ImageX image,
            BrandAnnotationsOptions options,
            Func<IPageTextExtraction>? text_extractor,
            ILogger logger)
    {
        // The workspace is disposed when this block exits, on a normal return and on an exception
        // alike, so it does not outlive a single branding call; batch callers use the private
        // overload to share one workspace instead.
        using (var notate_workspace = new NotateWorkspace(imagxpress, false))
        {
            return BrandAnnotations(
                notate_workspace,
                image,
                options,
                text_extractor,
                logger);
        }
    }

    /// <summary>
    /// Wraps the byte-array branding with reading and writing of the image's annotation tag.
    /// Exceptions from any step, including the tag read, are logged and turned into a Failed result
    /// carrying only the message, so callers test Outcome and never see the exception.
    /// </summary>
    private static BrandAnnotationsResult BrandAnnotations(
            NotateWorkspace notate_workspace,
            ImageX image,
            BrandAnnotationsOptions options,
            Func<IPageTextExtraction>? lazy_text_extractor,
            ILogger logger)
    {
        try
        {
            var annotation_tag_rw = new ImageXAnnotationTagReaderWriter(image);

            // The tag data may be null or empty; both cases load no annotations further down,
            // which leads to a Skipped result and leaves the tag untouched.
            var annotation_tag_data = annotation_tag_rw.Read();

            // Brand changes the pixels of this same image object; the result carries the list of
            // branded elements and the serialized annotations that remain afterwards.
            var results = BrandAnnotationsFromByteArray(
                notate_workspace,
                image,
                annotation_tag_data,
                options,
                lazy_text_extractor,
                logger);

            // The tag is rewritten only when branding completed, using the data the result
            // carries.
            if (results.Outcome == BrandAnnotationsOutcome.Completed)
            {
                // When no layer survives branding, AnnotationData is an empty array, so the tag is
                // written with empty data rather than keeping the annotations that were just
                // burned in.
                annotation_tag_rw.Write(results.AnnotationData);
            }

            return results;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            // A failed result has no BrandedAnnotations or AnnotationData set, which is why the
            // tag write above is guarded by the Completed check.
            return new()
            {
                Outcome = BrandAnnotationsOutcome.Failed,
                ErrorMessage = ex.Message
            };
        }
    }

    /// <summary>
    /// Loads annotation bytes into the workspace, records and adjusts every element of each visible
    /// layer, brands those layers into the image and serializes whatever layers remain. The image
    /// is attached to the workspace view only for the length of the call. Returns Skipped when no
    /// visible layer holds any element, otherwise Completed; exceptions are left to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal static BrandAnnotationsFromByteArrayResult BrandAnnotationsFromByteArray(
            this NotateWorkspace notate_workspace,
            ImageX image,
            byte[]? annotation_data,
            BrandAnnotationsOptions options,
            Func<IPageTextExtraction>? lazy_text_extractor,
            ILogger logger)
    {
        try
        {
            // The workspace can be reused across pages, so each call resets the control state
            // before loading: loading and saving through ImagXpress are turned off so annotations
            // come only from annotation_data, and the Clear below drops layers left by the
            // previous page.
            var notate_xpress = notate_workspace.NotateXpress;

            notate_xpress.ImagXpressLoad = false;
            notate_xpress.ImagXpressSave = false;
            notate_xpress.InteractMode = AnnotationMode.Interactive;
            notate_xpress.Layers.Clear();
            notate_xpress.TextToolArrows = false;

            // AutoImageDispose is off so that replacing the view's image, or nulling it in the
            // finally block, leaves the caller's image alive; the caller keeps ownership of image.
            notate_workspace.ImageXView.AutoImageDispose = false;
            notate_workspace.ImageXView.Image = image;

            // A null or zero-length array loads nothing; with no layers the loop adds no entries
            // and the method returns Skipped.
            if (annotation_data != null)
            {
                if (annotation_data.Length > 0)
                {
                    var al = new AnnotationLoader(notate_xpress);

                    al.FromByteArray(annotation_data);
                }
            }

            // The image info supplies the DPI for the capture padding, the bounds for clipping,
            // the colour flag and the starting bit depth for branding.
            var image_info = image.GetImageInfo(logger);

            // Visible layers are collected here and removed from Layers only after Brand has drawn
            // them; hidden layers are never added and so survive into the saved annotation data.
            var annotations_to_remove = new List<Layer>();

            var branded_annotations = new List<BrandedAnnotationInfo>();

            // Becomes true when any element of a visible layer has a colour other than pure black
            // or pure white, even if that element is later converted to monochrome.
            bool has_colour_annotations = false;

            int layer_index = 0;

            foreach (Layer layer in notate_xpress.Layers)
            {
                // With ShowAllLayers every layer is made visible, so hidden layers are branded and
                // removed too and nothing is left to write back.
                if (options.ShowAllLayers)
                {
                    layer.Visible = true;
                }

                // A visible layer with no elements is still queued for removal but adds nothing to
                // branded_annotations, so a page whose only visible layers are empty returns
                // Skipped and keeps those layers.
                if (layer.Visible)
                {
                    annotations_to_remove.Add(layer);

                    // Selection is cleared on each element of a layer before it is branded,
                    // leaving unselected every element that Brand draws.
                    UnselectLayerElements(layer);

                    foreach (Element element in layer.Elements)
                    {
                        // One record per element, taken before any colour or back style change, so
                        // Type and Area describe the element as loaded.
                        var branded_annotation_info = new BrandedAnnotationInfo()
                        {
                            Type = GetElementTypeName(element),
                            Area = element.BoundingRectangle
                        };

                        bool has_bg = false;

                        // Forcing opacity runs before the back style is read below, so for
                        // rectangle, stamp and text elements the recorded BackStyle reflects the
                        // forced value, which ConvertToBackStyle maps to OpaqueWithCurrentColor.
                        if (options.ForceOpaqueBackground)
                        {
                            ForceElementBackStyleToOpaque(element);
                        }

                        // Only rectangle, stamp and text elements count as having a background;
                        // stamp and text elements also record their text as the ReasonCode. Other
                        // element types keep a default BackStyle and never have text captured
                        // beneath them.
                        if (element is RectangleTool rt)
                        {
                            branded_annotation_info.BackStyle = ConvertToBackStyle(rt.BackStyle);

                            has_bg = true;
                        }
                        else if (element is StampTool st)
                        {
                            branded_annotation_info.BackStyle = ConvertToBackStyle(st.BackStyle);
                            branded_annotation_info.ReasonCode = st.Text;

                            has_bg = true;
                        }
                        else if (element is TextTool tt)
                        {
                            branded_annotation_info.BackStyle = ConvertToBackStyle(tt.BackStyle);
                            branded_annotation_info.ReasonCode = tt.Text;

                            has_bg = true;
                        }

                        // Captured text is the page text under the element's area, padded and
                        // clipped to the image as computed below.
                        if (has_bg && options.CaptureRedactedText)
                        {
                            // Padding is 0.05 inch on each side in pixels: at 300 dpi that is
                            // Convert.ToInt32(15.0) = 15, at 200 dpi it is 10.
                            var hpad = Convert.ToInt32(0.05 * image_info.Dpi.Horizontal);
                            var vpad = Convert.ToInt32(0.05 * image_info.Dpi.Vertical);

                            // Inflate grows every side by the padding, so a 100x40 box at (50,60)
                            // with 15-pixel padding becomes 130x70 at (35,45).
                            var zone = Rectangle.Inflate(element.BoundingRectangle, hpad, vpad);
                            // Clipping to the image keeps the zone inside the page; an element
                            // that lies wholly outside the image yields an empty rectangle and no
                            // text is extracted.
                            zone = Rectangle.Intersect(zone, new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight));

                            if (!zone.IsEmpty)
                            {
                                // With no extractor the element is still recorded, just with no
                                // RedactedText. The factory is called once for every qualifying
                                // element; this method keeps no extractor between elements.
                                if (lazy_text_extractor != null)
                                {
                                    var extractor = lazy_text_extractor();

                                    branded_annotation_info.RedactedText = extractor.ExtractText(image, zone);
                                }
                            }
                        }

                        // The colour test runs before any conversion. Conversion needs colour
                        // disallowed and a colour image, while the bit-depth raise further down
                        // needs colour allowed and a non-colour image, so the two never apply to
                        // the same run.
                        if (IsElementColoured(element))
                        {
                            has_colour_annotations = true;

                            // On a non-colour image with colour disallowed, coloured elements keep
                            // their colours here and are branded at the image's own bit depth.
                            if (!options.AllowColour)
                            {
                                if (image_info.IsColour)
                                {
                                    // Convert this annotation to monochrome
                                    ConvertElementColoursToBlackAndWhite(element);
                                }
                            }
                        }

                        branded_annotations.Add(branded_annotation_info);
                    }
                }

                layer_index++;
            }

            // Nothing was branded, so the caller leaves the annotation tag unchanged and nothing
            // is removed from the layers.
            if (!branded_annotations.Any())
            {
                return new()
                {
                    Outcome = BrandAnnotationsOutcome.Skipped
                };
            }

            // Branding normally keeps the image's depth. Example: a 1-bit page carrying a red
            // annotation with AllowColour set is branded at 24 bpp; the same page with colour
            // disallowed stays at 1 bpp; a 24 bpp colour page always stays at 24.
            int branding_bpp = image_info.ImageBPP;

            if ((!image_info.IsColour) && options.AllowColour && has_colour_annotations)
            {
                branding_bpp = 24;
            }

            logger.LogDebug($"Branding image at {branding_bpp} bits per pixel");

            // Brand runs once for the whole layer collection at the chosen depth, after every
            // visible element has been adjusted.
            notate_xpress.Layers.Brand(branding_bpp);

            // Removing the branded layers keeps them from being saved a second time as annotations
            // over pixels that already show them.
            foreach (Layer annotation in annotations_to_remove)
            {
                notate_xpress.Layers.Remove(annotation);
            }

            // NOTE: we used to return the byte array even if Layers.Count == 0, but 
            // that caused issues with ImageRead plugin, so now we set it to empty 
            annotation_data = [];

            // Only layers that were not visible survive to here; they are serialized in
            // NotateXpress format with their user data. With no layers the result carries the
            // empty array set just above.
            if (notate_xpress.Layers.Count > 0)
            {
                annotation_data = notate_xpress.Layers.SaveToByteArray(
                    new()
                    {
                        AllLayers = true,
                        AnnType = AnnotationType.NotateXpress,
                        PreserveWangLayers = false,
                        SaveUserData = true
                    });
            }

            // Completed carries both the per-element records and the remaining annotation bytes,
            // which the tag-writing overload stores back on the image.
            return new BrandAnnotationsFromByteArrayResult()
            {
                Outcome = BrandAnnotationsOutcome.Completed,
                BrandedAnnotations = branded_annotations,
                AnnotationData = annotation_data
            };
        }
        finally
        {
            // The image is detached from the view on every exit, including a Skipped return or an
            // exception, so a reused workspace never keeps a reference to a caller's image.
            notate_workspace.ImageXView.Image = null;
        }
    }

    /// <summary>
    /// Loads one page from its file, brands it through the shared workspace and, only when branding
    /// completed, saves the result to save_file_path. On Skipped no file is written even though the
    /// caller records the path. The loaded image is disposed by the using block in every case;
    /// exceptions become a Failed result.
    /// </summary>
    private static BrandAnnotationsResult BrandAnnotationsOnPage(
        IFilePageReference page_reference,
        NotateWorkspace notate_workspace,
        BrandAnnotationsOptions options,
        Func<IPageTextExtraction>? lazy_text_extractor,
        ImageSaveOptions image_save_options,
        string save_file_path,
        ILogger logger)
    {
        try
        {
            using (var image = ImageX.FromFile(notate_workspace.ImagXpress, page_reference.Path, page_reference.PageNumber))
            {
                var results = BrandAnnotations(
                    notate_workspace,
                    image,
                    options,
                    lazy_text_extractor,
                    logger);

                if (results.Outcome == BrandAnnotationsOutcome.Completed)
                {
                    logger.LogDebug("Saving branded image to path '" + save_file_path + "'");

                    // The bit depth for saving is queried after branding, so it is taken from the
                    // branded pixels rather than from the page as loaded.
                    int bpp = new BitDepthForSaving(image).Query();

                    // The save options are chosen from that depth, letting a page raised to 24 bpp
                    // by colour annotations be saved with options for 24 bpp.
                    var so = image_save_options.SelectSaveOptions(bpp);

                    image.Save(save_file_path, so);
                }

                return results;
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return new()
            {
                Outcome = BrandAnnotationsOutcome.Failed,
                ErrorMessage = ex.Message
            };
        }
    }

    /// <summary>
    /// Brands every page that carries annotations into a temporary TIFF, one page at a time,
    /// sharing one workspace. The result lists every source page; pages without annotations keep
    /// their defaults. Processing stops at the first failed page, on cancellation or on an
    /// exception, returning whatever has been filled in so far.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    public static BrandAnnotationsBatchResult BrandAnnotationsOnPages(
        IReadOnlyList<RedactionSourcePage> source_pages,
        BrandAnnotationsOptions options,
        Func<IPageTextExtraction>? lazy_text_extractor,
        ImageSaveOptions image_save_options,
        IItemProgressFactory item_progress_factory,
        ILogger logger)
    {
        // Pre-filling one entry per source page, numbered by position from 1, means pages that are
        // never branded still appear with the default outcome, and lets later code index entries
        // directly.
        var ret_val = new BrandAnnotationsBatchResult
        {
            Pages = source_pages.Select((p, i) => new BrandAnnotationsPageResult() { PageNumber = i + 1 }).ToList()
        };

        try
        {
            // One workspace serves both the annotation check and the branding of every page; each
            // branding call clears the layers before loading, so pages do not leak annotations
            // into each other.
            using (var notate_workspace = new NotateWorkspace())
            {
                // find all the pages that contain annotations
                var brandable_pages = source_pages
                    .Where(p => new PageHasAnnotationsQuery(
                        notate_workspace.ImagXpress,
                        notate_workspace.NotateXpress,
                        p.PageReference).Query())
                    .ToList();

                // The annotation check has already run on every page before any branding starts;
                // when no page has annotations, the batch returns with all pages at their defaults
                // and no progress item is shown.
                if (!brandable_pages.Any())
                {
                    logger.LogInformation("No pages to brand");

                    return ret_val;
                }

                // The progress total counts one step beyond the brandable pages; the loop advances
                // one step per page and Complete ends the item.
                using (var item_progress = item_progress_factory.CreateItemProgress(
                            "Branding Annotations",
                            null,
                            brandable_pages.Count + 1,
                            0))
                {
                    foreach (var page in brandable_pages)
                    {
                        // The entry is looked up by PageIndex, which must be the zero-based
                        // position of the page in source_pages for the pre-filled list to line up;
                        // PageNumber is then overwritten with the page's own number.
                        var page_results = ret_val.Pages[page.PageIndex];

                        // A fresh temporary path is generated per page and stored whatever the
                        // outcome, but a file exists there only when the outcome is Completed.
                        var save_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                        var results = BrandAnnotationsOnPage(
                            page.PageReference,
                            notate_workspace,
                            options,
                            lazy_text_extractor,
                            image_save_options,
                            save_path,
                            logger);

                        page_results.Outcome = results.Outcome;
                        page_results.PageNumber = page.PageNumber;
                        page_results.BrandedAnnotations = results.BrandedAnnotations;
                        page_results.SavePath = save_path;
                        page_results.ErrorMessage = results.ErrorMessage;

                        // The first failure ends the batch: the page's message is copied to the
                        // batch result and later pages are not attempted.
                        if (results.Outcome == BrandAnnotationsOutcome.Failed)
                        {
                            ret_val.ErrorMessage = page_results.ErrorMessage;

                            return ret_val;
                        }

                        // Cancellation is checked only after a page has been processed, so the
                        // page in hand always finishes before the batch stops.
                        if (item_progress.UserCancelled)
                        {
                            item_progress.Complete("Brand annotations cancelled");

                            logger.LogWarning("Branding annotations cancelled by user");

                            ret_val.UserCancelled = true;

                            return ret_val;
                        }

                        item_progress.StatusValue++;
                    }

                    item_progress.Complete("Brand annotations completed");
                }

                return ret_val;
            }
        }
        catch (Exception ex)
        {
            // On an exception the result still holds the entries filled in for pages processed
            // before it.
            logger.LogError("{ex}", ex);

            ret_val.ErrorMessage = ex.Message;

            return ret_val;
        }
    }

    /// <summary>
    /// Puts the given image with any existing annotations into notate_control and ImageXView_Control
    /// </summary>
    private static void LoadAnnotations(
        ImageXView image_view_control,
        NotateXpress notate_control,
        ImageX image)
    {
        // Loads every layer in NotateXpress format with Unicode text, the same format the
        // redaction save path writes back.
        Drarivan.NotateXpressSdk.LoadOptions lo = new Drarivan.NotateXpressSdk.LoadOptions
        {
            AllLayers = true,
            AnnType = AnnotationType.NotateXpress,
            UnicodeMode = true
        };

        // The control is bound to the view's window handle and set to load annotations with
        // images; the options and the Clear come before the image is assigned on the last line, so
        // the layers hold only what arrives with the new image.
        notate_control.ClientWindow = image_view_control.Handle;
        notate_control.ImagXpressLoad = true;
        notate_control.Layers.SetLoadOptions(lo);

        notate_control.Layers.Clear();

        image_view_control.Image = image;
    }

    /// <summary>
    /// Receives the 1-based page number and the raw markup text and returns the text with
    /// placeholders substituted, which lets the same template produce a different text on each
    /// page.
    /// </summary>
    public delegate string ReplaceMarkupTextPlaceholdersDelegate(int page_number, string markup_text);

    /// <summary>
    /// Draws one text annotation onto each selected page, brands it and passes the page to the
    /// output handler. markup_page 0 selects every page; any other value selects just that 1-based
    /// page. Returns false on an exception or when placeholders remain unsubstituted, and pages
    /// already handed to the handler stay output.
    /// </summary>
    private static bool ApplyMarkupToRasterPages(
        List<IFilePageReference> source_pages,
        string markup_text,
        string font_name,
        decimal font_size,
        FontStyles font_style,
        Color font_colour,
        PriraTor.Configuration.Models.MarkupBackColours back_colour,
        int markup_page,
        JustificationPositions markup_justification,
        ReplaceMarkupTextPlaceholdersDelegate replace_placeholders,
        IPageOutputHandler output_handler,
        ILogger logger)
    {
        try
        {
            var all_pages = markup_page == 0;

            // With 5 pages and markup_page 3 the list is [3]; with markup_page 0 it is [1..5];
            // with markup_page 9 it is empty and the method returns true without touching
            // anything.
            var page_numbers = Enumerable.Range(1, source_pages.Count)
                .Where(p => all_pages || p == markup_page)
                .ToList();

            if (!page_numbers.Any())
            {
                logger.LogInformation("No pages require markup");

                return true;
            }

            // One workspace serves every page; point scaling for fonts and lines is set once
            // before the loop.
            using (var nw = new NotateWorkspace())
            {
                var imagxpress = nw.ImagXpress;
                var image_view_ctl = nw.ImageXView;
                var notate_xpress = nw.NotateXpress;

                notate_xpress.FontScaling = FontScaling.Points;
                notate_xpress.LineScaling = LineScaling.Points;

                foreach (int page_number in page_numbers)
                {
                    logger.LogDebug("Markup value before replace placeholders = '" + markup_text + "'");

                    // Substitution runs separately for each page, so page-dependent placeholders
                    // get that page's values.
                    var page_markup_text = replace_placeholders(page_number, markup_text);

                    logger.LogDebug("Markup value after replace placeholders = '" + page_markup_text + "'");

                    // Any placeholder left after substitution aborts the whole run with false,
                    // including pages that would have come after this one.
                    if (KfiPlaceholders.StringContainsPlaceholders(page_markup_text))
                    {
                        logger.LogWarning("Failed to substitute all placeholders in markup text. The text is now '" + page_markup_text + "'.");

                        return false;
                    }

                    // Page numbers are 1-based while the list is 0-based.
                    var page_ref = source_pages[page_number - 1];

                    // The loaded page image is shown in the view and disposed at the end of this
                    // block, once the page has been handed to the output handler.
                    using (image_view_ctl.Image = ImageX.FromFile(imagxpress, page_ref.Path, page_ref.PageNumber))
                    {
                        // Annotations go on the first layer, which is created when the control has
                        // none; the layer is disposed at the end of the page.
                        using (var layer = notate_xpress.GetTopOrNewLayer())
                        {
                            // Margins are 0.05 inch of the image's own resolution: at 200 dpi that
                            // is 10 pixels, so a 1700x2200 page gives the zone
                            // (10,10)-(1690,2190).
                            int hpad = Convert.ToInt32(Math.Round(0.05 * image_view_ctl.Image.HorizontalResolution));
                            int vpad = Convert.ToInt32(Math.Round(0.05 * image_view_ctl.Image.VerticalResolution));

                            var zone = Rectangle.FromLTRB(
                                hpad,
                                vpad,
                                image_view_ctl.Image.Width - hpad,
                                image_view_ctl.Image.Height - vpad);

                            // The annotation is positioned inside the margin zone according to
                            // markup_justification.
                            AddTextAnnotation(
                                image_view_ctl.Image,
                                layer,
                                page_markup_text,
                                markup_justification,
                                zone,
                                new()
                                {
                                    Name = font_name,
                                    Size = font_size,
                                    Style = ConvertEnumToFontStyle(font_style)
                                },
                                font_colour,
                                back_colour,
                                logger);

                            // The depth starts from what the page needs for saving and is raised
                            // only for font colours that are neither black nor white.
                            int bpp = new BitDepthForSaving(image_view_ctl.Image).Query();

                            // A grey font such as (128,128,128) needs at least 8 bpp; any other
                            // non-black, non-white colour, such as red, needs at least 24 bpp;
                            // black and white leave the depth unchanged.
                            if ((font_colour != Color.Black) && (font_colour != Color.White))
                            {
                                if (font_colour.R == font_colour.G && font_colour.G == font_colour.B)
                                {
                                    bpp = Math.Max(bpp, 8);
                                }
                                else
                                {
                                    bpp = Math.Max(bpp, 24);
                                }
                            }

                            // Branding draws the text into the pixels, and clearing the layers
                            // afterwards leaves the next page starting with no annotations.
                            notate_xpress.Layers.Brand(bpp);

                            notate_xpress.Layers.Clear();

                            output_handler.OutputPage(
                                page_number,
                                imagxpress,
                                image_view_ctl.Image,
                                bpp,
                                false);
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Writes markup text on the given TIF document and saves the new TIF file back on the original path.
    /// NOTE: the original document is replaced by this function which makes it a destructive operation.
    /// </summary>
    public static bool ApplyMarkupToTif(
        string document_path,
        string markup_text,
        string font_name,
        decimal font_size,
        FontStyles font_style,
        Color font_colour,
        PriraTor.Configuration.Models.MarkupBackColours back_colour,
        int markup_page,
        JustificationPositions markup_justification,
        PlaceholderReplacer placeholder_replacer,
        IMemoryServices memory_services,
        ILogger logger)
    {
        // The backup path is filled before the document is touched; the finally block restores
        // from it only if a file exists there.
        string back_up_path = string.Empty;

        // Starts true so an exception is the only way to false other than a false return from the
        // markup step.
        bool markup_completed = true;

        try
        {
            back_up_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", logger);

            // A full copy of the document is taken before anything is written, because the output
            // handler rewrites document_path in place.
            File.Copy(document_path, back_up_path, true);

            int page_count;

            // A separate ImagXpress instance is created only to count pages and is disposed before
            // markup begins.
            using (var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
            {
                page_count = ImageX.NumPages(imagxpress, document_path);
            }

            // Every page reference points at the same file, numbered 1 to N.
            var source_pages = Enumerable.Range(1, page_count)
                .Select<int, IFilePageReference>(p => new FilePageReference(p, document_path))
                .ToList();

            // The handler writes to document_path, the same file the pages are read from, which is
            // why the backup exists.
            var output_handler = new MultiPageTiffOutputHandler(
                document_path,
                memory_services,
                logger);

            markup_completed = ApplyMarkupToRasterPages(
                source_pages,
                markup_text,
                font_name,
                font_size,
                font_style,
                font_colour,
                back_colour,
                markup_page,
                markup_justification,
                (int page_number, string page_markup_text) =>
                {
                    // The replacer is cloned for every page so that page's number handler is added
                    // to a copy; the shared replacer never collects handlers from earlier pages.
                    var page_placeholder_replacer = placeholder_replacer.Clone();

                    page_placeholder_replacer.Handlers.Add(new Core.Documents.Placeholders.PageNumberPlaceholderHandler(page_number));

                    return page_placeholder_replacer.Replace(page_markup_text);
                },
                output_handler,
                logger);

            // The backup is deleted only on success; a false result or an exception leaves it for
            // the finally block to move back over the document.
            if (markup_completed)
            {
                logger.LogDebug("Deleting backup of markup document");

                File.Delete(back_up_path);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            markup_completed = false;
        }
        finally
        {
            if (!markup_completed)
            {
                logger.LogWarning("Markup failed, restoring original document");

                if (File.Exists(back_up_path))
                {
                    // Move with overwrite replaces whatever partial output the handler left at the
                    // document path with the untouched copy.
                    File.Move(back_up_path, document_path, true);
                }
            }
        }

        return markup_completed;
    }

    /// <summary>
    /// Adds a text annotation to the given layer
    /// </summary>
    internal static bool AddTextAnnotation(
        ImageX image,
        Layer layer,
        string text,
        JustificationPositions zone_justification,
        Rectangle target_zone,
        MarkupFont markup_font,
        Color font_colour,
        PriraTor.Configuration.Models.MarkupBackColours back_colour,
        ILogger logger)
    {
        // Builds one TextTool from the font, colour and back colour, measures the text at the
        // image's resolution, sizes the tool's box with padding, positions it in target_zone by
        // justification and adds it to the layer. Returns false and logs on any exception, leaving
        // the layer unchanged if the failure came before the Add.
        try
        {
            using (var text_tool = new TextTool())
            {
                // The requested size is scaled by 0.75 before the font is built: 12 becomes 9 and
                // 16 becomes 12.
                using (var text_font = new Font(
                            markup_font.Name,
                            ScaleFontSizeForNotateXpress(markup_font.Size),
                            markup_font.Style))
                {
                    // Any back colour other than Transparent produces an opaque white background;
                    // the font colour is used for both pen and text.
                    if (back_colour == PriraTor.Configuration.Models.MarkupBackColours.Transparent)
                    {
                        text_tool.BackStyle = BackStyle.Transparent;
                    }
                    else
                    {
                        text_tool.BackStyle = BackStyle.Opaque;
                        text_tool.BackColor = Color.White;
                    }

                    text_tool.PenColor = font_colour;
                    text_tool.PenWidth = 0;
                    text_tool.TextOrientation = TextOrientation.Horizontal;
                    text_tool.TextColor = font_colour;
                    text_tool.TextFont = text_font;

                    text_tool.Text = text;

                    // The caller's image has its resolution units set to inches, a lasting change,
                    // so the resolution read next is in dots per inch.
                    image.ResolutionUnits = System.Drawing.GraphicsUnit.Inch;

                    // The measured text is padded 25% in width and 20% in height, rounding half
                    // away from zero: a 201x37 measurement gives 251.25 and 44.4, so a 251x44 box.
                    var text_size = GetImageTextSize(image.Resolution, text, text_font);
                    var zone = new Size(
                        Convert.ToInt32(Math.Round(text_size.Width * 1.25, MidpointRounding.AwayFromZero)),
                        Convert.ToInt32(Math.Round(text_size.Height * 1.2, MidpointRounding.AwayFromZero)));
                      
                    // The top-left starts at the zone's corner; a justification that matches no
                    // case below keeps that coordinate.
                    var annotation_top_left = target_zone.Location;

                    switch (zone_justification.GetHorizontalJustification())
                    {
                        case JustificationPositions.JustifyLeft:
                            annotation_top_left.X = target_zone.Left;
                            break;
                        case JustificationPositions.JustifyCentre:
                            // Centring subtracts half the box width from the zone centre: a zone
                            // (10,10)-(1690,2190) has centre X 850, so a 250-wide box starts at X
                            // 725.
                            annotation_top_left.X = target_zone.Center().X - Convert.ToInt32(Math.Round(zone.Width / 2f));
                            break;
                        case JustificationPositions.JustifyRight:
                            // Right alignment puts the box's right edge on the zone's right edge:
                            // 1690 - 250 = 1440. A box wider than the zone gives an X left of the
                            // zone, as nothing clamps it.
                            annotation_top_left.X = target_zone.Right - zone.Width;
                            break;
                    }

                    switch (zone_justification.GetVerticalJustification())
                    {
                        case JustificationPositions.JustifyTop:
                            annotation_top_left.Y = target_zone.Top;
                            break;
                        case JustificationPositions.JustifyMiddle:
                            // Middle works the same way vertically: a 48-high box in that zone,
                            // centre Y 1100, starts at Y 1076.
                            annotation_top_left.Y = target_zone.Center().Y - Convert.ToInt32(Math.Round(zone.Height / 2f));
                            break;
                        case JustificationPositions.JustifyBottom:
                            annotation_top_left.Y = target_zone.Bottom - zone.Height;
                            break;
                    }

                    // The rectangle is set before AutoSize, so the computed box is the starting
                    // size and the tool can then grow with its text.
                    text_tool.BoundingRectangle = new Rectangle(
                        annotation_top_left,
                        zone);

                    text_tool.AutoSize = AutoSize.GrowWithText;

                    layer.Elements.Add(text_tool);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Multiplies by 0.75: 28 becomes 21 and 6 becomes 4.5.
    /// </summary>
    private static float ScaleFontSizeForNotateXpress(float font_size)
    {
        return (font_size * 0.75f);
    }

    private static float ScaleFontSizeForNotateXpress(decimal font_size)
    {
        return ScaleFontSizeForNotateXpress(Convert.ToSingle(font_size));
    }

    /// <summary>
    /// Builds a System.Drawing style bit by bit from the four flags it knows, starting from
    /// Regular; any other bits in the input are ignored. Bold|Italic maps to
    /// FontStyle.Bold|FontStyle.Italic.
    /// </summary>
    public static FontStyle ConvertEnumToFontStyle(FontStyles font_style)
    {
        var font_style_result = FontStyle.Regular;

        if (font_style.HasFlag(FontStyles.Bold))
        {
            font_style_result |= FontStyle.Bold;
        }

        if (font_style.HasFlag(FontStyles.Italic))
        {
            font_style_result |= FontStyle.Italic;
        }

        if (font_style.HasFlag(FontStyles.Strikeout))
        {
            font_style_result |= FontStyle.Strikeout;
        }

        if (font_style.HasFlag(FontStyles.Underline))
        {
            font_style_result |= FontStyle.Underline;
        }

        return font_style_result;
    }

    /// <summary>
    /// The inverse mapping, using the same four flags, so converting a style there and back keeps
    /// Bold, Italic, Strikeout and Underline.
    /// </summary>
    public static FontStyles ConvertFontStyleToEnum(FontStyle font_style)
    {
        var font_style_result = FontStyles.Regular;

        if (font_style.HasFlag(FontStyle.Bold))
        {
            font_style_result |= FontStyles.Bold;
        }

        if (font_style.HasFlag(FontStyle.Italic))
        {
            font_style_result |= FontStyles.Italic;
        }

        if (font_style.HasFlag(FontStyle.Strikeout))
        {
            font_style_result |= FontStyles.Strikeout;
        }

        if (font_style.HasFlag(FontStyle.Underline))
        {
            font_style_result |= FontStyles.Underline;
        }

        return font_style_result;
    }

    /// <summary>
    /// The first layer in the collection is the one returned; when there is none a new empty layer
    /// is added first, so the result always exists.
    /// </summary>
    internal static Layer GetTopOrNewLayer(this NotateXpress notate_control)
    {
        ArgumentNullException.ThrowIfNull(notate_control, nameof(notate_control));

        if (notate_control.Layers.Count == 0)
        {
            notate_control.Layers.Add(new Layer());
        }

        return notate_control.Layers[0];
    }

    /// <summary>
    /// Null entries in the layer collection are skipped.
    /// </summary>
    public static void UnselectAllElements(NotateXpress notate_control)
    {
        foreach (Layer layer in notate_control.Layers)
        {
            layer?.UnselectLayerElements();
        }
    }

    /// <summary>
    /// Selected elements are copied to an array first, so changing Selected does not alter the
    /// sequence being enumerated.
    /// </summary>
    internal static void UnselectLayerElements(this Layer layer)
    {
        if (layer != null)
        {
            Array.ForEach(
                layer.Elements.Cast<Element>().Where(e => e.Selected).ToArray(),
                e => e.Selected = false);
        }
    }

    /// <summary>
    /// Any value not listed, including black itself, maps to black.
    /// </summary>
    internal static Color ForeColourAsSystemDrawingColor(MarkupForeColours markup_forecolour)
    {
        return (markup_forecolour switch
        {
            MarkupForeColours.Blue => Color.Blue,
            MarkupForeColours.Cyan => Color.Cyan,
            MarkupForeColours.Green => Color.Green,
            MarkupForeColours.Magenta => Color.Magenta,
            MarkupForeColours.Red => Color.Red,
            MarkupForeColours.White => Color.White,
            MarkupForeColours.Yellow => Color.Yellow,
            _ => Color.Black
        });
    }

    /// <summary>
    /// Builds the basic audit markup from the job and delegates to the shared raster markup step
    /// with fixed left-top justification. The font settings string is split on ';' and read as
    /// name, size and style. Returns the markup result, or false on an exception.
    /// </summary>
    public static bool ApplyBasicMarkup(
            List<IFilePageReference> source_pages,
            int markup_page,
            JobConfiguration job,
            ReplaceMarkupTextPlaceholdersDelegate replace_placeholders,
            IPageOutputHandler output_handler,
            IItemProgressFactory item_progress_factory,
            ILogger logger)
    {
        try
        {
            // A single-step progress item is shown for the whole run and completed whether the
            // markup succeeded or not.
            using (var item_progress = item_progress_factory.CreateItemProgress(
                    string.Empty,
                    "Adding Basic Markup ... Please Wait",
                    1,
                    0))
            {
                string markup_text;

                if (job.AddAuditStamp)
                {
                    // With an audit stamp the text is the user name and current time, three
                    // spaces, then the comment. A comment of "Batch 7" appends "   Batch 7"; an
                    // empty or null comment leaves "   " at the end, which TrimEnd removes.
                    markup_text = $"Scanned By: {System.Environment.UserName}   On: {DateTime.Now}" + ("   " + job.AuditComment).TrimEnd();
                }
                else
                {
                    markup_text = job.AuditComment ?? string.Empty;
                }

                // Settings with fewer than three ';'-separated parts, including null or empty
                // settings which split to one part, make the indexing below throw; the catch turns
                // that into false.
                var markup_font = (job.MarkupFontSettings ?? string.Empty).Split(';');

                var font_name = markup_font[0];
                decimal font_size = 12;

                // An unparsable size keeps 12; parsing uses the current culture.
                if (decimal.TryParse(markup_font[1], out decimal decimal_value))
                {
                    font_size = decimal_value;
                }

                var font_style = FontStyles.Regular;
                // Style words are found as case-insensitive substrings, so "BoldItalic" sets both
                // flags; strikeout and underline are never set on this path.
                if (markup_font[2].Contains("Bold", StringComparison.CurrentCultureIgnoreCase))
                {
                    font_style |= FontStyles.Bold;
                }
                if (markup_font[2].Contains("Italic", StringComparison.CurrentCultureIgnoreCase))
                {
                    font_style |= FontStyles.Italic;
                }

                var font_colour = job.OutputMarkupColour.FromName();

                // An opaque stamp gets a white background in AddTextAnnotation; otherwise the text
                // is drawn with no background.
                var back_colour = job.OpaqueAuditStamp ? PriraTor.Configuration.Models.MarkupBackColours.Opaque : PriraTor.Configuration.Models.MarkupBackColours.Transparent;

                var justification = JustificationPositions.JustifyLeftTop;

                var result = ApplyMarkupToRasterPages(
                    source_pages,
                    markup_text,
                    font_name,
                    font_size,
                    font_style,
                    font_colour,
                    back_colour,
                    markup_page,
                    justification,
                    replace_placeholders,
                    output_handler,
                    logger);

                item_progress.Complete("Markup completed");

                return result;
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Adds the advanced audit stamp to each selected page: optionally shrinks the page onto a
    /// larger or paper-sized white canvas, then draws a column of letters A to Z and/or a text or
    /// barcode stamp, brands it and hands the page to the output handler. AuditStampPages 0 selects
    /// every page, any other value one 1-based page. Returns false only on an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    public static bool ApplyAdvancedMarkup(
        List<IFilePageReference> source_pages,
        PriraTor.Core.Common.AppContext app_context,
        JobConfiguration job,
        ReplaceMarkupTextPlaceholdersDelegate replace_placeholders,
        IPageOutputHandler output_handler,
        IItemProgressFactory item_progress_factory,
        ILogger logger)
    {
        try
        {
            var all_pages = job.AuditStampPages == 0;

            var page_numbers = Enumerable.Range(1, source_pages.Count)
                .Where(p => all_pages || (p == job.AuditStampPages))
                .ToList();

            if (!page_numbers.Any())
            {
                logger.LogInformation("No pages require advanced markup");

                return true;
            }

            // Font, colour and forced paper size are parsed once and shared by every page.
            MarkupFont markup_font = MarkupFont.Extract(job.MarkupFontSettings);
            Color font_colour = job.OutputMarkupColour.FromName();
            // This paper details object is shared across pages; SwapDimensions below changes it in
            // place, so each page starts from the orientation left by the previous one and is
            // compared again.
            PaperDetails forced_paper_size = (job.ForceAuditPaperSize).GetPaperDetailsFromName();

            using (var nw = new NotateWorkspace())
            {
                // One Processor serves every page; its Image is set back to null after each use so
                // it never holds a page between operations.
                using (var processor = new Processor(nw.ImagXpress))
                {
                    var imagxpress = nw.ImagXpress;
                    var image_view_ctl = nw.ImageXView;
                    var notate_xpress = nw.NotateXpress;

                    notate_xpress.FontScaling = FontScaling.Points;
                    notate_xpress.LineScaling = LineScaling.Points;

                    using (var item_progress = item_progress_factory.CreateItemProgress(
                                string.Empty,
                                string.Empty,
                                page_numbers.Count,
                                0))
                    {
                        foreach (int page_number in page_numbers)
                        {
                            item_progress.StatusMessage = $"Adding advanced markup to page {page_number} ... please wait";

                            var page_reference = source_pages[page_number - 1];

                            // Image info is read from the file before the page is loaded, and its
                            // size, resolution and depth drive the canvas layout.
                            var image_info = imagxpress.GetImageInfo(page_reference, logger);

                            // page_clip_area is the size of the canvas to build and
                            // stamp_clip_area is where the original page is drawn on it; both
                            // start as the full page.
                            var page_clip_area = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);
                            var stamp_clip_area = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);

                            bool resize_to_page = true;

                            // A reduction above 100 enlarges the canvas and keeps the page at full
                            // size; below 100 shrinks the page into a smaller area. On a 2550x3300
                            // page, 120 gives a 3060x3960 canvas and 80 gives a 2040x2640 page
                            // area on a 2550x3300 canvas.
                            if (job.AuditStampReduction != 100)
                            {
                                double scale = job.AuditStampReduction / 100.0;

                                if (job.AuditStampReduction > 100)
                                {
                                    page_clip_area = new Rectangle(
                                        0,
                                        0,
                                        Convert.ToInt32(Math.Round(page_clip_area.Width * scale)),
                                        Convert.ToInt32(Math.Round(page_clip_area.Height * scale)));
                                }
                                else
                                {
                                    stamp_clip_area = new Rectangle(
                                        0,
                                        0,
                                        Convert.ToInt32(Math.Round(stamp_clip_area.Width * scale)),
                                        Convert.ToInt32(Math.Round(stamp_clip_area.Height * scale)));
                                }
                            }
                            else if (forced_paper_size.PaperSize != PaperSizes.Auto)
                            {
                                // The forced paper size applies only when the reduction is exactly
                                // 100; its dimensions are swapped to match the page's orientation
                                // before the canvas is sized.
                                if (forced_paper_size.Orientation != PaperDetails.GetOrientation(image_info.ImageWidth, image_info.ImageHeight))
                                {
                                    forced_paper_size.SwapDimensions();
                                }

                                // The canvas is the paper size in inches times the page
                                // resolution: 8.5 by 11 inches at 300 dpi gives 2550x3300.
                                page_clip_area = new Rectangle(
                                    0,
                                    0,
                                    Convert.ToInt32(Math.Round(Convert.ToDouble(forced_paper_size.PaperWidthInches) * image_info.ResolutionX)),
                                    Convert.ToInt32(Math.Round(Convert.ToDouble(forced_paper_size.PaperLengthInches) * image_info.ResolutionY)));
                            }
                            else
                            {
                                // With no reduction and no forced paper size the page is annotated
                                // as loaded, with no canvas.
                                resize_to_page = false;
                            }

                            ImageX? image = null;
                            try
                            {
                                image = ImageX.FromFile(imagxpress, page_reference.Path, page_reference.PageNumber);
                                // Units are set to inches so later resolution reads return dots
                                // per inch.
                                image.ResolutionUnits = System.Drawing.GraphicsUnit.Inch;

                                if (resize_to_page)
                                {
                                    // resize the stamp image
                                    if (job.AuditStampReduction < 100)
                                    {
                                        // Resize runs on the processor's image and may leave a
                                        // different image object there; when it does, the old one
                                        // is disposed and the local reference follows the new one.
                                        processor.Image = image;

                                        processor.Resize(
                                            stamp_clip_area.Size,
                                            Drarivan.ImagXpressSdk.ResizeType.Empty);

                                        if (image != processor.Image)
                                        {
                                            image.Dispose();

                                            image = processor.Image;
                                        }

                                        processor.Image = null;
                                    }

                                    // align stamp edge to the top or bottom of the page edge
                                    if (((job.AuditStampTextType & 1) == 1) && job.AuditStampPosition1 == 2)
                                    {
                                        // With the letter column enabled and AuditStampPosition1
                                        // 2, the page is moved to the right of the canvas: a
                                        // 2040-wide page on a 2550-wide canvas starts at X 510.
                                        stamp_clip_area.Location = new Point(
                                            page_clip_area.Width - stamp_clip_area.Width,
                                            stamp_clip_area.Location.Y);
                                    }

                                    if (((job.AuditStampTextType & 2) == 2) && job.AuditStampPosition2 == 0)
                                    {
                                        // With the text stamp enabled and AuditStampPosition2 0,
                                        // the page is moved to the bottom of the canvas: 3300 -
                                        // 2640 = 660.
                                        stamp_clip_area.Location = new Point(
                                            stamp_clip_area.Location.X,
                                            page_clip_area.Height - stamp_clip_area.Height);
                                    }

                                    if (job.AuditStampVerticalPageOffset != 0)
                                    {
                                        // The offset is scaled by resolution over 200: an offset
                                        // of 10 at 300 dpi moves the page 15 pixels down, and a
                                        // negative offset moves it up.
                                        stamp_clip_area.Location = new Point(
                                            stamp_clip_area.Location.X,
                                            stamp_clip_area.Location.Y + Convert.ToInt32(Math.Round(job.AuditStampVerticalPageOffset * (image_info.ResolutionY / 200.0))));
                                    }

                                    // A white canvas is built at the page's original bit depth,
                                    // and the next lines give it the page's resolution in inches.
                                    processor.Image = new ImageX(imagxpress, page_clip_area.Width, page_clip_area.Height, image_info.ImageBPP, Color.White);

                                    SizeF new_size = new SizeF((float)image_info.ResolutionX, (float)image_info.ResolutionY);
                                    processor.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                                    processor.Image.Resolution.Dimensions = new_size;

                                    RectangleF area = new RectangleF(
                                        stamp_clip_area.Left,
                                        stamp_clip_area.Top,
                                        stamp_clip_area.Width,
                                        stamp_clip_area.Height);

                                    // The area limits the merge to the page's target rectangle; it
                                    // is turned off again after the merge so later processor
                                    // operations cover the whole image.
                                    processor.EnableArea = true;

                                    processor.SetArea(area);

                                    logger.LogDebug("Executing Merge on new image");

                                    processor.Merge(
                                        ref image,
                                        Drarivan.ImagXpressSdk.MergeSize.Maximum,
                                        Drarivan.ImagXpressSdk.MergeStyle.Normal,
                                        false,
                                        Color.Black,
                                        100,
                                        0);

                                    processor.EnableArea = false;

                                    // After the merge the processor's image is the canvas holding
                                    // the page; the loaded page is disposed and replaced by it,
                                    // and the processor lets go.
                                    if (image != processor.Image)
                                    {
                                        image.Dispose();

                                        image = processor.Image;
                                    }

                                    processor.Image = null;
                                }

                                // Units are set again because image may now be the canvas or the
                                // resized image.
                                image.ResolutionUnits = System.Drawing.GraphicsUnit.Inch;

                                // The view shows the final image so that annotations added to the
                                // layer are drawn onto it by Brand.
                                image_view_ctl.Image = image;

                                using (var layer = notate_xpress.GetTopOrNewLayer())
                                {
                                    if ((job.AuditStampTextType & 1) == 1)
                                    {
                                        // Margins for the letter column are 0.25 inch across and
                                        // 0.83 inch down: at 300 dpi that is 75 and 249 pixels.
                                        int hpad = Convert.ToInt32(Math.Round(0.25 * image_view_ctl.Image.HorizontalResolution));
                                        int vpad = Convert.ToInt32(Math.Round(0.83 * image_view_ctl.Image.VerticalResolution));

                                        // alpa holds the 26 capitals A to Z, and each letter gets
                                        // its own text annotation.
                                        var alpa = Enumerable.Range(0, 26).Select(i => Convert.ToChar(65 + i));

                                        // l is the vertical step between letters: at 3300 pixels
                                        // high and 249 pixels padding it is 3051 / 26 ≈ 117.35.
                                        double l = Convert.ToDouble(image_view_ctl.Image.Height - vpad) / alpa.Count();

                                        JustificationPositions jp = JustificationPositions.JustifyLeft;

                                        if (job.AuditStampPosition1 == 2)
                                        {
                                            jp |= JustificationPositions.JustifyLeft;
                                        }
                                        else
                                        {
                                            jp |= JustificationPositions.JustifyRight;
                                        }

                                        foreach (char c in alpa)
                                        {
                                            // Each letter's zone top is its 1-based index times
                                            // the step: A at 117, B at round(234.69) = 235, Z at
                                            // 3051; every zone ends at the same bottom, height
                                            // minus vpad.
                                            int top = Convert.ToInt32(Math.Round((c - alpa.First() + 1) * l));

                                            var zone = Rectangle.FromLTRB(
                                                hpad,
                                                top,
                                                image_view_ctl.Image.Width - hpad,
                                                image_view_ctl.Image.Height - vpad);

                                            AddTextAnnotation(
                                                image_view_ctl.Image,
                                                layer,
                                                c.ToString(),
                                                jp,
                                                zone,
                                                markup_font,
                                                font_colour,
                                                PriraTor.Configuration.Models.MarkupBackColours.Transparent,
                                                logger);
                                        }
                                    }

                                    if ((job.AuditStampTextType & 2) == 2)
                                    {
                                        // AuditStampPosition2 0 leaves the stamp at the top; any
                                        // other value adds bottom justification. AuditStampJustify
                                        // 0, 1 and 2 add left, centre and right; any other value
                                        // keeps only the starting left flag.
                                        JustificationPositions stamp_justification = JustificationPositions.JustifyLeft;

                                        if (job.AuditStampPosition2 != 0)
                                        {
                                            stamp_justification = JustificationPositions.JustifyBottom;
                                        }

                                        switch (job.AuditStampJustify)
                                        {
                                            case 0:
                                                stamp_justification |= JustificationPositions.JustifyLeft;
                                                break;
                                            case 1:
                                                stamp_justification |= JustificationPositions.JustifyCentre;
                                                break;
                                            case 2:
                                                stamp_justification |= JustificationPositions.JustifyRight;
                                                break;
                                        }

                                        // A null template becomes empty text before placeholders
                                        // are replaced.
                                        string stamp_markup_text = job.AuditStampAdvUserDefinedText ?? string.Empty;

                                        logger.LogDebug("Markup value before replace placeholders = '" + stamp_markup_text + "'");

                                        stamp_markup_text = replace_placeholders(page_number, stamp_markup_text);

                                        logger.LogDebug("Markup value after replace placeholders = '" + stamp_markup_text + "'");

                                        // In barcode mode the stamp text is the barcode value, and
                                        // the barcode is merged straight into the pixels through
                                        // the processor rather than added as an annotation.
                                        if (job.UseAuditStampTextAsBarcodeValue)
                                        {
                                            AddBarcodeAuditStampToImage(
                                                imagxpress,
                                                processor,
                                                ref image,
                                                job,
                                                app_context,
                                                stamp_markup_text,
                                                stamp_justification,
                                                logger);

                                            // The barcode step may replace the image object
                                            // through ref; the view is then pointed at the new
                                            // image.
                                            if (image_view_ctl.Image != image)
                                            {
                                                image_view_ctl.Image?.Dispose();

                                                image_view_ctl.Image = image;
                                            }
                                        }
                                        else
                                        {
                                            // Text stamp margins are 0.5 inch across and 0.05 inch
                                            // down: 150 and 15 pixels at 300 dpi.
                                            int hpad = Convert.ToInt32(Math.Round(0.5 * image_view_ctl.Image.HorizontalResolution));
                                            int vpad = Convert.ToInt32(Math.Round(0.05 * image_view_ctl.Image.VerticalResolution));

                                            var zone = Rectangle.FromLTRB(
                                                hpad,
                                                vpad,
                                                image_view_ctl.Image.Width - hpad,
                                                image_view_ctl.Image.Height - vpad);

                                            AddTextAnnotation(
                                                image_view_ctl.Image,
                                                layer,
                                                stamp_markup_text,
                                                stamp_justification,
                                                zone,
                                                markup_font,
                                                font_colour,
                                                PriraTor.Configuration.Models.MarkupBackColours.Transparent,
                                                logger);
                                        }
                                    }

                                    // The depth is read again from the source file, the same depth
                                    // the canvas was created with, and then raised for font colour
                                    // by the same rule as the basic markup.
                                    int bpp = imagxpress.GetImageInfo(page_reference, logger).ImageBPP;

                                    if ((font_colour != Color.Black) && (font_colour != Color.White))
                                    {
                                        if (font_colour.R == font_colour.G && font_colour.G == font_colour.B)
                                        {
                                            bpp = Math.Max(bpp, 8);
                                        }
                                        else
                                        {
                                            bpp = Math.Max(bpp, 24);
                                        }
                                    }

                                    // Branding draws the letters and text into the pixels;
                                    // clearing the layers leaves the next page starting with none.
                                    notate_xpress.Layers.Brand(bpp);

                                    notate_xpress.Layers.Clear();

                                    // The handler receives the local image, which includes any
                                    // canvas or barcode merge.
                                    output_handler.OutputPage(
                                        page_number,
                                        imagxpress,
                                        image,
                                        bpp);
                                }
                            }
                            finally
                            {
                                // The finally disposes whichever image is current, including a
                                // canvas or barcode image that replaced the loaded page.
                                image?.Dispose();
                            }

                            item_progress.StatusValue++;
                        }

                        item_progress.Complete("Markup completed");
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Adds a barcode image to the given image.
    /// </summary>
    internal static bool AddBarcodeAuditStampToImage(
            ImagXpress imagxpress,
            Processor processor,
            ref ImageX image,
            JobConfiguration job,
            PriraTor.Core.Common.AppContext app_context,
            string barcode_value,
            JustificationPositions stamp_position,
            ILogger logger)
    {
        // Looks up the job's barcode template, builds the final value, renders the barcode and
        // merges it into image at the justified position. image is passed by ref because the merge
        // may produce a new object; the old one is disposed here. Returns false, leaving image
        // unchanged, when the template is missing, rendering fails or an exception occurs.
        try
        {
            string barcode_text;
            IntPtr barcode_source;

            var barcode_name = job.AuditStampBarcodeName ?? string.Empty;

            var app_config = app_context.AppConfig;

            // A missing or unknown template name, including an empty one, stops here with false
            // before any barcode is built.
            if (!app_config.BarcodePrintTemplates.ContainsName(barcode_name))
            {
                logger.LogWarning($"Audit barcode '{barcode_name}' does not exist or is invalid");

                return false;
            }

            var barcode_print_template = app_config.BarcodePrintTemplates[barcode_name];

            using (var barcode_xpress = BarcodeXpressFactory.Create(logger))
            {
                // An empty stamp text falls back to the template's own value; the template suffix
                // is then always appended.
                if (string.IsNullOrEmpty(barcode_value))
                {
                    barcode_value = barcode_print_template.BarcodeValue ?? string.Empty;
                }

                barcode_value += barcode_print_template.BarcodeSuffix;

                // Checksum calculation happens here and not in CreateOptionsFromBarcode because the barcode value is unknown at the time of calling CreateOptionsFromBarcode
                if (!string.IsNullOrWhiteSpace(barcode_print_template.ModuloValue))
                {
                    // A ModuloValue that is not a whole number falls back to modulus 11; "10"
                    // gives 10. The checksum is computed on the value with its suffix and appended
                    // after it.
                    if (!int.TryParse(barcode_print_template.ModuloValue, out int Modulo))
                    {
                        Modulo = 11;
                    }

                    barcode_value += PriraTor.Core.Common.ChecksumUtil.GetChecksum(
                        ChecksumValidationTypes.Modulus,
                        barcode_value,
                        Modulo,
                        barcode_print_template.ModuloWeightingMask ?? string.Empty);
                }

                // Options are built only now because the final value with suffix and checksum is
                // known only at this point.
                var barcode_options = BarcodeUtil.CreateOptionsFromBarcode(barcode_print_template, barcode_value);

                image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                // The barcode is rendered at the page's resolution, so it comes out at the same
                // physical size as on the page.
                barcode_options.TargetResolution = new Size(Convert.ToInt32(image.HorizontalResolution), Convert.ToInt32(image.VerticalResolution));

                if (!BarcodeUtil.CreateBarcode(barcode_xpress, barcode_options, out barcode_source, out barcode_text, logger))
                {
                    return false;
                }
            }

            var image_info = image.GetImageInfo(logger);
            var page_clip_area = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);

            ImageX? stamp_image = null;

            try
            {
                // The rendered barcode handle becomes an ImageX, and the page's resolution is
                // copied onto it so both images merge at the same scale.
                stamp_image = ImageX.FromHdib(imagxpress, barcode_source, true);

                stamp_image.ResolutionUnits = image.ResolutionUnits;
                stamp_image.Resolution.Dimensions = image.Resolution.Dimensions;

                var stamp_image_info = stamp_image.GetImageInfo(logger);
                var stamp_clip_area = new Rectangle(0, 0, stamp_image_info.ImageWidth, stamp_image_info.ImageHeight);

                // The barcode's rectangle is placed within the page bounds by the stamp
                // justification.
                stamp_clip_area = AlignMarkupRectangle(stamp_clip_area, page_clip_area, stamp_position);

                // align stamp edge to the top or bottom of the page edge
                if (job.AuditStampVerticalPageOffset != 0)
                {
                    // The offset is scaled by resolution over 200: 20 at 200 dpi is 20 pixels; a
                    // bottom stamp moves up by it and any other stamp moves down.
                    var offset = (Convert.ToInt32(Math.Round(job.AuditStampVerticalPageOffset * (image_info.ResolutionY / 200.0))));

                    if (stamp_position.HasFlag(JustificationPositions.JustifyBottom))
                    {
                        // move stamp area up a bit since we're moving down for text
                        stamp_clip_area.Offset(
                            0,
                            -offset);
                    }
                    else
                    {
                        // move stamp area down a bit since we're moving down because text is above 
                        stamp_clip_area.Offset(0, offset);
                    }
                }

                // The processor works on the page image, limited to the barcode's rectangle, and
                // merges the barcode into it.
                processor.Image = image;

                RectangleF area = new RectangleF(
                    stamp_clip_area.Left,
                    stamp_clip_area.Top,
                    stamp_clip_area.Width,
                    stamp_clip_area.Height);

                processor.EnableArea = true;

                processor.SetArea(area);

                logger.LogDebug("Executing Merge on new image");

                processor.Merge(
                    ref stamp_image,
                    Drarivan.ImagXpressSdk.MergeSize.Intersect,
                    Drarivan.ImagXpressSdk.MergeStyle.Normal,
                    false,
                    Color.White,
                    100,
                    0);

                processor.EnableArea = false;

                // When the merge leaves a new object in the processor, the old page is disposed
                // and the ref parameter is set to the new one for the caller.
                if (image != processor.Image)
                {
                    image.Dispose();

                    image = processor.Image;
                }
            }
            finally
            {
                // The barcode image is disposed whether or not the merge succeeded.
                stamp_image?.Dispose();
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Positions source within bounds by the alignment flags. Centre is tested before right and
    /// middle before bottom; with neither, the coordinate is 0. The result is relative to the
    /// bounds' size, not its location. Example: bounds 2550x3300 and a 600x150 barcode with centre
    /// and bottom gives (975, 3150); a source larger than bounds gives negative coordinates.
    /// </summary>
    private static Rectangle AlignMarkupRectangle(Rectangle source, Rectangle bounds, JustificationPositions alignment)
    {
        int left;
        int top;

        if (alignment.HasFlag(JustificationPositions.JustifyCentre))
        {
            left = (bounds.Width - source.Width) / 2;
        }
        else if (alignment.HasFlag(JustificationPositions.JustifyRight))
        {
            left = (bounds.Width - source.Width);
        }
        else
        {
            left = 0;
        }

        if (alignment.HasFlag(JustificationPositions.JustifyMiddle))
        {
            top = (bounds.Height - source.Height) / 2;
        }
        else if (alignment.HasFlag(JustificationPositions.JustifyBottom))
        {
            top = (bounds.Height - source.Height);
        }
        else
        {
            top = 0;
        }

        return new Rectangle(left, top, source.Width, source.Height);
    }

    /// <summary>
    /// Wraps the two integer resolutions in an inch-based resolution and measures with it.
    /// </summary>
    internal static Size GetImageTextSize(int resolution_x, int resolution_y, string text, System.Drawing.Font font)
    {
        return GetImageTextSize(
            new Drarivan.ImagXpressSdk.Resolution(
                        resolution_x,
                        resolution_y,
                        GraphicsUnit.Inch),
            text,
            font);
    }

    /// <summary>
    /// Measures text as drawn at the given resolution; null or empty text measures 0x0 without
    /// creating any bitmap.
    /// </summary>
    internal static Size GetImageTextSize(Drarivan.ImagXpressSdk.Resolution resolution, string text, System.Drawing.Font font)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new(0, 0);
        }

        // A 1x1 bitmap is enough for a Graphics object; its resolution is set so MeasureString
        // works at the page's dpi rather than the screen's.
        using (var bmp = new Bitmap(1, 1))
        {
            bmp.SetResolution(
                resolution.Dimensions.Width,
                resolution.Dimensions.Height);

            using (var graphics = Graphics.FromImage(bmp))
            {
                var szf = graphics.MeasureString(text, font);

                // ToSize truncates, so a measurement of 200.7x37.9 becomes 200x37.
                return (szf.ToSize());
            }
        }
    }

    /// <summary>
    /// Runs the search profiles against pages, drawing redactions over matched words and saving
    /// each redacted page to a temporary TIFF. If any profile targets all pages, every page is
    /// searched; otherwise only the page at current_page_index. The result always lists every
    /// source page; pages not redacted stay Ignored. Stops at the first failed page, on
    /// cancellation or on an exception.
    /// </summary>
    public static RedactWordsBatchResult ApplyRedactionsToPages(
            RedactWordsOptions options,
            IReadOnlyList<RedactionSourcePage> source_pages,
            int current_page_index,
            IOcrImageOptimiser image_optimiser,
            IMemoryServices memory_services,
            ILogger logger)
    {
        // One entry per source page, keyed by PageNumber and starting as Ignored, so pages that
        // are skipped still report an outcome.
        var page_redaction_results = source_pages
            .Select(p => new PageRedactionResult() { PageNumber = p.PageNumber, Outcome = RedactWordsOutcome.Ignored })
            .ToList();

        try
        {
            bool redact_all_pages = options.SearchProfiles.Any(p => p.Pages == RedactPages.AllPages);

            var redaction_source_pages = source_pages
                .Where(p => redact_all_pages || p.PageIndex == current_page_index)
                .ToList();

            // With no all-pages profile and current_page_index matching no page, nothing is
            // searched and every page stays Ignored.
            if (redaction_source_pages.Count == 0)
            {
                logger.LogInformation("No pages to redact");

                return new RedactWordsBatchResult() { Pages = page_redaction_results };
            }

            logger.LogInformation($"Starting redaction from page {redaction_source_pages[0].PageNumber}");

            // The workspace and OCR engine are built from factory lambdas and first reached
            // through Value inside the loop; both are disposed when this method leaves its using
            // blocks.
            using (var workspace = new LazyDisposable<NotateWorkspace>(() => new()))
            {
                using (var ocr = new LazyDisposable<ImageOcrRecognition>(() => ImageOcrRecognitionFactory.Instance.Create(false, image_optimiser)))
                {

                    using (var item_progress = options.ItemProgressFactory.CreateItemProgress(
                                "Redacting Document",
                                null,
                                redaction_source_pages.Count + 1,
                                0))
                    {
                        // Every source page is visited, not only the filtered list, so pages
                        // without profiles still have cancellation checked and progress advanced.
                        foreach (var source_page in source_pages)
                        {
                            // All-pages profiles apply to every page; current-page profiles apply
                            // only on current_page_index; profiles with any other Pages value
                            // never apply.
                            var page_redaction_search_profiles = options.SearchProfiles
                                .Where(p => (p.Pages == RedactPages.AllPages) || ((p.Pages == RedactPages.CurrentPage) && (source_page.PageIndex == current_page_index)))
                                .ToList();

                            if (page_redaction_search_profiles.Any())
                            {
                                item_progress.StatusMessage = $"Redacting page {source_page.PageNumber}";

                                // A new temporary path is generated for each searched page and
                                // recorded whatever the outcome; a file is written there only when
                                // a match was redacted.
                                var save_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                                var result = ApplyRedactionsToPage(
                                    source_page.DocumentPage,
                                    page_redaction_search_profiles,
                                    workspace.Value,
                                    ocr.Value,
                                    options.RecognitionOptions,
                                    options.ExtractPdfTextMode,
                                    options.BrandAnnotations,
                                    options.AllowBrandingInColour,
                                    options.BrandAsOpaque,
                                    save_path,
                                    options.ImageSaveOptions,
                                    memory_services,
                                    logger);

                                // The entry is found by page number, so with duplicate page
                                // numbers only the first entry receives the result.
                                var page_result = page_redaction_results
                                    .First(p => p.PageNumber == source_page.PageNumber);

                                page_result.ErrorMessage = result.ErrorMessage;
                                page_result.Outcome = result.Outcome;
                                page_result.RedactedSnippets = result.Redactions;
                                page_result.SavePath = save_path;

                                // A failed page ends the whole batch, returning its message and
                                // the entries filled so far.
                                if (result.Outcome == RedactWordsOutcome.Failed)
                                {
                                    return new RedactWordsBatchResult()
                                    {
                                        ErrorMessage = page_result.ErrorMessage,
                                        Pages = page_redaction_results,
                                    };
                                }
                            }

                            // Cancellation is checked after the page finishes, so a page in
                            // progress is never cut short.
                            if (item_progress.UserCancelled)
                            {
                                item_progress.Complete("Redaction cancelled");

                                logger.LogWarning("Redaction Cancelled by User");

                                return new RedactWordsBatchResult()
                                {
                                    UserCancelled = true,
                                    Pages = page_redaction_results
                                };
                            }

                            item_progress.StatusValue++;
                        }

                        item_progress.Complete("Redaction completed");

                        return new RedactWordsBatchResult()
                        {
                            Pages = page_redaction_results
                        };
                    }
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return new RedactWordsBatchResult()
            {
                ErrorMessage = ex.Message,
                Pages = page_redaction_results
            };
        }
    }

    /// <summary>
    /// Redacts words on the given page which match any one of the given patterns
    /// </summary>
    private static RedactWordsResult ApplyRedactionsToPage(
        IDocumentPage document_page,
        IReadOnlyList<SearchProfile> search_profiles,
        NotateWorkspace notate_workspace,
        ImageOcrRecognition ocr_toolkit,
        OcrRecognitionOptions recognition_options,
        ExtractPdfTextModes extract_pdf_text_mode,
        bool brand_annotations,
        bool allow_branding_in_colour,
        bool brand_as_opaque,
        string save_file_path,
        ImageSaveOptions image_save_options,
        IMemoryServices memory_services,
        ILogger logger)
    {
        // OCRs the page, optionally merges PDF text words, runs every profile's patterns over the
        // lines, passes matches through the profile's filter, then draws one annotation per run of
        // matched words on a line. With branding on, the redactions are burned in and the file
        // saved without annotations; otherwise the annotations are saved with the image. Returns
        // Ignored when nothing matched, Failed on OCR, filter or annotation failure.
        try
        {
            ImageInfo page_image_info;
            RecognitionWord[] ocr_words;

            // This first load is used only for image info and OCR and is disposed before
            // searching; the page is loaded again only if something matches.
            using (var img = ImageX.FromFile(notate_workspace.ImagXpress, document_page.PageReference.Path, document_page.PageReference.PageNumber))
            {
                page_image_info = img.GetImageInfo(logger);

                ocr_words = ocr_toolkit.PerformOcrRecognitionOnImageX(notate_workspace.ImagXpress, img, recognition_options);

                // A null word array is treated as an OCR failure; an empty array continues and
                // ends as Ignored.
                if (ocr_words == null)
                {
                    logger.LogWarning("OCR page for redaction failed");

                    return new RedactWordsResult
                    {
                        Outcome = RedactWordsOutcome.Failed,
                        ErrorMessage = "OCR page failed",
                    };
                }
            }

            List<RecognitionWord>? pdf_words = null;

            // In merge mode the original PDF page's text words are extracted at the image's dpi,
            // rounded half to even, sorted by area.
            if (extract_pdf_text_mode == ExtractPdfTextModes.Merge)
            {
                pdf_words = document_page.OriginalPdfPageOrCurrent().ExtractRecognitionWordsFromPdf(
                    new Size(Convert.ToInt32(Math.Round(page_image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(page_image_info.ResolutionY, MidpointRounding.ToEven))),
                    RecognitionWordSortMode.ByArea,
                    true,
                    memory_services,
                    logger);
            }

            // The merge runs only when PDF extraction produced at least one word.
            if (pdf_words?.Count > 0)
            {
                ocr_words = ocr_words.MergeOcrAndPdfRecognitionWords(pdf_words, logger).ToArray();
            }

            // The size passed to the line list is built from the page resolution, rounded half to
            // even: 299.7 and 300.5 both become 300.
            var image_size = new Size(
                Convert.ToInt32(Math.Round(page_image_info.ResolutionX)),
                Convert.ToInt32(Math.Round(page_image_info.ResolutionY)));

            const double max_hspace = 2.5; // 2.5 is similar to Discovery and UDW - it combines redaction text which is slightly separated, but not spread too much ... we can tweak if we need to
            var ocr = new OcrLineList(
                ocr_words,
                image_size,
                max_hspace);

            var results = new List<PatternRedactionResult>();

            // With no words nothing is searched and the method falls through to Ignored.
            if (ocr_words != null && ocr_words.Any())
            {
                var regex_search = new OcrRegexSearch(logger);

                foreach (var search_profile in search_profiles)
                {
                    var profile_results = new List<PatternRedactionResult>();

                    // Blank patterns are skipped; each remaining pattern is searched vertically
                    // with no output filter or skip string.
                    foreach (var pattern in search_profile.SearchPatterns.Where(search_pattern => !string.IsNullOrWhiteSpace(search_pattern)))
                    {
                        var patterns_matches = regex_search.FindMatches(
                            ocr,
                            pattern,
                            SearchDirections.Vertical,
                            null,
                            NullOutputTextFilter.Instance,
                            (TextContainsSkipString?)null);

                        if (patterns_matches != null)
                        {
                            foreach (var pattern_match in patterns_matches)
                            {
                                // Every match becomes one result listing its words, each tagged
                                // with the profile so the reason code and colour can be looked up
                                // when drawing.
                                profile_results.Add(new PatternRedactionResult
                                {
                                    Pattern = pattern,
                                    RedactedWords = pattern_match.MatchedWords
                                        .Select(
                                            matched_word =>
                                                new RedactionWordResult(search_profile, matched_word, -1))
                                        .ToList()
                                });
                            }
                        }
                    }

                    // The filter runs only when the profile has both results and a filter; a
                    // failing filter ends the page as Failed before anything is drawn.
                    if (profile_results.Any() && search_profile.PatternResultFilter != null)
                    {
                        // run the text analysers over the redacted text if we're going to pass it back to caller
                        // otherwise just return the raw OCR output

                        RedactionPatternFilterResult analyser_results =
                            search_profile.PatternResultFilter.Filter(profile_results);

                        if (analyser_results.IsSuccess)
                        {
                            profile_results = analyser_results.Results.ToList();
                        }
                        else
                        {
                            return new RedactWordsResult
                            {
                                Outcome = RedactWordsOutcome.Failed,
                                ErrorMessage = analyser_results.ErrorMessage
                            };
                        }
                    }

                    // Results collect across profiles in profile order, and that order is the
                    // order the annotations are drawn in.
                    results.AddRange(profile_results);
                }

                if (results.Count > 0)
                {
                    // The page is loaded again for drawing, and LoadAnnotations brings its
                    // existing annotations into the workspace.
                    using var img = ImageX.FromFile(notate_workspace.ImagXpress, document_page.PageReference.Path, document_page.PageReference.PageNumber);

                    var notate_control = notate_workspace.NotateXpress;

                    LoadAnnotations(notate_workspace.ImageXView, notate_control, img);

                    Layer layer;

                    // Hiding every existing layer before adding the new layer means Brand works
                    // from the redactions layer alone.
                    if (brand_annotations)
                    {
                        notate_control.Layers.Cast<Layer>().ToList().ForEach(l => l.Visible = false);

                        // create a new layer for redactions - we just want a set of redactions whilst we brand
                        // we need to put the existing layers back afterwards
                        layer = new Layer
                        {
                            Name = "Redactions"
                        };

                        notate_control.Layers.Add(layer);
                    }
                    else
                    {
                        // we append redactions onto existing annotation layer(s)
                        layer = notate_control.GetTopOrNewLayer();
                    }

                    try
                    {
                        // The depth starts from what the image needs for saving and may be raised
                        // by redaction colours below.
                        int bpp = new BitDepthForSaving(img).Query();
                        var backstyle = brand_as_opaque ? BackStyle.Translucent : BackStyle.Opaque;

#pragma warning disable IDE0059 // Unnecessary assignment of a value
                        foreach (var pattern_result in results)
                        {
                            using (var redaction_word_enumerator = pattern_result.RedactedWords.GetEnumerator())
                            {
                                // Walks the matched words in order, merging consecutive words that
                                // lie on the same line as the first word of the run into one box.
                                // Example: words A and B on one line then C on the next give two
                                // boxes, A∪B and C. When the inner loop stops on a new-line word,
                                // Current already holds it and the outer loop starts the next run
                                // from it without advancing.
                                bool more_words = redaction_word_enumerator.MoveNext();
                                while (more_words)
                                {
                                    var word_result = redaction_word_enumerator.Current;
                                    var merge_area = word_result.TextArea;

                                    while ((more_words = redaction_word_enumerator.MoveNext()) && redaction_word_enumerator.Current.IsOnSameLineAs(word_result))
                                    {
                                        merge_area = merge_area.Union(redaction_word_enumerator.Current.TextArea);
                                    }

                                    // The annotation uses the reason code and colour of the
                                    // profile that matched the run's first word.
                                    if (AddRedactionAnnotation(
                                            img,
                                            layer,
                                            merge_area,
                                            word_result.SearchProfile.ReasonCode,
                                            word_result.SearchProfile.Colour,
                                            backstyle,
                                            logger))
                                    {
                                        // The depth is raised only when branding with colour
                                        // allowed: a grey redaction such as (128,128,128) needs at
                                        // least 8 bpp, any other colour except black or white
                                        // needs at least 24.
                                        if (brand_annotations)
                                        {
                                            // if branding and we are allowing colour in the image, work out whether we need to bump bpp back up
                                            if (allow_branding_in_colour)
                                            {
                                                // determine whether we need to brand the output in colour
                                                var c = word_result.SearchProfile.Colour;
                                                if (word_result.SearchProfile.Colour != Color.Black && word_result.SearchProfile.Colour != Color.White)
                                                {
                                                    if (c.R == c.G && c.G == c.B)
                                                    {
                                                        bpp = Math.Max(bpp, 8);
                                                    }
                                                    else
                                                    {
                                                        bpp = Math.Max(bpp, 24);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // One failed annotation ends the page as Failed with
                                        // nothing saved; the message is also stored on the word
                                        // result.
                                        return new RedactWordsResult
                                        {
                                            Outcome = RedactWordsOutcome.Failed,
                                            ErrorMessage = word_result.ErrorMessage = "Failed to add annotation(s)",
                                        };
                                    }
                                }
                            }
                        }
#pragma warning restore IDE0059

                        var image_resolution_fixer = new ImageXResolutionFixer(img, logger);

                        // The image's resolution is repaired before saving when it is not valid,
                        // and memory diagnostics are logged after the repair.
                        if (!image_resolution_fixer.HasValidResolution())
                        {
                            image_resolution_fixer.RepairResolution();

                            memory_services.LogDiagnostics();
                        }

                        if (brand_annotations)
                        {
                            // With opaque branding requested, every element in every layer gets an
                            // opaque back style before Brand runs.
                            if (brand_as_opaque)
                            {
                                ForceBackStyleToOpaque(notate_control);
                            }

                            // The page is marked as branded before Brand runs, so the mark is set
                            // even if branding then throws.
                            document_page.AnnotationsBranded = true;

                            notate_control.Layers.Brand(bpp);
                            notate_control.Layers.Clear();

                            // The branded file is saved without annotations because the redactions
                            // are now part of the pixels.
                            var so = image_save_options.SelectSaveOptions(bpp);
                            so.Annotations.Save = false;

                            img.Save(save_file_path, so);
                        }
                        else
                        {
                            // not branding, so need something persisted, turn on annotations save
                            TurnAnnotationSavingOn(notate_control);

                            // Annotation saving is turned on in both the control and the save
                            // options so the redaction layer is written with the image.
                            var so = image_save_options.SelectSaveOptions(bpp);
                            so.Annotations.Save = true;

                            img.Save(save_file_path, so);

                            // I realise we don't normally clear the working document until after it's saved, but this page will go through again
                            // when annotation removal occurs and we want to avoid skipping it or complicating any more things
                            notate_control.Layers.Clear();
                        }
                    }
                    finally
                    {
                        // The layer is disposed on every exit from the drawing step, whether it is
                        // the new redactions layer or the existing top layer.
                        layer.Dispose();
                    }

                    return new RedactWordsResult
                    {
                        Outcome = RedactWordsOutcome.Completed,
                        Redactions = results
                    };
                }
            }

            // Reached when OCR found no words or no pattern matched; nothing is saved for the
            // page.
            return new RedactWordsResult
            {
                Outcome = RedactWordsOutcome.Ignored
            };
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return new RedactWordsResult
            {
                Outcome = RedactWordsOutcome.Failed,
                ErrorMessage = ex.Message,
            };
        }
    }

    /// <summary>
    /// Sets the control to save all layers in NotateXpress format whenever the image is saved.
    /// </summary>
    public static void TurnAnnotationSavingOn(this NotateXpress notate_xpress)
    {
        notate_xpress.ImagXpressSave = true;

        var so = new Drarivan.NotateXpressSdk.SaveOptions();
        so.AnnType = AnnotationType.NotateXpress;
        so.AllLayers = true;

        notate_xpress.Layers.SetSaveOptions(so);
    }

    /// <summary>
    /// Walks every element of every layer, hidden layers included.
    /// </summary>
    private static void ForceBackStyleToOpaque(NotateXpress notate_xpress)
    {
        foreach (Layer l in notate_xpress.Layers)
        {
            foreach (Element e in l.Elements)
            {
                ForceElementBackStyleToOpaque(e);
            }
        }
    }

    /// <summary>
    /// Only polygon, protractor, rectangle, stamp and text elements get an opaque back style; every
    /// other element type is left as it is.
    /// </summary>
    private static void ForceElementBackStyleToOpaque(Element element)
    {
        switch (element)
        {
            case PolygonTool t:
                t.BackStyle = BackStyle.Opaque;
                break;
            case ProtractorTool t:
                t.BackStyle = BackStyle.Opaque;
                break;
            case RectangleTool t:
                t.BackStyle = BackStyle.Opaque;
                break;
            case StampTool t:
                t.BackStyle = BackStyle.Opaque;
                break;
            case TextTool t:
                t.BackStyle = BackStyle.Opaque;
                break;
        }
    }

    /// <summary>
    /// Reduces the size of the given font (down to a minimum size) if it cannot fit in the given bounds
    /// </summary>
    private static void ReduceFontSizeToFitText(
        Drarivan.ImagXpressSdk.Resolution resolution,
        string text,
        Rectangle bounds,
        ref Font font,
        float minimum_font_size,
        ILogger logger)
    {
        // Shrinks the font two points per step until the measured text fits the bounds or the
        // minimum is reached. The ref font is replaced with each smaller one and the previous font
        // disposed. Example with 21 and minimum 4.5: 21, 19, 17 … 5, then 4.5. An exception is
        // logged and swallowed, leaving the font at the last size reached.
        if (resolution == null) throw new ArgumentNullException("resolution");
        if (font == null) throw new ArgumentNullException("font");

        try
        {
            Size szf = GetImageTextSize(resolution, text, font);

            while ((szf.Width > bounds.Width || szf.Height > bounds.Height) && font.Size > minimum_font_size)
            {
                var original_font = font;

                var new_font_size = Math.Max(minimum_font_size, font.Size - 2);

                font = new Font(
                    original_font.FontFamily,
                    new_font_size,
                    original_font.Style);

                original_font.Dispose();

                szf = GetImageTextSize(resolution, text, font);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Adds a notate xpress text annotation to the layer
    /// </summary>
    private static bool AddRedactionAnnotation(
        ImageX image,
        Layer layer,
        Rectangle text_bounds,
        string reason_code,
        Color colour,
        BackStyle back_style,
        ILogger logger)
    {
        try
        {
            // The box is padded by 10 pixels on the left and 5 on the other sides: text
            // (100,200)-(300,240) becomes (90,195)-(305,245).
            var redaction_area = Rectangle.FromLTRB(
                text_bounds.Left - 10,
                text_bounds.Top - 5,
                text_bounds.Right + 5,
                text_bounds.Bottom + 5);

            // Without a reason code the redaction is a filled rectangle in the profile's colour;
            // with one it is a text box showing the code.
            if (string.IsNullOrEmpty(reason_code))
            {
                var tool = new RectangleTool
                {
                    FillColor = colour,
                    BackStyle = back_style,
                    PenColor = colour,
                    PenWidth = 0,
                    BoundingRectangle = redaction_area
                };

                layer.Elements.Add(tool);
            }
            else
            {
                using (var text_tool = new TextTool())
                {
                    // The reason code starts at 28 scaled to 21 and can shrink to 6 scaled to 4.5
                    // to fit the padded box.
                    float preferred_font_size = ScaleFontSizeForNotateXpress(28.0f);
                    float minimum_font_size = ScaleFontSizeForNotateXpress(6.0f);

                    var text_font = new Font(
                        "Times New Roman",
                        preferred_font_size,
                        FontStyle.Regular);

                    try
                    {
                        image.ResolutionUnits = System.Drawing.GraphicsUnit.Inch;

                        // Units are set to inches first so the fit is measured at the image's dots
                        // per inch.
                        ReduceFontSizeToFitText(
                            image.Resolution,
                            reason_code,
                            redaction_area,
                            ref text_font,
                            minimum_font_size,
                            logger);

                        // set text colour to black or white depending on redaction colour (if colour is white text will be black, otherwise white)
                        if (colour == Color.White)
                        {
                            text_tool.TextColor = Color.Black;
                        }
                        else
                        {
                            text_tool.TextColor = Color.White;
                        }

                        // The text box is filled with the profile's colour and the code is centred
                        // within the padded box.
                        text_tool.BackStyle = back_style;
                        text_tool.BackColor = colour;
                        text_tool.PenWidth = 0;
                        text_tool.TextOrientation = TextOrientation.Horizontal;
                        text_tool.TextJustification = TextJustification.Center;
                        text_tool.BoundingRectangle = redaction_area;
                        text_tool.TextFont = text_font;

                        // note that we are setting the Text property after resetting font etc, because NotateXpress will set back 
                        // the AutoSize property after Font has been set
                        text_tool.Text = reason_code;

                        layer.Elements.Add(text_tool);
                    }
                    finally
                    {
                        text_font?.Dispose();
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Returns a fixed name for each known element type; the first matching case wins, and any
    /// other type gives "UnknownTool". The names for FreeHandTool and PolyLineTool are spelled
    /// "FreehandTool" and "PolylineTool", so consumers must match that casing.
    /// </summary>
    private static string GetElementTypeName(Element element)
    {
        switch (element)
        {
            case BlockHighlightTool _: return "BlockHighlightTool";
            case ButtonTool _: return "ButtonTool";
            case EllipseTool _: return "EllipseTool";
            case FreeHandTool _: return "FreehandTool";
            case ImageTool _: return "ImageTool";
            case LineTool _: return "LineTool";
            case NoteTool _: return "NoteTool";
            case PolygonTool _: return "PolygonTool";
            case PolyLineTool _: return "PolylineTool";
            case RectangleTool _: return "RectangleTool";
            case RulerTool _: return "RulerTool";
            case StampTool _: return "StampTool";
            case TextTool _: return "TextTool";
        }

        return "UnknownTool";
    }

    /// <summary>
    /// Translucent maps to OpaqueWithAlpha and Transparent to Transparent; Opaque and any other
    /// value map to OpaqueWithCurrentColor.
    /// </summary>
    private static AnnotationBackStyles ConvertToBackStyle(BackStyle back_style)
    {
        switch (back_style)
        {
            case BackStyle.Translucent: return AnnotationBackStyles.OpaqueWithAlpha;
            case BackStyle.Transparent: return AnnotationBackStyles.Transparent;
            default: return AnnotationBackStyles.OpaqueWithCurrentColor;
        }
    }

    private static bool IsElementColoured(Element element)
    {
        // A colour counts as coloured when it is neither pure black nor pure white in RGB; alpha
        // is ignored. Grey (128,128,128) counts, and (0,0,0) and (255,255,255) do not. One such
        // colour among the listed ones is enough.
        Func<Color[], bool> IsColoured = (Color[] colours) =>
            colours.Any(n =>
                ((n.R != 0x00) || (n.B != 0x00) || (n.G != 0x00)) &&
                ((n.R != 0xFF) || (n.B != 0xFF) || (n.G != 0xFF)));

        switch (element)
        {
            case BlockHighlightTool bht:
                {
                    return IsColoured(new Color[] { bht.FillColor });
                }
            case ButtonTool bt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                bt.BackColor,
                                bt.BevelLightColor,
                                bt.BevelShadowColor,
                                bt.TextColor
                        });
                }
            case EllipseTool et:
                {
                    return IsColoured(
                        new Color[]
                        {
                                et.FillColor,
                                et.HatchColor,
                                et.PenColor
                        });
                }
            case FreeHandTool fht:
                {
                    return IsColoured(new Color[] { fht.PenColor });
                }
            case ImageTool imt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                imt.FillColor,
                                imt.HatchColor,
                                imt.PenColor
                        });
                }
            case LineTool lt:
                {
                    return IsColoured(new Color[] { lt.PenColor });
                }
            case NoteTool nt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                nt.BackColor,
                                nt.TextColor
                        });
                }
            case PolygonTool pgt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                pgt.FillColor,
                                pgt.HatchColor,
                                pgt.PenColor
                        });
                }
            case PolyLineTool pl:
                {
                    return IsColoured(new Color[] { pl.PenColor });
                }
            case RectangleTool rt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                rt.FillColor,
                                rt.HatchColor,
                                rt.PenColor
                        });
                }
            case RulerTool rs:
                {
                    return IsColoured(
                        new Color[]
                        {
                                rs.BackColor,
                                rs.PenColor,
                                rs.TextColor
                        });
                }
            case StampTool sm:
                {
                    return IsColoured(
                        new Color[]
                        {
                                sm.BackColor,
                                sm.HatchColor,
                                sm.PenColor,
                                sm.TextColor
                        });
                }
            case TextTool tt:
                {
                    return IsColoured(
                        new Color[]
                        {
                                tt.BackColor,
                                tt.HatchColor,
                                tt.PenColor,
                                tt.TextColor
                        });
                }
            // Element types not listed are treated as having no colour.
            default:
                return false;
        }
    }

    /// <summary>
    /// Every listed colour of the element becomes black unless it is pure white in RGB, which is
    /// kept as it is, alpha included. Grey (200,200,200) and red both become black. Element types
    /// not listed are left unchanged.
    /// </summary>
    private static void ConvertElementColoursToBlackAndWhite(Element element)
    {
        Func<Color, Color> ConvertToBlackAndWhite = (Color colour) =>
        (colour.R != 0xFF) || (colour.B != 0xFF) || (colour.G != 0xFF) ? Color.Black : colour;

        switch (element)
        {
            case BlockHighlightTool bht:
                {
                    bht.FillColor = ConvertToBlackAndWhite(bht.FillColor);
                    break;
                }
            case ButtonTool bt:
                {
                    bt.BackColor = ConvertToBlackAndWhite(bt.BackColor);
                    bt.BevelLightColor = ConvertToBlackAndWhite(bt.BevelLightColor);
                    bt.BevelShadowColor = ConvertToBlackAndWhite(bt.BevelShadowColor);
                    bt.TextColor = ConvertToBlackAndWhite(bt.TextColor);
                    break;
                }
            case EllipseTool et:
                {
                    et.FillColor = ConvertToBlackAndWhite(et.FillColor);
                    et.HatchColor = ConvertToBlackAndWhite(et.HatchColor);
                    et.PenColor = ConvertToBlackAndWhite(et.PenColor);
                    break;
                }
            case FreeHandTool fht:
                {
                    fht.PenColor = ConvertToBlackAndWhite(fht.PenColor);
                    break;
                }
            case ImageTool imt:
                {
                    imt.FillColor = ConvertToBlackAndWhite(imt.FillColor);
                    imt.HatchColor = ConvertToBlackAndWhite(imt.HatchColor);
                    imt.PenColor = ConvertToBlackAndWhite(imt.PenColor);
                    break;
                }
            case LineTool lt:
                {
                    lt.PenColor = ConvertToBlackAndWhite(lt.PenColor);
                    break;
                }
            case NoteTool nt:
                {
                    nt.BackColor = ConvertToBlackAndWhite(nt.BackColor);
                    nt.TextColor = ConvertToBlackAndWhite(nt.TextColor);
                    break;
                }
            case PolygonTool pgt:
                {
                    pgt.FillColor = ConvertToBlackAndWhite(pgt.FillColor);
                    pgt.HatchColor = ConvertToBlackAndWhite(pgt.HatchColor);
                    pgt.PenColor = ConvertToBlackAndWhite(pgt.PenColor);
                    break;
                }
            case PolyLineTool pl:
                {
                    pl.PenColor = ConvertToBlackAndWhite(pl.PenColor);
                    break;
                }
            case RectangleTool rt:
                {
                    rt.FillColor = ConvertToBlackAndWhite(rt.FillColor);
                    rt.HatchColor = ConvertToBlackAndWhite(rt.HatchColor);
                    rt.PenColor = ConvertToBlackAndWhite(rt.PenColor);
                    break;
                }
            case RulerTool rs:
                {
                    rs.BackColor = ConvertToBlackAndWhite(rs.BackColor);
                    rs.PenColor = ConvertToBlackAndWhite(rs.PenColor);
                    rs.TextColor = ConvertToBlackAndWhite(rs.TextColor);
                    break;
                }
            case StampTool sm:
                {
                    sm.BackColor = ConvertToBlackAndWhite(sm.BackColor);
                    sm.HatchColor = ConvertToBlackAndWhite(sm.HatchColor);
                    sm.PenColor = ConvertToBlackAndWhite(sm.PenColor);
                    sm.TextColor = ConvertToBlackAndWhite(sm.TextColor);
                    break;
                }
            case TextTool tt:
                {
                    tt.BackColor = ConvertToBlackAndWhite(tt.BackColor);
                    tt.HatchColor = ConvertToBlackAndWhite(tt.HatchColor);
                    tt.PenColor = ConvertToBlackAndWhite(tt.PenColor);
                    tt.TextColor = ConvertToBlackAndWhite(tt.TextColor);
                    break;
                }
        }
    }
}
