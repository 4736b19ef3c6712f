/*
 * Holds one claim type URI as a compile-time constant.
 */
namespace PriraTor.WebApps.Authorization.Contracts;

public struct NorvetraClaims
{
    public const string Profile = "http://norvetra.prirator.com.au/security/claims/profile";
}
