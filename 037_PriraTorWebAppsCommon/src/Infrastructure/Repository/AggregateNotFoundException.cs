using System;

namespace PriraTor.WebApps.Common.Infrastructure.Repository;

/// <summary>
/// Thrown when a repository holds no aggregate of type <typeparamref name="TAggregate"/> under the given id.
/// Written for the build: the indexing domain (058) and its command handlers (056) throw it; it was not shipped.
/// </summary>
public class AggregateNotFoundException<TAggregate> : Exception
{
    public AggregateNotFoundException(Guid id)
        : base($"{typeof(TAggregate).Name} {id} was not found")
    {
        Id = id;
    }

    public Guid Id { get; }
}
