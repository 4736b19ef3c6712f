/*
 * Lists authentication type URIs as constants, one per way an identity can be authenticated. Code
 * that sets or checks an identity's authentication type compares against these shared values.
 */
namespace PriraTor.WebApps.Authorization.Contracts;

public struct NorvetraAuthenticationTypes
{
    /// <summary>
    /// The Authentication scheme name for API Keys
    /// </summary>
    public const string API = "http://norvetra.prirator.com.au/security/authenticationTypes/api";

    /// <summary>
    /// Every constant here shares one path prefix and differs only in its last segment, so a prefix
    /// test cannot tell them apart.
    /// </summary>
    public const string None = "http://norvetra.prirator.com.au/security/authenticationTypes/none";

    public const string ActiveDirectory = "http://norvetra.prirator.com.au/security/authenticationTypes/activeDirectory";

    public const string Local = "http://norvetra.prirator.com.au/security/authenticationTypes/local";

    public const string AzureActiveDirectory = "http://norvetra.prirator.com.au/security/authenticationTypes/azureActiveDirectory";

    public const string PriraTorIdentityManagement =
        "http://norvetra.prirator.com.au/security/authenticationTypes/priratorIdentityManagement";

    public const string AdminAccessKey = "http://norvetra.prirator.com.au/security/authenticationTypes/adminAccessKey";
};
