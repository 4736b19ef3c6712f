/*
 * Declares a named detection strategy that yields results for one field from OCR text lines, using
 * the profile, an output filter and a match counter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Recognition.Text;


namespace PriraTor.Discovery;

public interface IMatchStrategy
{
    string Name { get; }

    IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
        IOutputTextFilter output_text_filter, OcrLineList search_text_lines,
        ProfileMatchCount profile_match_count);
}
