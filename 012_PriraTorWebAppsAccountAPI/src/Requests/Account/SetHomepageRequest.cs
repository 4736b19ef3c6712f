/*
 * MediatR command without a result that carries the AccountHomepage value chosen as the user's
 * homepage.
 */
using PriraTor.WebApps.Account.API.Models.Account;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account
{
    public class SetHomepageRequest : IRequest
    {
        public AccountHomepage Homepage { get; set; }

        public SetHomepageRequest(AccountHomepage homepage)
        {
            Homepage = homepage;
        }
    }
}
