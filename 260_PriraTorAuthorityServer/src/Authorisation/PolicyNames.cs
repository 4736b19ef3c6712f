/*
 * Holds the name of a policy requiring an authenticated user.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class PolicyNames
{
    public const string RequireAuthenticatedUser = "RequireAuthenticatedUser";
}
