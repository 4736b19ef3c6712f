/*
 * Empty MediatR query answered with a UserModel; it carries no input fields.
 */
using PriraTor.WebApps.Account.API.Models.Account;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account
{
    public class GetCurrentUser : IRequest<UserModel>
    {
    }
}
