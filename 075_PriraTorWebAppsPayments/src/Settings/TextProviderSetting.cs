/*
 * Plain text setting kind; its overrides only redeclare the base properties.
 */
namespace PriraTor.WebApps.Payments.Settings;

public class TextProviderSetting : ProviderSetting
{
	public override string Id { get; set; }
	public override string Name { get; set; }
	public override string Description { get; set; }
}
