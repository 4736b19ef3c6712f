/*
 * Narrows search results to the one whose rectangle centre lies nearest the centre of a near-field
 * zone. The zone centre is computed once in the constructor. Each result's centre offset is then
 * turned into a weighted distance.
 */
using System.Drawing;
using PriraTor.Drawing.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchResultFilters
{
    using System.Numerics;
    using System.Collections.Generic;
    using System.Linq;

    public class ClosestNearFieldFilter : ISearchResultFilter
    {
        private readonly Vector2 _nearFieldCenter;
        private readonly ILogger _logger;

        public ClosestNearFieldFilter(Rectangle near_field_zone, ILogger logger)
        {
            _nearFieldCenter = RectangleCenter(near_field_zone);
            _logger = logger;
        }

        public IEnumerable<DiscoverResult> Apply(IEnumerable<DiscoverResult> search_results)
        {
            _logger.LogInformation("Filtering search results by closest to field");

            // Only the nearest result is kept. Because OrderBy is stable, a tie keeps the earlier
            // input result. Empty input gives an empty array.
            return search_results
                .Select(SearchResultToTuple)
                .Where(i => i.Item1 != null)
                .OrderBy(i => i.Item1)
                .Select(i => i.Item2)
                .Take(1)
                .ToArray();
        }

        private (double?, DiscoverResult) SearchResultToTuple(DiscoverResult search_result)
        {
            var resulTCenter = RectangleCenter(search_result.Area);
            var distToNearField = Vector2.Subtract(resulTCenter, _nearFieldCenter);
            // Only the vertical offset is squared, so vertical distance weighs far more once it
            // exceeds one pixel; offset (10, 3) gives sqrt(100+81)≈13.5, while (3, 10) gives
            // sqrt(9+10000)≈100.
            var weightedDist = new Vector2(distToNearField.X, distToNearField.Y * distToNearField.Y);
            return (weightedDist.Length(), search_result);
        }

        private static Vector2 RectangleCenter(Rectangle rectangle)
        {
            var rectangleCenter = rectangle.Center();
            return new Vector2(rectangleCenter.X, rectangleCenter.Y);
        }
    }
}
