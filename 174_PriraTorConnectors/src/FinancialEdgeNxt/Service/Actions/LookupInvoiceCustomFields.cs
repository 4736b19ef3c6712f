/*
 * Serves the invoice custom field lookup: it builds an accounts payable client from the
 * connection's authorisation and returns the custom field options that CachedLookups gives for
 * that client, with display and output both rendered from Name.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
	internal class LookupInvoiceCustomFields : LookupProviderBase<CustomFieldOptions>
	{
		public LookupInvoiceCustomFields(Connector connector) : base(connector) { }

		protected override string DefaultDisplayValueFormat => "{Name}";
		protected override string DefaultOutputValueFormat => "{Name}";

		protected override Task<IEnumerable<CustomFieldOptions>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
		{
			// The client is disposed when this method returns, so the lookup result is wrapped in
			// an already completed task rather than awaited later.
			using var client = Connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation);
			// Neither max_results nor lookup_settings is passed on, so the full custom field list
			// is returned.
			var r = Task.FromResult(CachedLookups.GetInvoiceCustomFields(client).AsEnumerable());
			return r;
		}
	}
}
