/*
 * Keeps the setting ids and authentication labels that the client and service connectors share,
 * and turns a lookup of setting values into the ConnectionParams the REST client signs in with.
 */
using PriraTor.Connectors.DocuWare.Library.Models;

namespace PriraTor.Connectors.DocuWare.Library;

/// <summary>
/// The connection settings both connectors (client and service) define, and how they become the
/// client's sign-in parameters.
/// </summary>
internal static class ConnectionSettingNames
{
    public const string SERVICE_URL = "ServiceUrl";
    public const string ORGANISATION = "Organisation";
    public const string AUTH_METHOD = "AuthMethod";
    public const string USERNAME = "Username";
    public const string PASSWORD = "Password";

    public const string AUTH_CREDENTIALS = "Username and Password";
    public const string AUTH_WINDOWS = "Windows Authentication";

    /// <summary>
    /// The labels double as the stored values: ToConnectionParams compares against AUTH_WINDOWS, so
    /// renaming a label changes how saved settings map.
    /// </summary>
    public static readonly string[] AUTH_METHODS = [AUTH_CREDENTIALS, AUTH_WINDOWS];

    public static ConnectionParams ToConnectionParams(Func<string, string> value_of)
    {
        // Only the exact Windows label selects Windows authentication; any other value, including
        // an empty one, means credentials.
        return new ConnectionParams
        {
            ServiceUrl = value_of(SERVICE_URL),
            Organisation = value_of(ORGANISATION),
            AuthMethod = value_of(AUTH_METHOD) == AUTH_WINDOWS ? AuthMethods.WindowsAuthentication : AuthMethods.Credentials,
            Username = value_of(USERNAME),
            Password = value_of(PASSWORD)
        };
    }
}
