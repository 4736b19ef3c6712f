/*
 * Setting kind marked only by its type; its overrides add no behaviour to the base.
 */
namespace PriraTor.WebApps.Payments.Settings;

public class SecretProviderSetting : ProviderSetting
{
	public override string Id { get; set; }
	public override string Name { get; set; }
	public override string Description { get; set; }
}
