using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

/// <summary>
/// Its handler must return the PasswordStore document; this class does not check Id, so Guid.Empty
/// is accepted.
/// </summary>
public class GetPasswordStoreRequest : IRequest<StorageDb.Document.PasswordStore.PasswordStore> {
    public Guid Id { get; }

    public GetPasswordStoreRequest(Guid id) {
        Id = id;
    }
}
