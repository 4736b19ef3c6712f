/*
 * Defines the lock store that the controller and the cleanup action share: listing locks (expired
 * ones left out by default), claiming one lock or a batch, releasing by owner identity and purging
 * expired entries.
 */
using System.Collections.Generic;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.ResourceLocks.Database
{
    public interface IResourceLockRepository
    {
        IList<ResourceLockData> GetAllLocks(bool include_expired_locks = false);
        bool ClaimLock(string resource, string resource_id, string user, string machine, int length_seconds);
        bool ClaimAllLocks(List<ResourceLockData> claims);
        bool ReleaseLock(string resource, string resource_id, string user, string machine);
        int ClearExpiredLocks();
    }
}
