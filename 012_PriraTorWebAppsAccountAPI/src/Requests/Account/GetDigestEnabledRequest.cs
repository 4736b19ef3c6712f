/*
 * Empty MediatR query whose handler answers with a single bool.
 */
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account
{
    public class GetDigestEnabledRequest : IRequest<bool>
    {
    }
}
