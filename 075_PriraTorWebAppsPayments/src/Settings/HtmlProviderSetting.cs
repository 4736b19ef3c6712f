/*
 * Setting kind marked by its type; it redeclares Id, Name and Description without adding
 * behaviour.
 */
namespace PriraTor.WebApps.Payments.Settings;

public class HtmlProviderSetting : ProviderSetting
{
	public override string Id { get; set; }
	public override string Name { get; set; }
	public override string Description { get; set; }
}
