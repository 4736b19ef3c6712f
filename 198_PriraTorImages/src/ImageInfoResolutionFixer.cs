/*
 * Wraps another image info query and fills in any zero resolution from a default before returning.
 * It changes the ImageInfo it receives in place and logs which axis it replaced.
 */
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images;

public class ImageInfoResolutionFixer : IImageInfoQuery
{
    private readonly IImageInfoQuery _decoratee;
    private readonly Dpi _defaultResolution;

    private readonly ILogger _logger;

    public ImageInfoResolutionFixer(IImageInfoQuery image_info_query, Dpi default_resolution, ILogger logger)
    {
        _decoratee = image_info_query;
        _defaultResolution = default_resolution;
        _logger = logger;
    }

    public ImageInfo Query()
    {
        var result = _decoratee.Query();

        // The case where both axes are zero is checked first, so it logs one message and sets both
        // values. The later branches each fix only one axis and leave the other as it came.
        if ((result.ResolutionX == 0.0) && (result.ResolutionY == 0.0))
        {
            _logger.LogInformation("Image has no resolution defined, using default of " + Dpi.Format(_defaultResolution));

            result.ResolutionX = _defaultResolution.Horizontal;
            result.ResolutionY = _defaultResolution.Vertical;
        }
        else if (result.ResolutionX == 0.0)
        {
            _logger.LogInformation($"Image has no horizontal resolution defined, using default of {_defaultResolution.Horizontal} dpi");

            result.ResolutionX = _defaultResolution.Horizontal;
        }
        else if (result.ResolutionY == 0.0)
        {
            _logger.LogInformation($"Image has no vertical resolution defined, using default of {_defaultResolution.Vertical} dpi");

            result.ResolutionY = _defaultResolution.Vertical;
        }

        return result;
    }
}

/// <summary>
/// Uses new Dpi(200) as the default resolution.
/// </summary>
public class ImageInfoResolutionFixerDefault : ImageInfoResolutionFixer
{
    public ImageInfoResolutionFixerDefault(IImageInfoQuery image_info_query, ILogger logger) : base(image_info_query, new Dpi(200), logger)
    {
    }
}
