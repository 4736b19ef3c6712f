/*
 * Defines the payment-provider facade: listing providers and their capabilities, reading a
 * provider's connection settings, charging through a configured instance, and building field
 * configuration for a payment page. IProvider and IProviderCapability describe what a provider
 * offers, and PaymentProviderService gets them from its registered modules.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Payments
{
	public interface IPaymentProviderService
	{
		Task<IEnumerable<IProvider>> GetProviders();

		Task<ProviderSetting[]> GetConnectionSettings(string providerId);

		Task<IProvider> GetProvider(string providerId);

		/// <summary>
		/// Charges through the instance's provider, with capability carrying the capability's
		/// setting values; in PaymentProviderService, a null source means no transaction is stored.
		/// </summary>
		Task<ProviderChargeResult> Charge(
			Guid instanceId,
			Charge charge,
			IMetadataCollection chargeData,
			string capabilityId,
			IEnumerable<SettingValue> capability,
			CancellationToken cancellationToken,
			TransactionSource source
		);

		JObject GetFieldConfiguration(IPayments paymentPage, IFilterContext filter = null);
		Task<PaymentProviderInstance> GetInstance(Guid instanceId);
		Task<IProviderCapability> GetProviderCapability(Guid instanceId, string capabilityId);
	}

	public interface IProvider
	{
		string Id { get; }

		string Name { get; }

		string Description { get; }

		string Website { get; }

		IProviderCapability[] Capabilities { get; }
	}

	public interface IProviderCapability
	{
		string Id { get; }

		string Name { get; }

		string Description { get; }

		bool CanCharge { get; }

		IEnumerable<ProviderSetting> GetCapabilitySettings();
	}
}
