using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using IDiscoveryClient = PriraTor.AuthorityServer.Client.IDiscoveryClient;

namespace PriraTor.AuthorityServer.Discovery
{
	/// <summary>
	/// The discovery profile set manager provides a means to manipulate (create, rename, delete) profile sets.
	///
	/// It manipulates the profile set meta data only. It can be used to perform management function without loading
	/// the underlying profile data or need to know the version of the profile data.
	///
	/// Discovery profile connection managers are an alternative method of acessing discovery profiles that use versioning.
	///
	/// Version Unaware
	///
	/// The manager uses an unversioned client to manipulate the profile set meta data.
	/// </summary>
	public class DiscoveryProfileSetManager
	{
		private readonly ILogger _logger;
		private readonly IDiscoveryClientFactory _clientFactory;
		private readonly DiscoveryRequestBuilder _requestBuilder;

		public DiscoveryProfileSetManager(
			ILogger logger,
			IDiscoveryClientFactory client_factory,
			DiscoveryRequestBuilder request_builder)
		{
			_logger = logger;
			_clientFactory = client_factory;
			_requestBuilder = request_builder;
		}

		public async Task<ApiResult<System.Collections.Generic.IEnumerable<DiscoveryProfileSet>>> GetList()
		{
			using (var client = _clientFactory.CreateDiscoveryClient())
			{
				_logger.LogInformation($"Getting discovery profile sets list");

				return await client.GetAllDiscoveryProfileSetsAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Create a new domain discovery profile set. There must be at least one profile with a domain profile type.
		///
		/// All profile UIDs will be replaced.
		/// </summary>
		public async Task<ApiResult<DiscoveryProfileSet>> Create(string name, IEnumerable<DiscoveryProfileConfiguration> items)
		{
			// The set UID is generated here so the reorder call below can address the set before
			// the server replies.
			var uid = Guid.NewGuid();
			// Profiles are deep cloned with fresh UIDs, so the caller's items are left untouched
			// and the same source can create several sets.
			var profiles = items.Select(i => CloneProfileWithNewUid(i)).ToArray();
			// The order is captured from the cloned array, so it follows the order of the input
			// items.
			var profile_order = profiles.Select(i => i.Uid).ToArray();

			var request = new DiscoveryProfileSet()
			{
				Name = name,
				Meta = _requestBuilder.MakePrimaryMetaProfileSetSettings(uid),
				DiscoveryProfiles = profiles.Select(i => _requestBuilder.MakeDiscoveryProfileRequest(i.Uid, i)).ToList()
			};

			using (var client = _clientFactory.CreateDiscoveryClient())
			{
				_logger.LogInformation($"Creating discovery profile set '{name}' Uid={uid}");

				var result = await client.CreateDiscoveryProfileSetAsync(request).ConfigureAwait(false);

				// When creation fails no reorder is attempted.
				if (result.Success == false) return result; // Unable to created profile set

				// because the list of discovery profiles is a bag - store, must re-order after creation

				await client.ReOrderDiscoveryProfilesAsync(uid, profile_order).ConfigureAwait(false);

				// The reorder result is ignored; a failed reorder still returns the successful
				// create result.
				return result;
			}
		}

		private DiscoveryProfileConfiguration CloneProfileWithNewUid(DiscoveryProfileConfiguration profile)
		{
			var clone = profile.DeepClone();
			clone.Uid = Guid.NewGuid();

			return clone;
		}

		/// <summary>
		/// Delete a discovery profile set. The operation is cascaded to profiles as well
		/// </summary>
		public async Task<ApiResult> Delete(Guid uid)
		{
			using (var client = _clientFactory.CreateDiscoveryClient())
			{
				_logger.LogInformation($"Deleting discovery profile set. Uid={uid}");

				return await client.DeleteDiscoveryProfileSetAsync(uid).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Rename a discovery profile set without creating a new version
		/// </summary>
		public async Task<ApiResult> Rename(Guid uid, string new_name)
		{
			using (var client = _clientFactory.CreateDiscoveryClient())
			{
				// Load the profile set

				var result = await client.GetDiscoveryProfileSetAsync(uid).ConfigureAwait(false);

				if (result.Success == false) return result;

				// The whole set is loaded and written back, so only the name changes and the rest
				// of the set is kept as stored.
				var profile_set = result.Value;

				// Rename

				profile_set.Name = new_name;

				_logger.LogInformation($"Renaming discovery profile set to '{new_name}'. Uid={uid}");

				return await client.UpdateDiscoveryProfileSetAsync(uid, profile_set).ConfigureAwait(false);
			}
		}
	}
}
