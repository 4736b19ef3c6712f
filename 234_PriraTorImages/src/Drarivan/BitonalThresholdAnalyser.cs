/*
 * Counts black pixels in zones of a page image for up to three threshold testers: blank page,
 * separator page and full page. It first measures zones of the area shared by every active
 * tester's search area, and gives each of those results to all testers. Each tester still in play
 * then measures the strips of its own search area that lie outside the shared area. Zones are
 * measured lazily, so stopping early leaves the rest unmeasured, and those zones are recorded as
 * unsearched. Unless AnalyseEntireArea is set, a tester drops out once
 * ThresholdTesterResult.ThresholdUnreachable returns true for it.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing.Extensions;
using PriraTor.Images.Enhancements.Drarivan;
using System.Drawing;

namespace PriraTor.Images.Drarivan;

public class BitonalThresholdAnalyser
{
    private readonly ImagXpress _imagxpress;
    /// <summary>
    /// The Image this processor holds when analysis starts is the page being measured. Measuring a
    /// multi-bit zone replaces that Image with a cropped copy of the zone.
    /// </summary>
    private readonly Processor _processor;
    private readonly IProcessorEnhancement[] _enhancements;
    private readonly ThresholdAnalyserOptions _options;

    public BitonalThresholdAnalyser(ImagXpress imagxpress, Processor processor, IProcessorEnhancement[] enhancements, ThresholdAnalyserOptions options)
    {
        _imagxpress = imagxpress;
        _processor = processor;
        _enhancements = enhancements;
        _options = options;
    }

    /// <summary>
    /// Returns one ThresholdTesterResult per non-null options entry. Each holds its zone results in
    /// measurement order and, where set, the zones left unmeasured.
    /// </summary>
    public ThresholdAnalyserResults AnalyseImage()
    {
        var analysis_result = new ThresholdAnalyserResults();

        // A tester whose options are null gets a null result and takes no part in measuring.
        analysis_result.BlankPageResult = _options.BlankPageOptions == null ? null : new ThresholdTesterResult { TesterOptions = _options.BlankPageOptions, ZoneResults = new List<ZoneBitonalResult>() };
        analysis_result.SeparatorPageResult = _options.SeparatorPageOptions == null ? null : new ThresholdTesterResult { TesterOptions = _options.SeparatorPageOptions, ZoneResults = new List<ZoneBitonalResult>() };
        analysis_result.FullPageResult = _options.FullPageOptions == null ? null : new ThresholdTesterResult { TesterOptions = _options.FullPageOptions, ZoneResults = new List<ZoneBitonalResult>() };

        var active_threshold_testers = new[] { analysis_result.BlankPageResult, analysis_result.SeparatorPageResult, analysis_result.FullPageResult }
            .Where(result => result != null)
            .Cast<ThresholdTesterResult>()
            .ToArray();

        // This area is shared by all active testers. If it is empty, no shared zones are measured
        // and each tester measures its whole search area in the second phase.
        var overall_search_area = active_threshold_testers
            .Select(result => result.TesterOptions.SearchArea)
            .Intersect();

        var search_zones = !overall_search_area.IsEmpty
            ? SplitSearchAreaIntoZones(overall_search_area)
            : Array.Empty<Rectangle>();

        // A separate array, so removing testers from it never changes which testers receive shared
        // results or unsearched zones.
        var threshold_testers = active_threshold_testers.ToArray();
        // Read once, before any measuring, because measuring a multi-bit zone points the processor
        // at a cropped copy.
        var page_image = _processor.Image;
        // Nothing is measured yet; each zone is measured only when the loop pulls it, so returning
        // early skips the remaining zones.
        var image_analysis = GetPageImageBitonalDetails(_imagxpress, page_image, _processor, search_zones, _enhancements);
        var zone_counter = 0;
        foreach (var bitonal_result in image_analysis)
        {
            zone_counter++;
           
            foreach (var tester in active_threshold_testers)
            {
                // Every active tester gets the shared result, including testers already removed
                // from threshold_testers.
                tester.ZoneResults.Add(bitonal_result);
            }

            if (!_options.AnalyseEntireArea)
            {
                // A tester removed here stays removed for the rest of the analysis.
                threshold_testers = threshold_testers.Where(tester_result => !ThresholdTesterResult.ThresholdUnreachable(tester_result)).ToArray();
            }

            if (!threshold_testers.Any())
            {
                // All have reached their threshold already
                foreach (var tester in active_threshold_testers)
                {
                    // The zones not yet pulled, plus this tester's own surrounding strips; none of
                    // them were measured. For example, after 3 of 16 zones, Skip leaves 13.
                    tester.UnsearchedZones = search_zones
                        .Skip(zone_counter)
                        .Concat(GetSurroundingZones(tester.TesterOptions.SearchArea, overall_search_area))
                        .ToList();
                }

                return analysis_result;
            }
        }

        // In the second phase each remaining tester measures its own strips separately, so an area
        // covered by two testers' strips is measured once per tester.
        foreach (var tester in threshold_testers)
        {
            var surrounding_zones = GetSurroundingZones(tester.TesterOptions.SearchArea, overall_search_area);
            var surrounding_image_analysis = GetPageImageBitonalDetails(_imagxpress, page_image, _processor, surrounding_zones, _enhancements);
            var analysis_result_counter = 0;
            foreach (var bitonal_result in surrounding_image_analysis)
            {
                analysis_result_counter++;
                tester.ZoneResults.Add(bitonal_result);
                // Checked after each strip so the tester stops at the first strip that makes its
                // threshold unreachable.
                if (!_options.AnalyseEntireArea && ThresholdTesterResult.ThresholdUnreachable(tester))
                {
                    // The strips after the one just measured. A tester that measures all its
                    // strips without this check firing has no UnsearchedZones assigned in this
                    // phase.
                    tester.UnsearchedZones = surrounding_zones
                        .Skip(analysis_result_counter)
                        .ToList();
                    break;
                }
            }
        }

        // With AnalyseEntireArea set, no tester is removed and no loop stops early, so every zone
        // has been measured.
        if (_options.AnalyseEntireArea)
        {
            // Confirmed that all areas have been searched
            foreach (var tester in active_threshold_testers)
            {
                tester.UnsearchedZones = new List<Rectangle>(0);
            }
        }

        return analysis_result;
    }
    

    /// <summary>
    /// Each axis is split into 4 only when it is over 512 pixels; exactly 512 stays whole. The last
    /// row or column takes the remainder: a width of 1003 gives columns 250, 250, 250 and 253 wide.
    /// Zones come out row by row, up to 16, and tile the area with no gaps.
    /// </summary>
    private static Rectangle[] SplitSearchAreaIntoZones(Rectangle search_area)
    {
        // Split into a 4x4 grid for the large sections, singular for small
        var column_count = search_area.Width > 512 ? 4 : 1;
        var column_width = search_area.Width / column_count;
        var column_locations = Enumerable.Range(0, column_count)
            .Select(i => search_area.Left + (i * column_width))
            .Append(search_area.Right)
            .ToArray();
        
        var row_count = search_area.Height > 512 ? 4 : 1;
        var row_height = search_area.Height / row_count;
        var row_locations = Enumerable.Range(0, row_count)
            .Select(i => search_area.Top +  (i * row_height))
            .Append(search_area.Bottom)
            .ToArray();

        return Enumerable.Range(0, row_count)
            .SelectMany(r => Enumerable.Range(0, column_count)
                .Select(c => Rectangle.FromLTRB(
                        column_locations[c],
                        row_locations[r],
                        column_locations[c + 1],
                        row_locations[r + 1])))
            .ToArray();
    }

    /// <summary>
    /// Returns up to four strips in a pinwheel that covers the search area minus the inner area,
    /// with no overlap when the inner area lies inside it. For search area 0,0–100,100 and inner
    /// area 10,10–90,90: left 0,10–10,100; top 0,0–90,10; right 90,0–100,90; bottom 10,90–100,100.
    /// Strips of zero or negative size are dropped, so an inner area equal to the search area gives
    /// none.
    /// </summary>
    private static Rectangle[] GetSurroundingZones(Rectangle search_area, Rectangle inner_area)
    {
        if (inner_area.IsEmpty)
        {
            return new[] { search_area }.Where(zone => zone.Height > 0 && zone.Width > 0).ToArray();
        }
        return new Rectangle[] {
            Rectangle.FromLTRB(search_area.Left, inner_area.Top, inner_area.Left, search_area.Bottom),
            Rectangle.FromLTRB(search_area.Left, search_area.Top, inner_area.Right, inner_area.Top),
            Rectangle.FromLTRB(inner_area.Right, search_area.Top, search_area.Right, inner_area.Bottom),
            Rectangle.FromLTRB(inner_area.Left, inner_area.Bottom, search_area.Right, search_area.Bottom)
        }
        .Where(zone => zone.Height > 0 && zone.Width > 0)
        .ToArray();
    }

    /// <summary>
    /// A lazy iterator that measures one zone per item pulled. Multi-bit images are cropped,
    /// reduced to 1 bpp and enhanced before counting; 1 bpp images are counted in place.
    /// </summary>
    private static IEnumerable<ZoneBitonalResult> GetPageImageBitonalDetails(
        ImagXpress imagxpress,
        ImageX image,
        Processor processor,
        IEnumerable<Rectangle> search_zones,
        IProcessorEnhancement[] enhancements)
    {
        foreach (var search_zone in search_zones)
        {
            long black_pixels;
            if (image.BitsPerPixel > 1) {
                // The viewer's rubberband is set to span the zone, from its location to its right
                // and bottom edges, so Copy returns just that part of the image.
                using var viewer = new ImageXView(imagxpress) { Image = image };
                viewer.Rubberband.Enabled = true;
                viewer.Rubberband.Start(search_zone.Location, false);
                viewer.Rubberband.Update(new Point(search_zone.Right, search_zone.Bottom));
                using var rubberband_copy = viewer.Rubberband.Copy();
                {
                    processor.Image = rubberband_copy;
                    // An image over 8 bpp is reduced in two steps, for example 24 to 8 (optimized
                    // palette) and then 8 to 1 (system palette). An image of 8 bpp or fewer goes
                    // straight to 1. No dithering is used in either step.
                    if (processor.Image.BitsPerPixel > 8)
                    {
                        processor.ColorDepth(8, PaletteType.Optimized, DitherType.None);
                    }
                    processor.ColorDepth(1, PaletteType.System, DitherType.None);
                    // Select is lazy, so ToArray forces each enhancement to run on the zone copy
                    // before counting. Their results are discarded.
                    if (enhancements?.Any() == true)
                    {
                        enhancements
                            .Select(e => e.Enhance(imagxpress, processor))
                            .ToArray(); // To enforce eager evaluation for the enhancements
                    }
                    black_pixels = processor.ColorCount(Color.Black);
                }
                // Caution: the above using block calls Dispose on the ImageX object, so it needs to
                // stay here as a statement rather than code in the yield statement further down.
            } else
            {
                // Counts the processor's current image restricted to the zone, then turns area
                // mode off so later processor calls see the whole image.
                processor.EnableArea = true;
                processor.SetArea(search_zone);
                black_pixels = processor.ColorCount(Color.Black);
                processor.EnableArea = false;
            }

            // Only the zone and its count leave the loop; the cropped copy has already been
            // disposed.
            yield return new ZoneBitonalResult { Zone = search_zone, BlackPixels = black_pixels };
        }
    }
}
