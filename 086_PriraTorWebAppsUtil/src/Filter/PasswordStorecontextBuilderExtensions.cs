/*
 * Wraps the given password primitives in one object named "passwords", so each password is reached
 * by its own id under it.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class PasswordStorecontextBuilderExtensions
{
    public static FilterContextBuilder AddPasswords(
        this FilterContextBuilder builder,
        List<FilterPrimitive<string>> passwords)
    {
        return builder.AddMember(new FilterObjectData("passwords", passwords));
    }
}
