/*
 * Holds the settings for one authentication provider, chosen by Provider. These are the server
 * address, binding credentials and base OU, password complexity and length rules, the SSL flag,
 * and the OpenID client, tenant and secret. It also holds an optional reference to an OAuth
 * provider.
 */
using System;
using static PriraTor.WebApps.Administration.Infrastructure.Models.AuthenticationSettings;

namespace PriraTor.WebApps.Administration.API.Models.Authentication
{
    public class AdminAuthenticationProviderSettings
    {
        public AuthenticationProviders Provider { get; set; }

        public string ServerAddress { get; set; }

        public string BindingUsername { get; set; }

        public string BindingPassword { get; set; }

        public string BaseOU { get; set; }

        public string ServiceKey { get; set; }

        public bool EnforcePasswordComplexity { get; set; }

        public int MinimumPasswordLength { get; set; }

        public bool UseSsl { get; set; }

        public string OpenIdClient { get; set; }

        public string OpenIdTenant { get; set; }

        public string OpenIdSecret { get; set; }
        public Guid? OAuthProviderId { get; set; }
        /// <summary>
        /// Defaults to true, so a new settings object inherits provider managers unless a caller
        /// turns it off.
        /// </summary>
        public bool InheritProviderManagers { get; set; } = true;
    }
}
