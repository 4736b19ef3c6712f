/*
 * Adds an integration password twice: as "password" inside a "login" object and as a top-level
 * "password" member, so templates can use either the nested or the top-level form.
 */
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class IntegrationContextBuilderExtensions
{
    public static FilterContextBuilder AddIntegrationCredentials(
        this FilterContextBuilder builder,
        string password)
    {
        var loginMember = new FilterObjectData("login", [new FilterPrimitive<string>("password", password)]);
        var passwordMember = new FilterPrimitive<string>("password", password);
        return builder.AddMember(loginMember)
            .AddMember(passwordMember);
    }
}
