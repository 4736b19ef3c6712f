namespace PriraTor.WebApps.Account.Profile.Sqlite
{
    /// <summary>
    /// Claim types ProfileService reads from the signed-in principal. Manager is the same claim
    /// URI that SqliteProfileService reads and Claims.CustomClaimTypes.Manager names.
    /// </summary>
    public static class ClaimTypesExtensions
    {
        public const string Manager = Claims.CustomClaimTypes.Manager;
    }
}
