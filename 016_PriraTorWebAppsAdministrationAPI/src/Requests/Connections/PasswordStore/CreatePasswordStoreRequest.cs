/*
 * MediatR request that carries one password store payload and is answered with a PasswordStore
 * instance.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

public class CreatePasswordStoreRequest : IRequest<PasswordStore>
{
    public PasswordStore PasswordStore { get; }

    public CreatePasswordStoreRequest(PasswordStore passwordStore)
    {
        PasswordStore = passwordStore;
    }

}
