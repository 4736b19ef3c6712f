/*
 * Declares Add for domain events keyed by a Guid, Execute for all or one Guid, and RefreshAll.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Metadata
{
    public interface IMetadataService
    {
        void Add(Guid Id, DomainEvent domainEvent);

        Task Execute();

        Task Execute(Guid Id);

        Task RefreshAll(bool forceRefresh = false);
    }
}
