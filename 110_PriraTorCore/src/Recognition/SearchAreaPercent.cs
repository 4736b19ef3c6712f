using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PriraTor.Drawing;

namespace PriraTor.Core.Recognition;

/// <summary>
/// Holds an image size together with a search area given as percentages of that size.
/// </summary>
[SuppressMessage("Style", "IDE0060:Remove unused parameter")]
public class SearchAreaPercent
{
    private readonly Size _imageSize;
    private readonly SizeD _searchAreaPercent;

    public SearchAreaPercent(Size image_size, SizeD search_area_percent)
    {
        _imageSize = image_size;
        _searchAreaPercent = search_area_percent;
    }

    // Written for the build (not shipped): the area to examine is the given percentage of the
    // image's width and height, centred on the image (80% leaves a 10% margin on every side), so
    // scanner edges and punch holes stay outside it. Percentages are kept within 0 to 100.
    public Rectangle CalculateRectangle()
    {
        double width_percent = Math.Clamp((double)_searchAreaPercent.Width, 0, 100);
        double height_percent = Math.Clamp((double)_searchAreaPercent.Height, 0, 100);

        int width = (int)Math.Round(_imageSize.Width * width_percent / 100.0);
        int height = (int)Math.Round(_imageSize.Height * height_percent / 100.0);

        return new Rectangle((_imageSize.Width - width) / 2, (_imageSize.Height - height) / 2, width, height);
    }
}
