/*
 * Writes an annotated page back into a multi-page TIFF at Path, replacing the page with the given
 * number. OutputPage first repairs an invalid image resolution, logging memory diagnostics when it
 * does. It then picks TIFF save options using the image's bit depth and the annotation flag.
 * ReplacePage saves the page to a temporary TIFF, inserts it at page_number and deletes the old
 * page. Any failure there is logged, and OutputPage turns it into an InvalidOperationException.
 */
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.IO;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Imaging.Annotations.OutputHandlers;

public class MultiPageTiffOutputHandler : IPageOutputHandler
{
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public MultiPageTiffOutputHandler(string path, IMemoryServices memory_services, ILogger logger)
    {
        Path = path;
        _memoryServices = memory_services;
        _logger = logger;
    }

    public string Path { get; set; }

    public void OutputPage(int page_number, ImagXpress imagxpress, ImageX image, int bits_per_pixel, bool save_annotations)
    {
        var resolution_fixer = new ImageXResolutionFixer(image, _logger);
        if (!resolution_fixer.HasValidResolution())
        {
            resolution_fixer.RepairResolution();
            _memoryServices.LogDiagnostics();
        }

        var format = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
        var save_options = format.SelectSaveOptions(new BitDepthForSaving(image).Query());
        save_options.Annotations.Save = save_annotations;
        if (!ReplacePage(imagxpress, image, save_options, Path, page_number))
        {
            throw new InvalidOperationException("The annotated page could not be written to " + Path + ".");
        }
    }

    private bool ReplacePage(ImagXpress imagxpress, ImageX image, SaveOptions save_options, string image_path, int page_number)
    {
        try
        {
            string save_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
            // Any file already at the temporary path is removed before saving.
            FileDeleter.Instance.Delete(save_path);
            // Save the image and replace the original with the annotated image
            image.Save(save_path, save_options);
            ImageX.InsertPage(imagxpress, save_path, image_path, page_number);
            // After the insert, the old page has shifted down one place, so it now sits at
            // page_number + 1.
            ImageX.DeletePage(imagxpress, image_path, page_number + 1);
            FileDeleter.Instance.Delete(save_path);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
