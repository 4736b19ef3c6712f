/*
 * Empty MediatR query answered with the current user's application keys as an array.
 */
using MediatR;
using PriraTor.WebApps.Account.API.Models.Keys;

namespace PriraTor.WebApps.Account.API.Requests.Keys
{
    public class GetApplicationKeysRequest : IRequest<ApplicationKeyModel[]>

    {
    }
}
