/*
 * Parameterless MediatR query answered with a UserModel describing the current request's user.
 */
using PriraTor.WebApps.Account.API.Models.Account;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class GetCurrentUser : IRequest<UserModel> { }
}
