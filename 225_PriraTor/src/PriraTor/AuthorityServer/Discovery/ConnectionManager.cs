/*
 * Wraps an IDiscoveryProfileSetClient and sends all five profile operations through
 * ExecuteRequest, which records whether the authority server could be reached. Each operation then
 * reports an unsuccessful ApiResult to the warning handler and returns the result unchanged. After
 * a call, callers can read Offline to tell a thrown offline error from an ordinary failed result.
 * Disposing the manager also disposes the wrapped client, but only if that client implements
 * IDisposable.
 */
using System;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Discovery;

namespace PriraTor.AuthorityServer.Discovery
{
	/// <summary>
	/// Access point for getting discovery profiles, editing them, or storing changes against them persistently.
	/// </summary>
	public class ConnectionManager : IDiscoveryProfileSetClient, IDisposable
	{
		private readonly IDiscoveryProfileSetClient _client;
		private readonly IWarningHandler _warningHandler;

		/// <summary>
		/// Makes Dispose idempotent, so the wrapped client is disposed at most once.
		/// </summary>
		private bool _isDisposed = false;

		/// <summary>
		/// Production constructor
		/// </summary>
		public ConnectionManager(IDiscoveryProfileSetClient client, IWarningHandler warning_handler)
		{
			_client = client;
			_warningHandler = warning_handler;
		}

		/// <summary>
		/// Reflects only the most recent request. Each call clears it at the start, and only an
		/// AuthorityServerOfflineException sets it; any other exception leaves it false.
		/// </summary>
		public bool Offline { get; private set; }

		/// <summary>
		/// Lets each public method pass its call as a lambda, so the offline bookkeeping is written
		/// once in ExecuteRequest.
		/// </summary>
		private delegate Task<TResult> ClientRequest<TResult>(IDiscoveryProfileSetClient client);

		private async Task<TResult> ExecuteRequest<TResult>(ClientRequest<TResult> request)
		{
			Offline = false;

			try
			{
				return await request(_client).ConfigureAwait(false);
			}
			catch (AuthorityServerOfflineException)
			{
				Offline = true;
				// Rethrown so callers still receive the offline error; the flag is an extra
				// signal, not a replacement.
				throw;
			}
		}

		public async Task<ApiResult<DiscoveryProfile>> CreateDiscoveryProfileAsync(DiscoveryProfile discovery_profile)
		{
			var result = await ExecuteRequest((client) => client.CreateDiscoveryProfileAsync(discovery_profile));

			if (!result.Success) _warningHandler.DisplayWarning($"Create discovery profile '{discovery_profile.Name}' failed. Error = {result.ErrorMessage}");

			return result;
		}

		public async Task<ApiResult<DiscoveryProfile>> DeleteDiscoveryProfileAsync(DiscoveryProfile discovery_profile)
		{
			var result = await ExecuteRequest((client) => client.DeleteDiscoveryProfileAsync(discovery_profile));

			if (!result.Success) _warningHandler.DisplayWarning($"Delete discovery profile '{discovery_profile.Name}' failed. Error = {result.ErrorMessage}");

			return result;
		}

		public async Task<ApiResult<System.Collections.Generic.IEnumerable<DiscoveryProfile>>> GetDiscoveryProfilesAsync(DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
		{
			var result = await ExecuteRequest((client) => client.GetDiscoveryProfilesAsync(created_after, modified_after));

			if (!result.Success) _warningHandler.DisplayWarning($"Fetch discovery profiles failed. Error = {result.ErrorMessage}");

			return result;
		}

		public async Task<ApiResult<DiscoveryProfile>> UpdateDiscoveryProfileAsync(DiscoveryProfile discovery_profile)
		{
			var result = await ExecuteRequest((client) => client.UpdateDiscoveryProfileAsync(discovery_profile));

			if (!result.Success)
			{
				// Normalises the message to end in exactly one full stop: "Conflict" becomes
				// "Conflict.", and "Conflict.." also becomes "Conflict.".
				var message = result.ErrorMessage.TrimEnd('.') + ".";
				_warningHandler.DisplayWarning($"Update discovery profile '{discovery_profile.Name}' failed.\n\n{message}\n\nChanges will not be saved.", "Update Discovery Profile Failed");
			}

			return result;
		}

		public async Task<ApiResult> ReOrderDiscoveryProfilesAsync(System.Collections.Generic.IList<Guid> ordered_profile_ids)
		{
			var result = await ExecuteRequest((client) => client.ReOrderDiscoveryProfilesAsync(ordered_profile_ids));

			if (!result.Success) _warningHandler.DisplayWarning($"Re-order discovery profiles failed. Error = {result.ErrorMessage}");

			return result;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !_isDisposed)
			{
				(_client as IDisposable)?.Dispose();
				_isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
