/*
 * Groups both repositories behind one object whose SaveChangesAsync returns a DbCommitResult
 * rather than a plain Task.
 */
using PriraTor.AuthorityServer.Persistence;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Discovery
{
    public interface IDiscoveryUnitOfWork
    {
        IDiscoveryProfileSetsRepository DiscoveryProfileSets { get; }
        IDiscoveryProfilesRepository DiscoveryProfiles { get; }
        public Task<DbCommitResult> SaveChangesAsync();
    }
}
