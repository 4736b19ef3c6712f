namespace PriraTor.Connectors.AzureBlobStorage;

/// <summary>
/// Lists the authentication methods supported
/// </summary>
internal static class AuthenticationMethods
{
    /// <summary>
    /// These values are compared with ordinal string equality in the factory, so the text must
    /// match the stored option exactly.
    /// </summary>
    public const string ACCESS_KEY = "Access Key";

    public const string ACCOUNT_CONNECTION_STRING = "Account Connection String";

    public const string MANAGED_IDENTITY = "Managed Identity";

    public const string SHARED_ACCESS_SIGNATURE = "Shared Access Signature";

    /// <summary>
    /// Array containing all supported authentication methods
    /// </summary>
    public static readonly string[] ALL =
    [
        ACCESS_KEY,
        ACCOUNT_CONNECTION_STRING,
        MANAGED_IDENTITY,
        SHARED_ACCESS_SIGNATURE
    ];
}
