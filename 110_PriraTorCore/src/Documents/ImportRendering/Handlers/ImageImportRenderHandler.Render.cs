// Written for the build: the Render method of ImageImportRenderHandler, which was not shipped (the class
// is partial; its options, checks and colour-depth step are in ImageImportRenderHandler.cs). Each page
// of the image file becomes one page of output: kept as it is when its resolution, depth and JPEG
// orientation already fit the options, otherwise loaded, resized into the resolution range, turned
// upright, brought into the depth range and saved as a single-page file with the configured save options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public partial class ImageImportRenderHandler
{
    /// <summary>
    /// Each page of the source yields one result, in page order, whose SourceDocumentChain points
    /// at the same page number of the source file. The output is either a page of one shared copy
    /// of the source or a new single-page TIFF.
    /// </summary>
    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        var results = new List<ImportRenderPageResult>();

        try
        {
            using var progress = item_progress_factory.CreateItemProgress("Importing image ... Please Wait");
            // One ImagXpress instance serves every page query, load and save below, and is
            // disposed when the try block ends.
            using var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();

            // A page count of 0 or less still gives one pass, so a file whose count cannot be read
            // is tried as a single page.
            int page_count = Math.Max(1, ImageX.NumPages(imagxpress, source_path));
            // The whole page count is added to the render counter before any page is processed.
            _pageRenderCounter.IncrementBy(page_count);
            progress.StatusMax = page_count;

            string extension = Path.GetExtension(source_path).ToLowerInvariant();
            // The test goes by extension only; since it is lower-cased first, ".JPG" also counts
            // as JPEG.
            bool is_jpeg = extension is ".jpg" or ".jpeg";
            // This path is held outside the loop so that a multi-page file whose pages all fit is
            // copied only once.
            string? kept_copy_path = null;

            for (int page_number = 1; page_number <= page_count; page_number++)
            {
                progress.StatusMessage = $"Importing page {page_number} of {page_count}";

                var image_info = ImageInfoQuery.GetImageInfo(imagxpress, source_path, page_number, _logger);
                Dpi current_resolution = image_info.Dpi;
                // The source resolution is brought into the configured min/max range; equal values
                // mean no resampling is needed.
                Dpi new_resolution = ResolutionChanger.LimitResolution(current_resolution, _options.MinResolution, _options.MaxResolution);

                IFilePageReference output_reference;
                // jpeg_rotation is set by this check and is only used by RenderPage when the page
                // cannot be kept as it is.
                if (SourceImageCanBeUsedAsInitialRender(source_path, current_resolution, new_resolution, image_info, is_jpeg, imagxpress, page_number, out int jpeg_rotation))
                {
                    // The source is copied once into the render folder, so later steps never touch
                    // the input file; each page refers to its page of the copy.
                    if (kept_copy_path == null)
                    {
                        kept_copy_path = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, extension.TrimStart('.'));
                        File.Copy(source_path, kept_copy_path);
                        _logger.LogInformation("Using '{source_path}' as it is ('{copy}')", source_path, kept_copy_path);
                    }
                    output_reference = new FilePageReference(page_number, kept_copy_path);
                }
                else
                {
                    // Every page taken this way becomes its own TIFF file in the target folder.
                    output_reference = RenderPage(imagxpress, source_path, page_number, image_info, new_resolution, jpeg_rotation, render_options.TargetFolderPath);
                }

                results.Add(new ImportRenderPageResult
                {
                    OutputFile = output_reference,
                    SourceDocumentChain = new List<ImportRenderSource>
                    {
                        new() { SourceDocument = new FilePageReference(page_number, source_path) }
                    }
                });

                progress.StatusValue = page_number;

                // The check comes after the page's result is added, but throwing means no results
                // are returned at all.
                if (progress.UserCancelled || cancellation_token.IsCancellationRequested)
                {
                    progress.Complete("Import image cancelled");
                    throw new OperationCanceledException($"Image rendering of '{source_path}' cancelled");
                }
            }

            progress.Complete("Import image completed");
        }
        catch (Exception ex) when (ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException)
        {
            // These types pass through unchanged, so cancellation and the page limit reach callers
            // as themselves and an ImportRenderException is not wrapped a second time.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // Any other failure is logged and rethrown as an ImportRenderException naming the
            // source file.
            throw new ImportRenderException(source_path, $"Failed to render '{source_path}'", ex);
        }

        if (results.Count > 0)
        {
            // Only the last page is flagged as the end of the document. The loop always runs at
            // least once, so the list is non-empty whenever this line is reached.
            results[^1].MarksEndOfDocument = true;
        }

        return results;
    }

    private IFilePageReference RenderPage(ImagXpress imagxpress, string source_path, int page_number, PriraTor.Images.ImageInfo image_info, Dpi new_resolution, int jpeg_rotation, string target_folder)
    {
        using var image = ImageX.FromFile(imagxpress, source_path, page_number);
        using var lazy_processor = new LazyDisposable<Processor>(() => new Processor(imagxpress, image));

        ResolutionChanger.EnsureImageResolution(lazy_processor, image, image_info, new_resolution);

        var processor = lazy_processor.Value;
        processor.Image = image;

        // EXIF orientation: 3 is upside down, 6 and 8 are turned a quarter each way.
        double angle = jpeg_rotation switch
        {
            3 => 180,
            6 => 90,
            8 => 270,
            _ => 0
        };
        if (angle != 0)
        {
            _logger.LogInformation("Rotating page {page} by {angle} degrees from its EXIF orientation {orientation}", page_number, angle, jpeg_rotation);
            processor.Rotate(angle);
        }

        // The resulting bit depth decides which save options are used next.
        ChangeImageColourDepth(processor, _options.MinBitDepth, _options.MaxBitDepth, "image", out int new_bit_depth, out _);

        var save_options = _options.SaveOptions.SelectSaveOptions(new_bit_depth);
        string target_path = PathUtil.GenerateTempFilePath(target_folder, "tif");
        processor.Image.Save(target_path, save_options);

        if (!File.Exists(target_path))
        {
            throw new FileNotFoundException($"Target file not found after conversion: {target_path}");
        }

        // The saved file holds only this page, so the reference is always to page 1.
        return new FilePageReference(1, target_path);
    }
}
