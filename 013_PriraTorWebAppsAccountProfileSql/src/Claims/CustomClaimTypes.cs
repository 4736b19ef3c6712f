/*
 * Holds a string constant that names a custom claim type.
 */
namespace PriraTor.WebApps.Account.Profile.Sqlite.Claims
{
    public class CustomClaimTypes
    {
        public const string Manager = "http://norvetra.prirator.com.au/account/claims/manager";
    }
}
