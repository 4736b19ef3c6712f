/*
 * Filters output pages by testing each page image for blankness, keeping the non-blank pages in
 * their original order. The job gives the search area as horizontal and vertical percentages of
 * the page, and a white percentage that is turned into a maximum black percentage; e.g. 98 percent
 * white allows at most 2 percent black. When the job enables deleting blank coloured pages, a fine
 * despeckle enhancement is applied to colour images before analysis. Each page's image is loaded
 * from its file and analysed on its own.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Desktop.Jobs.Output;

internal class BlankPageDeleter
{
    private readonly JobConfiguration _job;
    private readonly ILogger _logger;

    public BlankPageDeleter(JobConfiguration job, ILogger logger)
    {
        _job = job;
        _logger = logger;
    }

    /// <summary>
    /// page_numbers_offset only shifts the page numbers written to the log; an empty input gives an
    /// empty list.
    /// </summary>
    public List<DocumentPage> DeleteBlankPages(IReadOnlyList<DocumentPage> output_pages, int page_numbers_offset)
    {
        // Handle possibility that user deleted all pages (0 pages scanned).
        var result = new List<DocumentPage>();
        var search_area_perc = new SizeD(_job.OutputBlankPageHorizontalPercent, _job.OutputBlankPageVerticalPercent);
        var delete_colour_blank_pages = _job.OutputDeleteBlankColouredPages;
        // Null when coloured-page deletion is off, so colour images are then analysed without any
        // enhancement.
        var blank_page_colour_enhancements = delete_colour_blank_pages ? new IProcessorEnhancement[] { new DespeckleFineEnhancement() } : null;
        var max_black_percent = 100.0 - Convert.ToDouble(_job.OutputBlankPageWhitePercent);
        var page = 0;

        foreach (var page_image in output_pages)
        {
            // The counter is 1-based, so with an offset of 2 the first page is logged as page 3.
            page++;

            if (OutputPageIsBlank(page_image, max_black_percent, search_area_perc, blank_page_colour_enhancements))
            {
                _logger.LogInformation($"Page {page + page_numbers_offset } is blank and will not be output");
            }
            else
            {
                result.Add(page_image);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true unless the white-page threshold test reports its threshold as unreachable for
    /// this image.
    /// </summary>
    private bool OutputPageIsBlank(DocumentPage output_page, double blank_page_max_black_percent,
        SizeD search_area_percent, IProcessorEnhancement[]? blank_page_colour_enhancements)
    {
        using var source_acquisition = new FileImageAcquirer(output_page.PageReference!, _logger);
        using var processor = new Drarivan.ImagXpressSdk.Processor(source_acquisition.ImagXpress);
        processor.Image = source_acquisition.Image;
        var full_image_rect = new System.Drawing.Rectangle(0, 0, processor.Image.Width, processor.Image.Height);
        // The search rectangle is derived from the image's pixel size and the job's horizontal and
        // vertical percentages.
        var max_blank_area_rect = new SearchAreaPercent(full_image_rect.Size, search_area_percent).CalculateRectangle();
        var options = new ThresholdAnalyserOptions
        {
            BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(max_blank_area_rect, blank_page_max_black_percent)
        };

        // Apply blank colour enhancements here
        var colour_enhancements = processor.Image.BitsPerPixel > 1 ? blank_page_colour_enhancements : null;

        // Enhancements are passed only for images above 1 bit per pixel; bitonal images are
        // analysed unchanged.
        var analyser = new BitonalThresholdAnalyser(source_acquisition.ImagXpress, processor, colour_enhancements, options);
        var analyser_result = analyser.AnalyseImage();
        var thresh_unreachable = ThresholdTesterResult.ThresholdUnreachable(analyser_result.BlankPageResult);
        return !thresh_unreachable;
    }
}
