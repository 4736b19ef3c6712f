/*
 * Everything a module needs for one charge: Connection holds the instance's stored settings and
 * Settings holds the capability's values, both supplied by PaymentProviderService.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Payments.Settings;
using System.Collections.Generic;

namespace PriraTor.WebApps.Payments.Operations
{
	public class PaymentContext
	{
		public string ProviderId { get; set; }
		public string CapabilityId { get; set; }

		public IEnumerable<SettingValue> Connection { get; set; }
		public IEnumerable<SettingValue> Settings { get; set; }

		public Charge Charge { get; set; }

		public IMetadataCollection ChargeData { get; set; }
	}
}
