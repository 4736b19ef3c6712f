/*
 * Presents an image that is already loaded, with its ImagXpress instance, as an IImageAcquirer.
 * ImageInfo is queried again on every read, so replacing Image changes later results.
 */
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Drarivan;

public class ExistingImageAcquirer : IImageAcquirer
{
    private readonly ILogger _logger;

    public ExistingImageAcquirer(ImagXpress imagxpress, ImageX image, ILogger logger)
    {
        ImagXpress = imagxpress;
        Image = image;
        _logger = logger;
    }

    public ImagXpress ImagXpress { get; private set; }

    public ImageX Image { get; set; }

    public ImageInfo ImageInfo => new ImageInfoResolutionFixerDefault(new ImageInfoFromImageX(Image), _logger).Query();
}
