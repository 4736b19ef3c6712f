/*
 * Writes an image of a chosen size, resolution and background colour to a file. The size is given
 * either in inches or as a standard paper size, which is converted to inches and passed to the
 * first overload. Each call creates its own ImagXpress instance and disposes it after saving.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;
using System.Drawing;

namespace PriraTor.Images.Drarivan;

public class BlankPageWriter
{
    private readonly IImagXpressFactory _imagxpressFactory;
    private readonly ILogger _logger;

    public BlankPageWriter(IImagXpressFactory imagxpress_factory, ILogger logger)
    {
        _imagxpressFactory = imagxpress_factory;
        _logger = logger;
    }

    public void SaveBlankPage(
        string target_file_path,
        SizeF size_in_inches,
        Dpi dpi,
        Color back_colour,
        ImageXFormat image_format)
    {
        // Pixels are inches times dots per inch, truncated. For example, 8.5 by 11 inches at 200
        // dpi gives 1700 by 2200.
        var width = (int)(size_in_inches.Width * dpi.Horizontal);
        var height = (int)(size_in_inches.Height * dpi.Vertical);

        var save_options = new SaveOptions { Format = image_format };

        // The instance must outlive the image built from it, and is disposed after that image.
        using var imagxpress = _imagxpressFactory.Create();
        {
            using var image = new ImageX(imagxpress, width, height, 1, back_colour);
            _logger.LogInformation($"Saving blank page to \"{target_file_path}\"");
            image.Save(target_file_path, save_options);
        }
    }

    public void SaveBlankPage(
        string target_file_path,
        PaperSizes page_size,
        Dpi dpi,
        Color back_colour,
        ImageXFormat image_format)
    {
        // The paper's width and length in inches become the width and height.
        var paper_details = StandardPaperSizes.GetSupportedPaperDetails(page_size);
        var size_in_inches = new SizeF(
            Convert.ToSingle(paper_details.PaperWidthInches),
            Convert.ToSingle(paper_details.PaperLengthInches));
        SaveBlankPage(target_file_path, size_in_inches, dpi, back_colour, image_format);
    }
}
