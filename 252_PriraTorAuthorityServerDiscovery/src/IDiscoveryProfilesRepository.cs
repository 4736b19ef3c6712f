/*
 * A contract for single profiles, like the set repository but without listing; a profile is found
 * by id or through its set's collection.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using System;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Discovery
{
    public interface IDiscoveryProfilesRepository
    {
        public Task AddAsync(DiscoveryProfile item);
        public void Delete(DiscoveryProfile item);
        public Task<DiscoveryProfile> FindByIdAsync(Guid id);
        public void Update(DiscoveryProfile item);
        public Task SaveChangesAsync();
    }
}
