/*
 * Writes one rendered page image to a temporary TIFF and registers that file in the batch
 * repository as the new render of the matching document page. OutputPage first repairs an invalid
 * image resolution. It then picks save options by bit depth and optionally keeps annotations in
 * the saved file. Finally it flags the page as branded and hands the file to
 * StoreUpdatedPageRender.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Imaging.Annotations.OutputHandlers;

public class BatchPageAnnotationOutputHandler : IPageOutputHandler
{
    private readonly BatchContext _batchContext;
    private readonly IReadOnlyList<DocumentPage> _documentPages;
    private readonly ImageSaveOptions _imageSaveOptions;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public BatchPageAnnotationOutputHandler(BatchContext batch_context, IReadOnlyList<DocumentPage> document_pages, ImageSaveOptions image_save_options,
        IMemoryServices memory_services, ILogger logger)
    {
        // Batch context, page list and save options are required; memory services and logger are
        // stored as given, and memory services are only used when a resolution repair happens.
        _batchContext = batch_context ?? throw new ArgumentNullException(nameof(batch_context));
        _documentPages = document_pages ?? throw new ArgumentNullException(nameof(document_pages));
        _imageSaveOptions = image_save_options ?? throw new ArgumentNullException(nameof(image_save_options));
        _memoryServices = memory_services;
        _logger = logger;
    }

    public void OutputPage(int page_number, ImagXpress imagxpress, ImageX image, int bits_per_pixel, bool save_annotations)
    {
        var resolution_fixer = new ImageXResolutionFixer(image, _logger);
        if (!resolution_fixer.HasValidResolution())
        {
            resolution_fixer.RepairResolution();

            _memoryServices.LogDiagnostics();
        }

        string path_to_save_annotated_image = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

        SaveOptions save_options = _imageSaveOptions.SelectSaveOptions(bits_per_pixel);
        save_options.Annotations.Save = save_annotations;

        _logger.LogInformation($"Saving output markup page to '{path_to_save_annotated_image}'");

        image.Save(path_to_save_annotated_image, save_options);

        // page_number is one-based: page 1 maps to element 0 of the page list.
        var page = _documentPages[page_number - 1];
        page.AnnotationsBranded = true;

        // The new file holds the saved image as its first page, hence PageNumber 1.
        _batchContext.BatchRepository.StoreUpdatedPageRender(_batchContext.Batch, page, new FilePageReference{Path = path_to_save_annotated_image, PageNumber = 1});
    }

}
