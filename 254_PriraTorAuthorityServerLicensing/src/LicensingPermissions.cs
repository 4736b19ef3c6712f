namespace PriraTor.AuthorityServer.Licensing
{
    /// <summary>
    /// The permissibles codes used by the Licensing module
    /// </summary>
    public static class LicensingPermissions
    {
        /// <summary>
        /// These strings are the codes that the Permission attributes on the controllers check.
        /// Renaming one changes which granted permissions match.
        /// </summary>
        public const string Read = "Licensing.Read";
        public const string Modify = "Licensing.Modify";
        public const string Claim = "Licensing.Claim";
    }
}
