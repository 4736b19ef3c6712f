/*
 * Passes a barcode only when its whole area lies inside at least one search area; an empty area
 * list rejects every barcode.
 */
using System.Drawing;
using System.Linq;

namespace PriraTor.Core.Recognition.Barcode.Conditions;

internal class ContainedWithinSearchAreasCondition : IBarcodeCondition
{
    private readonly IReadOnlyList<Rectangle> _searchAreas;

    public ContainedWithinSearchAreasCondition(IReadOnlyList<Rectangle> search_areas)
    {
        _searchAreas = search_areas;
    }

    public bool Evaluate(BarcodeResult result)
    {
        return _searchAreas.Any(search_area => search_area.Contains(result.Area));
    }
}
