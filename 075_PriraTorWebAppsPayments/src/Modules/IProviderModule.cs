/*
 * Contract for a payment provider plug-in: it describes the provider and its connection settings,
 * processes a payment from a PaymentContext, and builds a page's field configuration as JSON.
 * PaymentProviderService picks a module by its Provider.Id.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Payments.Operations;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Payments.Modules;

public interface IProviderModule
{
	IProvider Provider { get; }

	ProviderSetting[] Connection { get; }

	Task<ProviderResponse> ProcessPayment(PaymentContext context, CancellationToken ct);

	JObject GenerateFieldSettings(
		string capabilityId,
		IEnumerable<SettingValue> connection,
		IEnumerable<SettingValue> payment,
		IFilterContext filter,
		IPayments paymentPage
	);
}
