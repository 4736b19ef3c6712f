/*
 * Adds a principal as a "user" member and its id, from IdentityHelper.GetUserId, as "username". A
 * null principal leaves the builder unchanged.
 */
using System;
using System.Security.Principal;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class UserContextBuilderExtensions
{
    [Obsolete("Use alternative for IProfile")]
    public static FilterContextBuilder AddUser(this FilterContextBuilder builder, IPrincipal user)
    {
        if (user is not null)
        {
            return builder.AddMember(new UserInfoMember("user", user))
                .AddMember(new FilterPrimitive<string>("username", IdentityHelper.GetUserId(user)));
        }

        return builder;
    }
}
