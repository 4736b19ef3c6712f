/*
 * Transfer model for the authentication provider settings: directory binding, password rules, SSL,
 * and OpenID and OAuth values. The get handler fills it with the binding password blanked and no
 * secrets. The set handler copies it into the stored settings.
 */
namespace PriraTor.WebApps.Administration.API.Models.Authentication;

public class AdminAuthenticationSettings
{
    public Administration.Infrastructure.Models.AuthenticationSettings.AuthenticationProviders Provider { get; set; }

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
    public bool InheritProviderManagers { get; set; } = true;
}
