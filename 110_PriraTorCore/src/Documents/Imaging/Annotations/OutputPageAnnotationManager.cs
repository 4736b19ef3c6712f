/*
 * Reads and commits NXP annotation data for document pages. GetAnnotationData returns the bytes
 * straight from the page model, or, when the source is unspecified, from the annotation tags of a
 * TIFF page. CommitAnnotations builds a single-page TIFF copy of the page in a temp file and
 * writes the model's bytes into its tags. It then clears the model data and stores the file as the
 * page's updated render in the batch repository. After a commit the page's source is Unspecified,
 * so later reads go through the TIFF-tag branch.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Imaging.Annotations;

public class OutputPageAnnotationManager
{
    /// <summary>
    /// Compared by FileHasExtension, so both spellings of the TIFF extension count.
    /// </summary>
    private static readonly string[] TiffExtensions = ["tif", "tiff"];

    public static byte[]? GetAnnotationData(DocumentPage page, ILogger logger)
    {
        try
        {
            switch (page.AnnotationSource)
            {
                case AnnotationSources.PageModel:
                    logger.LogTrace("Getting NXP annotation data from OutputDocumentPage model");
                    return page.AnnotationData;

                case AnnotationSources.Unspecified:
                default:
                    // guess annotation data location based on the file type
                    if (IsTiffFile(page.PageReference.Path))
                    {
                        logger.LogDebug(
                            $"Loading NXP annotation data from TIFF image tags. Path='{page.PageReference.Path}' PageNumber={page.PageReference.PageNumber}");

                        return GetNxpAnnotationDataFromTiffPage(page.PageReference);
                    }

                    // A non-TIFF page with no model data is treated as carrying no annotations.
                    return null;
            }
        }
        catch (Exception ex)
        {
            // Any failure, including one in the TIFF tag read, is logged and returned as null, so
            // callers cannot tell a failure from a page without annotations.
            logger.LogError("{ex}", ex);
            return null;
        }
    }

    public static byte[] GetNxpAnnotationDataFromTiffPage(IFilePageReference file_page_reference)
    {
        // A separate ImagXpress instance is created and disposed within each call.
        using var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
        using var imagX = ImageX.ReadAllMetaData(imagxpress, file_page_reference.Path, file_page_reference.PageNumber);

        var tag_reader_writer = new ImageXAnnotationTagReaderWriter(imagX);

        return tag_reader_writer.Read();
    }

    private static bool IsTiffFile(string path)
    {
        return path.FileHasExtension(TiffExtensions);
    }

    public static CommitAnnotationsResult CommitAnnotations(LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> lazy_imagxpress,
        IBatchRepository batch_repository, Batch batch, DocumentPage page, ILogger logger)
    {
        switch (page.AnnotationSource)
        {
            case AnnotationSources.Unspecified:
            default:
                // Pages without model-held annotations need nothing written, so neither the page
                // nor the repository is touched.
                return new CommitAnnotationsResult { PageWasModified = false }; // no annotations to commit

            case AnnotationSources.PageModel:
                string tiff_path_to_annotate = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                // copy file to new TIFF file if required
                if (!IsTiffFile(page.PageReference.Path))
                {
                    using (var imagex = ImageX.FromFile(lazy_imagxpress.Value,
                               page.PageReference.Path, page.PageReference.PageNumber))
                    {
                        var save_options = new SaveOptions
                        {
                            Format = ImageXFormat.Tiff
                        };

                        // Greyscale and colour pages use LZW; bilevel pages use CCITT Group 4,
                        // which only handles 1 bit per pixel.
                        if (imagex.BitsPerPixel > 1)
                        {
                            save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.LZW;
                        }
                        else
                        {
                            save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.CcittGroup4;
                        }

                        imagex.Save(tiff_path_to_annotate, save_options);
                    }
                }
                // extract page if page number > 1
                else if (ImageX.NumPages(lazy_imagxpress.Value, page.PageReference.Path) > 1)
                {
                    // A multi-page TIFF is not copied whole, because the annotations are written
                    // to page 1 of the temp file; only the referenced page is moved into it.
                    logger.LogDebug(
                        $"Extracting page {page.PageReference.PageNumber} from file '{page.PageReference.Path}' to '{tiff_path_to_annotate}'");

                    var save_options = new SaveOptions
                    {
                        Format = ImageXFormat.Tiff
                    };
                    save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.CcittGroup4;
                    save_options.Tiff.MultiPage = false;

                    // The temp file starts with a 1x1 white placeholder page. After the referenced
                    // page is inserted at position 1, the placeholder becomes page 2 and is
                    // deleted.
                    using (var blank_image = new ImageX(lazy_imagxpress.Value, 1, 1, 1, System.Drawing.Color.White))
                    {
                        blank_image.Save(tiff_path_to_annotate, save_options);   
                    }                    

                    ImageX.InsertPages(lazy_imagxpress.Value, page.PageReference.Path, page.PageReference.PageNumber, 1, tiff_path_to_annotate, 1);
                    ImageX.DeletePage(lazy_imagxpress.Value, tiff_path_to_annotate, 2);
                }
                else
                {
                    logger.LogDebug($"Copying batch page file '{page.PageReference.Path}' to '{tiff_path_to_annotate}'");
                    // A single-page TIFF is copied as it is, keeping its own compression.
                    File.Copy(page.PageReference.Path, tiff_path_to_annotate);
                }

                try
                {
                    // Once the tags are written, source and data are cleared, so a second commit
                    // returns PageWasModified false instead of writing the same annotations again.
                    WriteNxpAnnotationDataToTiffPage(lazy_imagxpress.Value, tiff_path_to_annotate, 1, page.AnnotationData, logger);

                    // mark the page as having annotations in the image
                    page.AnnotationSource = AnnotationSources.Unspecified;
                    page.AnnotationData = null;

                    batch_repository.StoreUpdatedPageRender(batch, page, new FilePageReference(1, tiff_path_to_annotate));

                    return new CommitAnnotationsResult { PageWasModified = true };
                }
                catch
                {
                    // If writing or storing fails, the temp file is removed before the exception
                    // is rethrown.
                    File.Delete(tiff_path_to_annotate);
                    throw;
                }
        }
    }

    /// <summary>
    /// Loads all metadata of the page, replaces the annotation tag through the reader/writer, and
    /// saves the metadata back to the same file and page.
    /// </summary>
    private static void WriteNxpAnnotationDataToTiffPage(ImagXpress imagxpress, string path, int page_number, byte[] annotation_data, ILogger logger)
    {
        logger.LogDebug($"Reading image metadata");
        using var imagX = ImageX.ReadAllMetaData(imagxpress, path, page_number);

        var tag_reader_writer = new ImageXAnnotationTagReaderWriter(imagX);
        tag_reader_writer.Write(annotation_data);

        logger.LogDebug($"Writing image metadata");
        ImageX.SaveAllMetaData(imagxpress, imagX, path, page_number);
    }
}
