using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Discovery;
using IDiscoveryClient = PriraTor.AuthorityServer.Client.IDiscoveryClient;

namespace PriraTor.AuthorityServer.Discovery
{
	/// <summary>
	/// Client access point for discovery profiles stored in an authority server profile set
	/// </summary>
	public class DiscoveryProfileSetClient : IDiscoveryProfileSetClient
	{
		/// <summary>
		/// Discovery profile set configuration unique ID
		/// </summary>
		private readonly Guid _profileSetUid;

		/// <summary>
		/// Authority server discovery client
		/// </summary>
		private readonly IDiscoveryClient _client;

		/// <summary>
		/// Creates the profile set client
		/// </summary>
		/// <param name="uid">Profile set unique ID</param>
		/// <param name="client">Discovery API client to use</param>
		public DiscoveryProfileSetClient(Guid uid, IDiscoveryClient client)
		{
			// The UID is stored unchecked; an empty GUID is passed through to the server as is.
			_profileSetUid = uid;
			_client = client;
		}

		#region IDiscoveryProfileSetClient Interface

		/// <summary>
		/// Every call is scoped to the profile set given at construction, so callers never pass the
		/// set UID themselves.
		/// </summary>
		public Task<ApiResult<System.Collections.Generic.IEnumerable<DiscoveryProfile>>> GetDiscoveryProfilesAsync(DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null) => _client.GetDiscoveryProfilesAsync(_profileSetUid, created_after, modified_after);

		public Task<ApiResult<DiscoveryProfile>> CreateDiscoveryProfileAsync(DiscoveryProfile discovery_profile) => _client.CreateDiscoveryProfileAsync(_profileSetUid, discovery_profile);

		public Task<ApiResult<DiscoveryProfile>> UpdateDiscoveryProfileAsync(DiscoveryProfile discovery_profile) => _client.UpdateDiscoveryProfileAsync(_profileSetUid, discovery_profile);

		public Task<ApiResult<DiscoveryProfile>> DeleteDiscoveryProfileAsync(DiscoveryProfile discovery_profile) => _client.DeleteDiscoveryProfileAsync(_profileSetUid, discovery_profile);

		public Task<ApiResult> ReOrderDiscoveryProfilesAsync(IList<Guid> ordered_profile_ids) => _client.ReOrderDiscoveryProfilesAsync(_profileSetUid, ordered_profile_ids);
		#endregion
	}
}
