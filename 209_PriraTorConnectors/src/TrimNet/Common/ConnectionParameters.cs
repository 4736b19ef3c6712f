/*
 * Holds the settings that identify one connection to a records server, and decides whether two
 * sets of settings describe the same connection so a pooled one can be reused.
 */
using PriraTor.Connectors.TrimNet.NetClient;

namespace PriraTor.Connectors.TrimNet.Common;

internal class ConnectionParameters
{
    required public string WorkgroupServerUrl { get; init; }

    required public string DatabaseId { get; init; }

    required public AuthenticationMethods AuthenticationMethod { get; init; }

    required public string ClientId { get; init; }

    required public string ClientSecret { get; init; }

    required public string UserName { get; init; }

    required public string Password { get; init; }

    required public string TrustedUser { get; init; }

    required public string ImpersonateLogin { get; init; }

    public bool IsMatch(ConnectionParameters obj)
    {
        // A null argument never matches. Server URL, database id, user name, trusted user and
        // impersonated login are compared ignoring case under the current culture, while client
        // id, client secret and password must match exactly, so "ADMIN" and "admin" match but
        // "Secret" and "secret" do not.
        return obj != null &&
               string.Equals(obj.WorkgroupServerUrl, WorkgroupServerUrl, StringComparison.CurrentCultureIgnoreCase) &&
               string.Equals(obj.DatabaseId, DatabaseId, StringComparison.CurrentCultureIgnoreCase) &&
               obj.AuthenticationMethod == AuthenticationMethod &&
               string.Equals(obj.ClientId, ClientId, StringComparison.CurrentCulture) &&
               string.Equals(obj.ClientSecret, ClientSecret, StringComparison.CurrentCulture) &&
               string.Equals(obj.UserName, UserName, StringComparison.CurrentCultureIgnoreCase) &&
               string.Equals(obj.Password, Password, StringComparison.CurrentCulture) &&
               string.Equals(obj.TrustedUser, TrustedUser, StringComparison.CurrentCultureIgnoreCase) &&
               string.Equals(obj.ImpersonateLogin, ImpersonateLogin, StringComparison.CurrentCultureIgnoreCase);
    }
}
