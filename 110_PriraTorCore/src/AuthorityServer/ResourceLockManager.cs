using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.AuthorityServer
{
	/// <summary>
	/// Authority Server lock API. Can be used to lock resources so only one user at a time can access them.
	/// </summary>
	public class ResourceLockManager : IDisposable
	{
		public ResourceLockManager(ResourceLockClient resource_lock_client, ILogger logger)
		{
			_logger = logger;
			_client = resource_lock_client;
		}

		/// <summary>
		/// Claim a lock on the specified resource. It is up to the consumer to interpret the meaning of each resource type and ID.
		/// </summary>
		/// <param name="resource_type">The general type of resource (e.g. UploadSchedule).</param>
		/// <param name="resource_id">The unique ID of the resource (e.g. the schedule name). This must be unique within the resource_type.</param>
		/// <param name="user">Who is claiming the resource? Could be a user or a machine.</param>
		/// <param name="machine">The machine name that the user is logged on to.</param>
		/// <param name="length_seconds">How many seconds to hold the lock for. Note that locks only last until the specified expiration, not the life of the program.</param>
		/// <returns>If the lock claim was successful, the object returned can be used to check ownership and release the lock when finished.</returns>
		public ResourceLock Lock(string resource_type, string resource_id, string user, string machine, int length_seconds)
		{
			return Lock(new ResourceLockData()
			{
				Resource = resource_type,
				ID = resource_id,
				User = user,
				Machine = machine,
				Length = length_seconds
			});
		}

		/// <summary>
		/// Claim a lock described by the specified lock data.
		/// </summary>
		/// <param name="claim">The resource, user, machine and length of the lock to claim.</param>
		/// <returns>If the lock claim was successful, the object returned can be used to check ownership and release the lock when finished.</returns>
		public ResourceLock Lock(ResourceLockData claim)
		{
			// Failures are logged rather than thrown, so callers always receive a ResourceLock
			// object and must check its state instead of catching exceptions.
			claim.Locked = false;

			try
			{
				// Blocks the caller on the async client call; Task.Run keeps the await off the
				// caller's synchronization context, so a UI thread cannot deadlock on it.
				ApiResult<ResourceLockData> result = Task.Run(() => _client.LockAsync(claim)).GetAwaiter().GetResult();

				if (result.Success)
				{
					claim.Locked = true;
					_logger.LogDebug("Obtained a lock on resource {Resource}-{ID} for {Length} seconds", claim.Resource, claim.ID, claim.Length);
				}
				else
				{
					_logger.LogWarning(result.ErrorMessage);
				}
			}
			catch (Exception exception)
			{
				_logger.LogWarning("Claiming a resource lock failed: " + exception.Message);
			}

			return new ResourceLock(this, claim);
		}

		/// <summary>
		/// Try to claim multiple locks at one time. If any of the locks fails to process it will be returned as unlocked.
		/// </summary>
		public bool LockMany(IEnumerable<ResourceLockData> claims, out IEnumerable<ResourceLock> resource_locks)
		{
			try
			{
				// On success the server's returned lock data, not the caller's claims, backs each
				// ResourceLock, so each entry can come back locked or unlocked on its own.
				ApiResult<IEnumerable<ResourceLockData>> result = Task.Run(() => _client.LockManyAsync(claims)).GetAwaiter().GetResult();

				if (result.Success)
				{
					// The result is copied into a list, so each ResourceLock is created once and
					// later enumeration does not build new wrappers.
					resource_locks = result.Value.Select(lock_data => new ResourceLock(this, lock_data)).ToList();

					return true;
				}

				_logger.LogWarning(result.ErrorMessage);
			}
			catch (Exception exception)
			{
				_logger.LogWarning("LockMany claiming resource locks failed: " + exception.Message);
			}

			// On any failure the out value is null, not empty; callers must check the return value
			// first.
			resource_locks = null;

			return false;
		}

		public bool LockAll(IEnumerable<ResourceLockData> claims, out IEnumerable<ResourceLock> resource_locks)
		{
			try
			{
				ApiResult<IEnumerable<ResourceLockData>> result = Task.Run(() => _client.LockAllAsync(claims)).GetAwaiter().GetResult();

				if (result.Success)
				{
					// This Select is not materialised, so each enumeration of resource_locks
					// creates new ResourceLock objects over the same lock data.
					resource_locks = result.Value.Select(lock_data => new ResourceLock(this, lock_data));

					return true;
				}

				_logger.LogWarning(result.ErrorMessage);
			}
			catch (Exception exception)
			{
				_logger.LogWarning("LockAll claiming resource locks failed: " + exception.Message);
			}

			resource_locks = null;

			return false;
		}

		/// <summary>
		/// Release a resource lock obtained by the Lock method to allow other users to lock it.
		/// </summary>
		public bool Release(ResourceLock resource_lock)
		{
			return Release(resource_lock.LockData);
		}

		/// <summary>
		/// Release a resource lock obtained by the Lock method to allow other users to lock it.
		/// </summary>
		public bool Release(ResourceLockData resource_lock)
		{
			// Data not marked Locked is never sent to the server, and the call returns false.
			if (resource_lock.Locked)
			{
				try
				{
					ApiResult result = Task.Run(() => _client.ReleaseAsync(resource_lock)).GetAwaiter().GetResult();
					if (result.Success)
					{
						_logger.LogDebug("Released lock " + resource_lock.Resource + "-" + resource_lock.ID);

						// Cleared only after the server confirms, so a failed release leaves the
						// data marked locked and it can be retried.
						resource_lock.Locked = false;

						return true;
					}

					_logger.LogWarning(result.ErrorMessage);
				}
				catch (Exception exception)
				{
					_logger.LogWarning("Releasing a resource lock failed: " + exception.Message);
				}
			}

			return false;
		}

		public bool ReleaseMany(IEnumerable<ResourceLock> resource_locks)
		{
			return ReleaseMany(resource_locks.Select(i => i.LockData));
		}

		public bool ReleaseMany(IEnumerable<ResourceLockData> resource_locks)
		{
			try
			{
				ApiResult result = Task.Run(() => _client.ReleaseManyAsync(resource_locks)).GetAwaiter().GetResult();
				if (result.Success)
				{
					// Enumerates resource_locks a second time; a lazy sequence such as the Select
					// from ReleaseMany(IEnumerable<ResourceLock>) yields the same LockData
					// objects, so the flags still change on the caller's locks.
					foreach (ResourceLockData resource_lock in resource_locks)
					{
						resource_lock.Locked = false;
					}

					return true;
				}

				_logger.LogWarning(result.ErrorMessage);
			}
			catch (Exception exception)
			{
				_logger.LogWarning("ReleaseMany releasing resource locks failed: " + exception.Message);
			}

			return false;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				// The client is owned by this manager and is disposed with it, so it must not be
				// shared with another owner.
				if (disposing)
				{
					_client.Dispose();
				}

				_isDisposed = true;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#region Private Members
		private readonly ResourceLockClient _client;
		private readonly ILogger _logger;
		private bool _isDisposed;
		#endregion
	}
}
