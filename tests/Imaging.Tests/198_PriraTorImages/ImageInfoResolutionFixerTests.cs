/*
 * Checks that the resolution fixer wraps another image-info query, fills each axis whose
 * resolution is 0 with 200, and keeps any axis already set. Each case passes a fixed ImageInfo
 * through a small query and compares both axes of the result.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Images;

namespace Imaging.Tests.PriraTorImages;

public class ImageInfoResolutionFixerTests
{
    private sealed class Fixed(ImageInfo info) : IImageInfoQuery
    {
        public ImageInfo Query() => info;
    }

    [Theory]
    [InlineData(0, 0, 200, 200)]
    [InlineData(300, 0, 300, 200)]
    [InlineData(0, 150, 200, 150)]
    [InlineData(300, 150, 300, 150)]
    public void A_missing_resolution_takes_the_default_per_axis(double x, double y, double expected_x, double expected_y)
    {
        // Each axis is judged on its own: 300 by 0 becomes 300 by 200.
        var info = new ImageInfoResolutionFixerDefault(new Fixed(new ImageInfo { ResolutionX = x, ResolutionY = y }), NullLogger.Instance).Query();
        Assert.Equal((expected_x, expected_y), (info.ResolutionX, info.ResolutionY));
    }

}
