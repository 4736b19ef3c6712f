/*
 * Flags a page for deletion when ImageUtil.ImageIsBlank judges its grayscale render blank, using
 * the search area, white-percentage threshold and despeckle choice from DeleteBlankPageOptions.
 */
using PriraTor.WebApps.Pdf.Imaging;
using ImageMagick;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class DeleteBlankPageFilter : IPageFilter
{
    private readonly DeleteBlankPageOptions _options;
    private readonly ILogger                _logger;

    public DeleteBlankPageFilter(DeleteBlankPageOptions options, ILogger logger)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _logger  = logger;
    }

    public Task ExecuteAsync(PageFilterContext pageContext)
    {
        using var image = pageContext.PageRaster.RenderToGrayscaleImage();
        var imageUtil = new ImageUtil(_logger);

        // ImageIsBlank returns false on any error, so a page that cannot be analysed is kept.
        if (imageUtil.ImageIsBlank(image, _options.SearchAreaPercent, _options.BlankPageWhitePercent,
                                   _options.ImproveColouredPageDetection))
        {
            _logger.LogInformation("Page is blank");
            pageContext.MarkForDeletion();
        }

        return Task.CompletedTask;
    }
}
