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
}
