/*
 * MediatR command without a result that carries the chosen digest time as an unparsed string.
 */
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account
{
    public class SetDigestTimeRequest : IRequest
    {
        public string DigestTime {get; set; }

        public SetDigestTimeRequest(string digestTime)
        {
            DigestTime= digestTime;
        }
    }
}
