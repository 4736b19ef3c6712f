/*
 * Parameterless MediatR request answered with an array of password stores.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

public class GetPasswordStoresRequest : IRequest<PasswordStore[]>
{
}
