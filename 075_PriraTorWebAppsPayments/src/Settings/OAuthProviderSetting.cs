/*
 * Provider setting that adds an OAuthType string to the base descriptor.
 */
namespace PriraTor.WebApps.Payments.Settings;

public class OAuthProviderSetting : ProviderSetting
{
	public string OAuthType { get; set; }
}
