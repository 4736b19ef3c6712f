namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Authentication options for Client Credentials.
    ///
    /// Contains the options for an openId connect server
    /// used to authenticate using the client credentials.
    /// </summary>
    public class IdentityManagementAuthentication
    {
        public IdentityManagementAuthentication DeepClone()
        {
            // A shallow copy is enough when SecretSetting is immutable; otherwise the clone shares
            // the same ClientSecret instance.
            return (IdentityManagementAuthentication) MemberwiseClone();
        }

        /// <summary>
        /// The Openid authority to use to authenticate.
        /// </summary>
        public string Authority { get; set; } = string.Empty;

        /// <summary>
        /// Whether the option is enabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The client Id to use when authorising.
        /// </summary>
        public string ClientId { get; set; } = string.Empty;        

        /// <summary>
        /// The client secret to use for authorising. 
        /// MUST be an encrypted value.
        /// </summary>
        public SecretSetting ClientSecret { get; set; } = SecretSetting.Empty;
    }
}
