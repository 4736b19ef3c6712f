/*
 * A stored setting value by Id; GetSettingValue reads only Values, not Value.
 */
namespace PriraTor.WebApps.Payments.Settings
{
	public class SettingValue
	{
		public string Id { get; set; }
		public string Value { get; set; }
		public string[] Values { get; set; }
		public bool Encoded { get; set; }
	}
}
