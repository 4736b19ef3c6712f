/*
 * Holds the outcome of a search: a success flag, every match found and the one chosen as primary.
 * Fail gives an unsuccessful result with an empty Matches list and a null PrimaryMatch.
 */
using System.Collections.Generic;

namespace PriraTor.Discovery
{
    public class DiscoverSearchResult
    {
        public List<DiscoverResult> Matches { get; } = new List<DiscoverResult>();

        public bool Success { get; set; }

        public DiscoverResult PrimaryMatch { get; set; }

        public static DiscoverSearchResult Fail()
        {
            return new DiscoverSearchResult {Success = false};
        }
    }
}
