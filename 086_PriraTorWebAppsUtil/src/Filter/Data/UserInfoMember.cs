/*
 * Exposes the user as a named filter object whose username and email members are taken from
 * claims.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;

namespace PriraTor.WebApps.Util.Filter.Data
{
    public class UserInfoMember : FilterObjectData
    {
        public UserInfoMember(string name, IPrincipal user) : base(name)
        {
            AddForPrincipal(user.Identity);
        }

        private void AddForPrincipal(IIdentity user)
        {
            // An authenticated ClaimsIdentity adds username, taken from the name claim or else
            // Name, and email, or an empty string if there is none. An unauthenticated identity
            // adds nothing, and any other identity, including null, throws ArgumentException.
            switch (user)
            {
                case {IsAuthenticated: true} when user is ClaimsIdentity claimsIdentity:
                    Add(new FilterPrimitive<string>("username", claimsIdentity.FindFirst(claimsIdentity.NameClaimType)?.Value ?? claimsIdentity.Name));
                    Add(new FilterPrimitive<string>("email", claimsIdentity.FindFirst(ClaimTypes.Email)?.Value ?? string.Empty));
                    break;
                case {IsAuthenticated: false}:
                    break;
                default:
                    throw new ArgumentException("Identity type not supported", nameof(user));
            }
        }
    }
}
