using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Discovery;

namespace PriraTor.AuthorityServer.Discovery
{
	/// <summary>
	/// Access profiles on a server hosted discovery profile set, by providing all interactions with authority server through this interface.
	/// </summary>
	/// <seealso cref="DiscoveryProfileSetClient"/>
	/// <seealso cref="ConnectionManager"/>
	public interface IDiscoveryProfileSetClient
	{
		/// <summary>
		/// Get all the available discovery profiles
		/// </summary>
		Task<ApiResult<System.Collections.Generic.IEnumerable<DiscoveryProfile>>> GetDiscoveryProfilesAsync(DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null);

		/// <summary>
		/// Create a new discovery profile. The version returned indicates the version when the creation will
		/// take effect
		/// </summary>
		Task<ApiResult<DiscoveryProfile>> CreateDiscoveryProfileAsync(DiscoveryProfile discovery_profile);

		/// <summary>
		/// Update an existing discovery profile if it exists and if the versions are matching. If the version of the profile is the current live profile a new
		/// profile will also be created with the updated values.
		///
		/// Given the meta object contains the version, we update the version on this object when called to reflect that, so the next update will let the next version check work
		/// unless there was an update occuring
		/// </summary>
		Task<ApiResult<DiscoveryProfile>> UpdateDiscoveryProfileAsync(DiscoveryProfile discovery_profile);

		/// <summary>
		/// Delete a discovery profile at the given version (only possible when no live profiles) if it exists
		/// </summary>
		Task<ApiResult<DiscoveryProfile>> DeleteDiscoveryProfileAsync(DiscoveryProfile discovery_profile);

		/// <summary>
		/// Reorganise the order of profiles within a profile set
		/// </summary>
		Task<ApiResult> ReOrderDiscoveryProfilesAsync(System.Collections.Generic.IList<Guid> ordered_profile_ids);
	}
}
