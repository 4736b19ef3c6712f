/*
 * Pairs a page number with its page reference and the per-profile discovery results for that page.
 * The constructor throws ArgumentNullException if the reference or the results are null. The page
 * number is stored without any check.
 */
using PriraTor.Documents.Abstractions;
using System;
using System.Collections.Generic;

namespace PriraTor.Discovery
{
    public class DiscoveryPageResult
    {
        public int PageNumber { get; }

        public IFilePageReference PageReference { get; }

        public IEnumerable<DiscoveryProfileResult> ProfileResults { get; }

        public DiscoveryPageResult(int page_number, IFilePageReference page_reference, IEnumerable<DiscoveryProfileResult> profile_results)
        {
            PageNumber = page_number;

            PageReference = page_reference ?? throw new ArgumentNullException(nameof(page_reference));
            ProfileResults = profile_results ?? throw new ArgumentNullException(nameof(profile_results));
        }
    }
}
