namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// The names these members are parsed from live in AuthenticationTypeNames, so renaming a
    /// member does not change the stored names.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// <para>Laerfiche username and password.</para>
        /// </summary>
        Laserfiche,

        /// <summary>
        /// <para>Windows username and password.</para>
        /// </summary>
        Windows,

        /// <summary>
        /// <para>SAML authentication, by redirecting to and LFDSSTS.</para>
        /// </summary>
        SecureTokenService
    }
}
