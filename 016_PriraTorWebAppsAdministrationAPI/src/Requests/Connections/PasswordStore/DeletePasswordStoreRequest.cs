/*
 * MediatR request carrying only a Guid Id; its handler returns no value.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

public class DeletePasswordStoreRequest : IRequest
{
    public Guid Id { get; }

    /// <summary>
    /// Id is stored unchecked, so Guid.Empty is accepted.
    /// </summary>
    public DeletePasswordStoreRequest(Guid id) {
        Id = id;
    }
}
