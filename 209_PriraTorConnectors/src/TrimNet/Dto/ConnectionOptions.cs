/*
 * Mutable bag of connection settings whose properties have public setters and start null until
 * assigned, so any subset can be filled.
 */
using PriraTor.Connectors.TrimNet.NetClient;

namespace PriraTor.Connectors.TrimNet.Dto
{
    public class ConnectionOptions
    {
        public string WorkgroupServerUrl { get; set; }
        public string DatabaseId { get; set; }

        /// <summary>
        /// Until assigned, this holds the enum's default value rather than null.
        /// </summary>
        public AuthenticationMethods AuthenticationMethod { get; set; }

        // IdentityServer Authentication Fields
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }


        // TRIM Authentication Methods
        public string UserName { get; set; }
        public string Password { get; set; }
        public string TrustedUser { get; set; }
        public string ImpersonateUser { get; set; }

    }



}
