/*
 * Pairs one discovery match with the page and profile results it came from, so matches can be
 * scored and ranked across pages. All three inputs are required. PageNumber, PageReference and
 * Profile read through to the wrapped results instead of copying them.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Discovery
{
    public sealed class RankedDiscoveryResult
    {
        public RankedDiscoveryResult(
            DiscoveryPageResult page_result,
            DiscoveryProfileResult profile_result,
            DiscoverResult discover_result)
        {
            PageResult = page_result ?? throw new ArgumentNullException(nameof(page_result));
            ProfileResult = profile_result ?? throw new ArgumentNullException(nameof(profile_result));
            Result = discover_result ?? throw new ArgumentNullException(nameof(discover_result));
        }

        public DiscoveryPageResult PageResult { get; }

        public int PageNumber => PageResult.PageNumber;

        public IFilePageReference PageReference => PageResult.PageReference;

        public DiscoveryProfileResult ProfileResult { get; }

        public DiscoveryProfileConfiguration Profile => ProfileResult.Profile;

        public DiscoverResult Result { get; }

        /// <summary>
        /// Score and Rank stay zero until they are set, because the constructor does not compute
        /// them.
        /// </summary>
        public int Score { get; set; }

        public int Rank { get; set; }
    }
}
