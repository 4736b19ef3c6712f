// Written for the build: see HttpClientOptions.cs.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.Discovery;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Discovery profile sets and their profiles on the authority server.
    /// </summary>
    public interface IDiscoveryClient : IDisposable
    {
        Task<ApiResult<IEnumerable<DiscoveryProfileSet>>> GetAllDiscoveryProfileSetsAsync();
        Task<ApiResult<DiscoveryProfileSet>> GetDiscoveryProfileSetAsync(Guid profile_set_uid);
        Task<ApiResult<DiscoveryProfileSet>> CreateDiscoveryProfileSetAsync(DiscoveryProfileSet profile_set);
        Task<ApiResult<DiscoveryProfileSet>> UpdateDiscoveryProfileSetAsync(Guid profile_set_uid, DiscoveryProfileSet profile_set);
        Task<ApiResult> DeleteDiscoveryProfileSetAsync(Guid profile_set_uid);
        /// <summary>
        /// The ids are sent as a JSON array in the wanted order.
        /// </summary>
        Task<ApiResult> ReOrderDiscoveryProfilesAsync(Guid profile_set_uid, IList<Guid> ordered_profile_ids);
        /// <summary>
        /// Each date that is given becomes a query filter; with neither date, the bare route is
        /// asked.
        /// </summary>
        Task<ApiResult<IEnumerable<DiscoveryProfile>>> GetDiscoveryProfilesAsync(Guid profile_set_uid, DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null);
        Task<ApiResult<DiscoveryProfile>> CreateDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile);
        Task<ApiResult<DiscoveryProfile>> UpdateDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile);
        /// <summary>
        /// Returns the profile the server answers with, while the set delete returns status only.
        /// </summary>
        Task<ApiResult<DiscoveryProfile>> DeleteDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile);
    }

    /// <summary>
    /// Routes: api/v1/discovery/profilesets[/{set uid}[/order | /profiles[/{profile uid}]]]. A
    /// profile is addressed by its Meta.Uid.
    /// </summary>
    public class DiscoveryClient : AuthorityServerClientBase, IDiscoveryClient
    {
        /// <summary>
        /// Root route; the set, order and profile routes all extend it.
        /// </summary>
        private const string PROFILE_SETS = "api/v1/discovery/profilesets";

        public DiscoveryClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }

        /// <summary>
        /// Format D writes 36 lowercase characters with hyphens, such as
        /// 1b4e28ba-2fa1-11d2-883f-0016d3cca427.
        /// </summary>
        private static string SetPath(Guid profile_set_uid) => $"{PROFILE_SETS}/{profile_set_uid:D}";

        /// <summary>
        /// The uid comes from the profile's Meta.Uid and is escaped. A profile with no Meta or no
        /// Uid yields a path ending in "/profiles/".
        /// </summary>
        private static string ProfilePath(Guid profile_set_uid, DiscoveryProfile discovery_profile)
            => $"{SetPath(profile_set_uid)}/profiles/{Uri.EscapeDataString(discovery_profile.Meta?.Uid ?? string.Empty)}";

        /// <summary>
        /// GET on the root route, with no body.
        /// </summary>
        public Task<ApiResult<IEnumerable<DiscoveryProfileSet>>> GetAllDiscoveryProfileSetsAsync()
            => SendAsync<IEnumerable<DiscoveryProfileSet>>(HttpMethod.Get, PROFILE_SETS);

        public Task<ApiResult<DiscoveryProfileSet>> GetDiscoveryProfileSetAsync(Guid profile_set_uid)
            => SendAsync<DiscoveryProfileSet>(HttpMethod.Get, SetPath(profile_set_uid));

        /// <summary>
        /// The set is POSTed to the root route, and the server's answer becomes Value.
        /// </summary>
        public Task<ApiResult<DiscoveryProfileSet>> CreateDiscoveryProfileSetAsync(DiscoveryProfileSet profile_set)
            => SendAsync<DiscoveryProfileSet>(HttpMethod.Post, PROFILE_SETS, profile_set);

        /// <summary>
        /// The uid in the route comes from the argument, not from the set body.
        /// </summary>
        public Task<ApiResult<DiscoveryProfileSet>> UpdateDiscoveryProfileSetAsync(Guid profile_set_uid, DiscoveryProfileSet profile_set)
            => SendAsync<DiscoveryProfileSet>(HttpMethod.Put, SetPath(profile_set_uid), profile_set);

        /// <summary>
        /// DELETE with no body; the result holds the status only.
        /// </summary>
        public Task<ApiResult> DeleteDiscoveryProfileSetAsync(Guid profile_set_uid)
            => SendAsync(HttpMethod.Delete, SetPath(profile_set_uid));

        /// <summary>
        /// The id list is PUT as a JSON array to the set's order route.
        /// </summary>
        public Task<ApiResult> ReOrderDiscoveryProfilesAsync(Guid profile_set_uid, IList<Guid> ordered_profile_ids)
            => SendAsync(HttpMethod.Put, $"{SetPath(profile_set_uid)}/order", ordered_profile_ids);

        public Task<ApiResult<IEnumerable<DiscoveryProfile>>> GetDiscoveryProfilesAsync(Guid profile_set_uid, DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
        {
            // Collects the optional filters; stays empty when neither date is given.
            var query = new List<string>();
            // The round-trip "o" form is escaped, so the colons and the plus sign of the offset
            // are percent-encoded.
            if (created_after.HasValue) query.Add("createdAfter=" + Uri.EscapeDataString(created_after.Value.ToString("o")));
            if (modified_after.HasValue) query.Add("modifiedAfter=" + Uri.EscapeDataString(modified_after.Value.ToString("o")));
            // The "?" is added only when there is at least one filter, and the filters are joined
            // with "&".
            var path = $"{SetPath(profile_set_uid)}/profiles" + (query.Count > 0 ? "?" + string.Join("&", query) : string.Empty);
            return SendAsync<IEnumerable<DiscoveryProfile>>(HttpMethod.Get, path);
        }

        /// <summary>
        /// POSTs the new profile to the profiles collection of the set.
        /// </summary>
        public Task<ApiResult<DiscoveryProfile>> CreateDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile)
            => SendAsync<DiscoveryProfile>(HttpMethod.Post, $"{SetPath(profile_set_uid)}/profiles", discovery_profile);

        /// <summary>
        /// PUTs to the profile's own route, built from its Meta.Uid, with the same profile as the
        /// body.
        /// </summary>
        public Task<ApiResult<DiscoveryProfile>> UpdateDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile)
            => SendAsync<DiscoveryProfile>(HttpMethod.Put, ProfilePath(profile_set_uid, discovery_profile), discovery_profile);

        /// <summary>
        /// The profile also goes out as a JSON body, because SendCoreAsync adds content whenever
        /// the body is not null.
        /// </summary>
        public Task<ApiResult<DiscoveryProfile>> DeleteDiscoveryProfileAsync(Guid profile_set_uid, DiscoveryProfile discovery_profile)
            => SendAsync<DiscoveryProfile>(HttpMethod.Delete, ProfilePath(profile_set_uid, discovery_profile), discovery_profile);
    }
}
