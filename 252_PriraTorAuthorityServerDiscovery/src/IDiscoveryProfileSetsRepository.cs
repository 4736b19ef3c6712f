/*
 * A storage contract for profile sets: async add, lookup and listing, synchronous Delete and
 * Update, and a separate SaveChangesAsync.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Discovery
{
    public interface IDiscoveryProfileSetsRepository
    {
        public Task AddAsync(DiscoveryProfileSet item);
        public void Delete(DiscoveryProfileSet item);
        public Task<DiscoveryProfileSet> FindByIdAsync(Guid id);
        /// <summary>
        /// Takes no filter, so any narrowing happens in the caller.
        /// </summary>
        public Task<IEnumerable<DiscoveryProfileSet>> ListAsync();
        public void Update(DiscoveryProfileSet item);
        public Task SaveChangesAsync();
    }
}
