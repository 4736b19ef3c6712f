/*
 * Setting that offers a fixed set of choices: Options holds pairs of strings, and Type selects
 * dropdown, radio or checkbox presentation.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Payments.Settings;

public class SelectProviderSetting : ProviderSetting
{
	public override string Id { get; set; }
	public override string Name { get; set; }
	public override string Description { get; set; }
	public IDictionary<string, string> Options { get; set; }
	public SelectProviderSettingType Type { get; set; }
}

public enum SelectProviderSettingType
{
	Dropdown,
	Radio,
	Checkbox
}
