/*
 * MediatR request answered with a bool, carrying an item id and a user id plus Force and Lock
 * flags, both false unless the caller passes true.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class ClaimItemCommand: IRequest<bool>
{
    public ClaimItemCommand(Guid id, string userId, bool force = false, bool @lock = false)
    {
        Id = id;
        UserId = userId;
        Force = force;
        Lock = @lock;
    }

    public Guid Id { get; }
    public string UserId { get; }
    public bool Force { get; }
    public bool Lock { get; }
}
