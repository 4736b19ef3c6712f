using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

/// <summary>
/// Its handler returns the PasswordStore with this Id; this class does not check Id, so Guid.Empty
/// is accepted.
/// </summary>
public class GetPasswordStoreRequest : IRequest<PasswordStore> {
    public Guid Id { get; }

    public GetPasswordStoreRequest(Guid id) {
        Id = id;
    }
}
