/*
 * MediatR request with no result that pairs the target store Id with a replacement payload, whose
 * own nullable Id travels separately.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

public class UpdatePasswordStoreRequest : IRequest
{
    public Guid PasswordStoreId { get; }
    public Requests.Connections.PasswordStore.PasswordStore Payload { get; }

    public UpdatePasswordStoreRequest(Guid passwordStoreId, Requests.Connections.PasswordStore.PasswordStore passwordStore)
    {
        PasswordStoreId = passwordStoreId;
        Payload = passwordStore;
    }
}
