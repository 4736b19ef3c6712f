namespace PriraTor.Connectors.Leap.Common;

public static class Constants
{
    /// <summary>
    ///     Authorisation Endpoint for the Leap API
    /// </summary>
    public const string AUTHORISATION_ENDPOINT = "https://auth.leap.services/oauth/authorize";

    /// <summary>
    ///     Token Endpoint for the Leap API
    /// </summary>
    public const string TOKEN_ENDPOINT = "https://auth.leap.services/oauth/token";

    /// <summary>
    /// Upper bound on results requested in one call.
    /// </summary>
    public const int MAX_RESULTS = 200;

    /// <summary>
    /// A single scope string holding a wildcard plus offline_access, not two separate scopes.
    /// </summary>
    public static readonly string[] SCOPE = ["* offline_access"];
}
