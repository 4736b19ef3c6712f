/*
 * Wraps a password-change payload as a MediatR command with no result; the payload is set once at
 * construction and is read-only.
 */
using PriraTor.WebApps.Account.API.Models.Account;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class ChangeLocalUserPasswordRequest : IRequest
    {
        public ChangeLocalUserPasswordPayload Request { get; }

        public ChangeLocalUserPasswordRequest(ChangeLocalUserPasswordPayload request)
        {
            Request = request;
        }
    }
}
