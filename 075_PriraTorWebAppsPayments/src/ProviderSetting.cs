/*
 * Base descriptor for a provider setting; Required defaults to true, so settings are mandatory
 * unless turned off.
 */
namespace PriraTor.WebApps.Payments;

public abstract class ProviderSetting
{
	public virtual string Id { get; set; }
	public virtual string Name { get; set; }
	public virtual string Description { get; set; }
	public virtual bool Required { get; set; } = true;
}
